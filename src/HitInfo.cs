using UnityEngine;

/// <summary>
/// One hit of a projectile: the projectile (Subject), the body it hit (Target) and the collider
/// that took it (PartTarget), with where and how hard.
/// </summary>
public class HitInfo
{
    public GameObject Subject;
    public GameObject Target;
    public GameObject PartTarget;
    public Vector3 Point;
    public Vector3 Normal;
    public Vector3 Direction;
    public float Impulse;

    public HitInfo(GameObject subject, ref RaycastHit hit, ref Vector3 direction, float impulse)
    {
        Subject = subject;
        // The body is the rigidbody's object when the collider belongs to one.
        Target = hit.transform.gameObject;
        PartTarget = hit.collider.gameObject;
        Point = hit.point;
        Normal = hit.normal;
        Direction = direction;
        Impulse = impulse;
    }
}
