/*
 * The base for categories, with int availability and visibility values and a list of models.
 * Subclasses define Init.
 */
using System;
using System.Collections.Generic;

[Serializable]
public abstract class TemplateCategory<T> : IdentifierClass
{
    public int Available;
    public int Visible;
    public List<T> Models;

    public abstract void Init();
}
