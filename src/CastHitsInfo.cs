/*
 * Holds a reusable RaycastHit buffer and fills it from Unity's non-allocating ray, sphere and
 * capsule casts. Callers either pass a PhysicsCastData to Cast or call a cast method directly.
 * Each cast overwrites count, and a full buffer triggers the matching allocating call, whose array
 * replaces Hits.
 */
using UnityEngine;

/// <summary>
/// Результаты физического каста
/// </summary>
public class CastHitsInfo
{
    private const int DefaultCapacity = 20;
    /// <summary>
    /// Only the first count entries belong to the latest cast, and later slots can hold stale hits.
    /// The array reference changes when the full-buffer fallback runs, so reread it after every
    /// cast.
    /// </summary>
    public RaycastHit[] Hits;
    public int count;

    public CastHitsInfo(int Capacity = 20)
    {
        // A capacity of zero or less falls back to 20 slots. For example, new CastHitsInfo(0)
        // allocates 20.
        Hits = new RaycastHit[Capacity > 0? Capacity: DefaultCapacity];
        count = 0;
    }

    /// <summary>
    /// Dispatches on CountCast, and any other value leaves the previous results untouched.
    /// </summary>
    public void Cast(PhysicsCastData data)
    {
        switch (data.CountCast)
        {
            case PhysicsCountCast.One:
                CastOne(data);
                break;
            case PhysicsCountCast.All:
                CastAll(data);
                break;
        }
    }

    private void CastAll(PhysicsCastData data)
    {
        switch (data.PhysicsCast)
        {
            case PhysicsCast.Ray:
                RayCast(data.Position1, data.Direction,
                    data.Distance, data.Layers,
                    data.QueryTrigger);
                break;
            case PhysicsCast.Sphere:
                SphereCast(data.Position1, data.Radius,
                    data.Direction, data.Distance,
                    data.Layers, data.QueryTrigger);
                break;
            case PhysicsCast.Box:
                break;
            case PhysicsCast.Capsule:
                CapsuleCast(data.Position1, data.Position2,
                    data.Radius, data.Direction,
                    data.Distance, data.Layers,
                    data.QueryTrigger);
                break;
        }
    }

    private void CastOne(PhysicsCastData data)
    {

    }

    public void CapsuleCast(Vector3 point1, Vector3 point2,
                            float radius, Vector3 direction, float maxDistance,
                            int layerMask, QueryTriggerInteraction queryTrigger)
    {
        count = Physics.CapsuleCastNonAlloc(point1, point2, radius,
            direction, Hits, maxDistance, layerMask, queryTrigger);

        // A full buffer means hits may have been dropped. For example, with 20 slots and 27
        // colliders on the path, the NonAlloc call returns 20. CapsuleCastAll then returns all 27,
        // and Hits becomes a 27-slot array that later casts reuse.
        if (count == Hits.Length)
        {
            Hits = Physics.CapsuleCastAll(point1, point2, radius,
                direction, maxDistance, layerMask, queryTrigger);
            count = Hits.Length;
        }
    }

    public void SphereCast(Vector3 origin, float radius,
                           Vector3 direction, float maxDistance,
                           int layerMask, QueryTriggerInteraction queryTrigger)
    {
        count = Physics.SphereCastNonAlloc(origin, radius, direction, Hits,
            maxDistance, layerMask, queryTrigger);

        if (count == Hits.Length)
        {
            Hits = Physics.SphereCastAll(origin, radius, direction,
                maxDistance, layerMask, queryTrigger);
            count = Hits.Length;
        }
    }

    public void RayCast(Vector3 origin, Vector3 direction, float maxDistance,
                        int layerMask, QueryTriggerInteraction queryTrigger)
    {
        count = Physics.RaycastNonAlloc(origin, direction, Hits, maxDistance,
            layerMask, queryTrigger);

        if (count == Hits.Length)
        {
            Hits = Physics.RaycastAll(origin, direction, maxDistance,
                layerMask, queryTrigger);
            count = Hits.Length;
        }
    }
}
