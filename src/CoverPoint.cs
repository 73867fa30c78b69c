/*
 * Marks a cover spot of a given CoverType that can link to left and right neighbours along a long
 * wall. PointIsFree marks the spot as free again, notifies PointFreeEvent subscribers and plays
 * the highlight particles, which Awake stops at startup.
 */
using UnityEngine;
using System;

public class CoverPoint : MonoBehaviour
{
    public CoverType type;

    public CoverPoint LeftNode;//Only for wall very long
    public CoverPoint RightNode;//Only for wall very long

    public bool CanReturnToParentNode;//Need For continiue wall cover

    public CoverType GetCoverType()
    {
        return this.type;
    }

    [HideInInspector]
    public Transform selfTransform;
    public Transform CameraPointTransform;

    public ParticleSystem HiglightPointSystem;
    /// <summary>
    /// Nothing in this class sets this to false.
    /// </summary>
    public bool IsFreePoint = true;
    public event Action PointFreeEvent;


    private void Awake()
    {
        // The transform is cached once here for other code to read, and is hidden from the
        // inspector.
        selfTransform = this.transform;
        DeactivateHightLightEffect();
    }

    public void PointIsFree()
    {
        IsFreePoint = true;
        if (PointFreeEvent != null)
        {
            PointFreeEvent();
        }
        // The highlight particle system is optional, so a missing one is skipped.
        if (HiglightPointSystem)
        {
            HiglightPointSystem.Play(true);
        }
    }

    public void DeactivateHightLightEffect()
    {
        if (HiglightPointSystem)
        {
            HiglightPointSystem.Stop(true);
        }
    }
}
