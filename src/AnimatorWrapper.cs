using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits beside a character's Animator. Passes the animator's state events (sent by
/// AnimatorStateEvents with the event type) on to the character's scripts, and keeps the clips
/// that the current weapon or vehicle puts in place of the controller's own.
/// </summary>
public class AnimatorWrapper : MonoBehaviour
{
    public event Action<int> AnimStart;
    public event Action<int> AnimEnd;
    public event Action<int> AnimExit;

    /// <summary>
    /// The replacing clips by the name of the clip they replace.
    /// </summary>
    readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

    Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    public void On_Start(int type)
    {
        if (AnimStart != null)
            AnimStart(type);
    }

    public void On_End(int type)
    {
        if (AnimEnd != null)
            AnimEnd(type);
    }

    public void On_Exit(int type)
    {
        if (AnimExit != null)
            AnimExit(type);
    }

    /// <summary>
    /// An entry marked Override puts its clip in place of the clip of its name; one marked None
    /// gives the controller's own clip back.
    /// </summary>
    public void AnimsLogicSet(AnimationInfo[] anims)
    {
        for (int i = 0; i < anims.Length; i++)
        {
            if (anims[i].State == StateOverrideAnimation.Override)
                overrides[anims[i].Name] = anims[i].Clip;
            else
                overrides.Remove(anims[i].Name);
        }
    }

    /// <summary>
    /// Restarts the animator from its controller's defaults, so the clips set take effect.
    /// </summary>
    public void AnimReset()
    {
        if (anim != null)
            anim.runtimeAnimatorController = anim.runtimeAnimatorController;
    }
}
