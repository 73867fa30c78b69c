/*
 * Builds a HitInfo from a projectile's GameObject, the raycast hit, its direction and its impulse.
 */
using UnityEngine;

public class ProjectileUtility {
    public static HitInfo AAAAAAAAAAAAAAAAAAAvm(Projectile projectile, ref RaycastHit hit) {
        return new HitInfo(projectile.GO, ref hit,
            ref projectile.direction, projectile.Data.Impulse);
    }
}
