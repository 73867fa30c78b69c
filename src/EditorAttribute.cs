using System;

/// <summary>
/// Marks a component for the game's editor tools; Show tells whether they list it.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class EditorAttribute : Attribute
{
    public bool Show = true;
}
