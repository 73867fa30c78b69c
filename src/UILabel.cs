/*
 * Writes int, float or string values as text into one UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILabel : ActivityTemplate
{
    public Text Label;

    public virtual void Set(int value) => Label.text = value.ToString();
    public virtual void Set(float value) => Label.text = value.ToString();
    public virtual void Set(string value) => Label.text = value.ToString();
}
