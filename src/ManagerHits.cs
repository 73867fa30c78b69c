using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Takes the hits projectiles report and resolves them nearest first: a receiver decides whether
/// it takes the hit and how much impulse it absorbs, anything else stops the projectile. Each
/// hit taken is raised through CreateHit; the projectile is told where it stopped.
/// </summary>
public class ManagerHits : MonoBehaviour
{
    public static event Action<HitInfo> CreateHit;

    private readonly List<Projectile> projectiles = new List<Projectile>();
    private readonly List<RaycastHit[]> hits = new List<RaycastHit[]>();

    void OnEnable()
    {
        Projectile.RegistryHit += Registry;
    }

    void OnDisable()
    {
        Projectile.RegistryHit -= Registry;
    }

    void Registry(Projectile projectile, CastHitsInfo info)
    {
        // The cast buffer is reused, so the hits are copied.
        var copy = new RaycastHit[info.count];
        Array.Copy(info.Hits, copy, info.count);
        Array.Sort(copy, (x, y) => x.distance.CompareTo(y.distance));
        projectiles.Add(projectile);
        hits.Add(copy);
    }

    public void ManagedUpdate()
    {
        for (int i = 0; i < projectiles.Count; i++)
        {
            Resolve(projectiles[i], hits[i]);
        }
        projectiles.Clear();
        hits.Clear();
    }

    void Resolve(Projectile projectile, RaycastHit[] projectileHits)
    {
        IOwner owner = projectile.Owner;
        float impulse = projectile.Data.Impulse;
        Vector3 dir = projectile.direction;
        Vector3 stop = projectile.TF.position;
        bool taken = false;
        for (int i = 0; i < projectileHits.Length && impulse > 0; i++)
        {
            RaycastHit hit = projectileHits[i];
            if (owner != null && owner.IsOwner(hit.transform))
            {
                continue;
            }
            IReceiver receiver = hit.transform.GetComponent<IReceiver>();
            if (receiver != null && receiver.RangeHitReceiver != null)
            {
                if (!receiver.RangeHitReceiver.SetRangeHitAbsorbLogicImpulse(ref hit, ref dir, ref impulse))
                {
                    continue;
                }
            }
            else
            {
                if (hit.collider.isTrigger)
                {
                    continue;
                }
                impulse = 0;
                Vector3 normal = hit.normal;
                BulletHit bulletHit = hit.collider.GetComponent<BulletHit>();
                if (bulletHit != null)
                {
                    bulletHit.ShowHit(ref hit, ref normal);
                }
            }
            taken = true;
            stop = hit.point;
            if (CreateHit != null)
            {
                CreateHit(ProjectileUtility.AAAAAAAAAAAAAAAAAAAvm(projectile, ref hit));
            }
        }
        if (taken)
        {
            projectile.SetHit(impulse, stop);
        }
    }
}
