/*
 * Links an animator state's event to the CharacterEventAnimator enum, handing the base class that
 * enum as its integer type.
 */
using System;
using UnityEngine;



public class CharacterAnimStateEvents : AnimatorStateEvents
{
    public CharacterEventAnimator CharacterEventType;

    public CharacterAnimStateEvents() : base()
    {
    }

    protected override int LocalType
    {
        get
        {
            return (int)CharacterEventType;
        }
    }

    /// <summary>
    /// Unity calls this in the editor when inspector values change, copying the enum into the base
    /// Type field.
    /// </summary>
    private void OnValidate() 
    {
        Type = (int)CharacterEventType;
    }
}
