/*
 * Passes a raycast hit to the controller read from BulletHitPoolController.I in Start, with
 * HitEffect cast to int, and does nothing if that controller is null.
 */
using UnityEngine;

public class BulletHit : MonoBehaviour
{
    public ProjectileHitEffect HitEffect;

    private BulletHitPoolController poolController;

    void Start()
    {
        poolController = BulletHitPoolController.I;
    }

    public void ShowHit(ref RaycastHit hit, ref Vector3 point)
    {
        if (poolController == null)
            return;
        poolController.AAAAAAAAAAAAAAxn((int) HitEffect, ref hit, ref point);
    }
}
