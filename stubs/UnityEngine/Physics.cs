// Stand-in for the Unity engine: Physics queries against colliders' world bounds (nothing is simulated).
// Every collider is taken as its world bounds (an axis-aligned box); casts sweep the query shape's own
// bounding box. Only enabled colliders on active scene objects are found, filtered by layer mask and
// QueryTriggerInteraction. Gravity is kept, not applied.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Every query first takes its colliders from Candidates; the ray and shape casts then run one
    /// slab test per collider in Cast, the overlaps compare boxes or clamp a point, and First and
    /// Fill turn the lists into the single-hit, array and NonAlloc results.
    /// </summary>
    public class Physics
    {
        private const int DefaultRaycastLayers = -5;   // every layer but Ignore Raycast (2)
        private const int AllLayers = -1;

        private static Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);
        private static bool s_AutoSyncTransforms;
        private static readonly HashSet<long> s_IgnoredPairs = new HashSet<long>();

        public static Vector3 gravity
        {
            get { return s_Gravity; }
            set { s_Gravity = value; }
        }

        // Kept only: transforms are always in sync in the stand-in.
        public static bool autoSyncTransforms
        {
            get { return s_AutoSyncTransforms; }
            set { s_AutoSyncTransforms = value; }
        }

        // Kept only: there are no contacts to ignore (queries are not affected, as in Unity).
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
            if (collider1 == null || collider2 == null)
                return;
            int a = collider1.GetInstanceID(), b = collider2.GetInstanceID();
            long key = a < b ? ((long)a << 32) ^ (uint)b : ((long)b << 32) ^ (uint)a;
            if (ignore)
                s_IgnoredPairs.Add(key);
            else
                s_IgnoredPairs.Remove(key);
        }

        // ---- Raycasts ----

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return First(Cast(ray.origin, ray.direction, Vector3.zero, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal, false), out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return First(Cast(ray.origin, ray.direction, Vector3.zero, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal, false), out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return First(Cast(ray.origin, ray.direction, Vector3.zero, maxDistance, layerMask, queryTriggerInteraction, false), out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return First(Cast(origin, direction, Vector3.zero, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal, false), out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return First(Cast(origin, direction, Vector3.zero, maxDistance, layerMask, queryTriggerInteraction, false), out hitInfo);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            Vector3 d = end - start;
            return First(Cast(start, d, Vector3.zero, d.magnitude, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal, false), out hitInfo);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            return Cast(ray.origin, ray.direction, Vector3.zero, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal, false).ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return Cast(origin, direction, Vector3.zero, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal, false).ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Cast(origin, direction, Vector3.zero, maxDistance, layerMask, queryTriggerInteraction, false).ToArray();
        }

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Fill(Cast(origin, direction, Vector3.zero, maxDistance, layerMask, queryTriggerInteraction, false), results);
        }

        // ---- Shape casts (the single-hit forms skip colliders the shape starts in; the All and NonAlloc
        //      forms report those at distance 0, point zero, normal against the sweep) ----

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return First(Cast(origin, direction, Cube(radius), maxDistance, layerMask, queryTriggerInteraction, false), out hitInfo);
        }

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Cast(ray.origin, ray.direction, Cube(radius), maxDistance, layerMask, queryTriggerInteraction, true).ToArray();
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Cast(origin, direction, Cube(radius), maxDistance, layerMask, queryTriggerInteraction, true).ToArray();
        }

        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Fill(Cast(origin, direction, Cube(radius), maxDistance, layerMask, queryTriggerInteraction, true), results);
        }

        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Cast((point1 + point2) * 0.5f, direction, CapsuleHalf(point1, point2, radius), maxDistance, layerMask, queryTriggerInteraction, true).ToArray();
        }

        public static int CapsuleCastNonAlloc(Vector3 point1, Vector3 point2, float radius, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Fill(Cast((point1 + point2) * 0.5f, direction, CapsuleHalf(point1, point2, radius), maxDistance, layerMask, queryTriggerInteraction, true), results);
        }

        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance, int layerMask)
        {
            return First(Cast(center, direction, BoxHalf(halfExtents, orientation), maxDistance, layerMask, QueryTriggerInteraction.UseGlobal, false), out hitInfo);
        }

        // ---- Overlaps (all layers by default) ----

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return OverlapSphereList(position, radius, AllLayers, QueryTriggerInteraction.UseGlobal).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return OverlapSphereList(position, radius, layerMask, QueryTriggerInteraction.UseGlobal).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return OverlapSphereList(position, radius, layerMask, queryTriggerInteraction).ToArray();
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results)
        {
            return Fill(OverlapSphereList(position, radius, AllLayers, QueryTriggerInteraction.UseGlobal), results);
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask)
        {
            return Fill(OverlapSphereList(position, radius, layerMask, QueryTriggerInteraction.UseGlobal), results);
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Fill(OverlapSphereList(position, radius, layerMask, queryTriggerInteraction), results);
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation)
        {
            return OverlapBoxList(center, halfExtents, orientation, AllLayers, QueryTriggerInteraction.UseGlobal).ToArray();
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return OverlapBoxList(center, halfExtents, orientation, layerMask, queryTriggerInteraction).ToArray();
        }

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation)
        {
            return Fill(OverlapBoxList(center, halfExtents, orientation, AllLayers, QueryTriggerInteraction.UseGlobal), results);
        }

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Fill(OverlapBoxList(center, halfExtents, orientation, layerMask, queryTriggerInteraction), results);
        }

        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layermask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return OverlapBoxList(center, halfExtents, orientation, layermask, queryTriggerInteraction).Count > 0;
        }

        // ---- The work ----

        // Colliders a query may find, dropping destroyed ones from the registry.
        private static List<Collider> Candidates(int layerMask, QueryTriggerInteraction query)
        {
            List<Collider> all = Collider.all;
            List<Collider> found = new List<Collider>();
            for (int i = 0; i < all.Count; i++)
            {
                Collider c = all[i];
                if (c == null)
                {
                    all.RemoveAt(i);
                    i--;
                    continue;
                }
                if (!c.enabled || !LiveObjects.IsLive(c))
                    continue;
                if ((layerMask & (1 << (c.gameObject.layer & 31))) == 0)
                    continue;
                // UseGlobal keeps triggers just as Collide does: this stub has no
                // Physics.queriesHitTriggers setting, while Unity follows that setting, which is
                // true by default, so the two differ only once it is turned off.
                if (c.isTrigger && query == QueryTriggerInteraction.Ignore)
                    continue;
                found.Add(c);
            }
            return found;
        }

        // Sweeps a box of half size `half` from origin along direction, against each collider's bounds
        // (grown by `half`); hits sorted by distance.
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, Vector3 half, float maxDistance, int layerMask, QueryTriggerInteraction query, bool reportStartOverlaps)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f || maxDistance < 0f)
                return hits;
            Vector3 dir = direction.normalized;
            foreach (Collider c in Candidates(layerMask, query))
            {
                Vector3 min, max;
                c.GetWorldBox(out min, out max);
                float enter;
                int axis;
                if (!RayBox(origin, dir, min - half, max + half, out enter, out axis))
                    continue;
                if (enter < 0f)
                {
                    if (reportStartOverlaps)
                        hits.Add(new RaycastHit(c, Vector3.zero, -dir, 0f));
                    continue;
                }
                if (enter > maxDistance)
                    continue;
                Vector3 normal = new Vector3(
                    axis == 0 ? (dir.x > 0f ? -1f : 1f) : 0f,
                    axis == 1 ? (dir.y > 0f ? -1f : 1f) : 0f,
                    axis == 2 ? (dir.z > 0f ? -1f : 1f) : 0f);
                Vector3 at = origin + dir * enter;
                Vector3 point = new Vector3(
                    Mathf.Clamp(at.x, min.x, max.x),
                    Mathf.Clamp(at.y, min.y, max.y),
                    Mathf.Clamp(at.z, min.z, max.z));
                hits.Add(new RaycastHit(c, point, normal, enter));
            }
            // Hits come nearest first for every form, which First needs; Unity leaves the hits of
            // the All and NonAlloc forms in no set order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        // Slab test. enter < 0 means the origin is inside the box; false when the line misses it or
        // the box is behind.
        private static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float enter, out int axis)
        {
            enter = float.NegativeInfinity;
            axis = 0;
            float exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
                float di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z;
                float hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Mathf.Abs(di) < 1e-9f)
                {
                    if (oi < lo || oi > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - oi) / di;
                float t2 = (hi - oi) / di;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                if (t1 > enter)
                {
                    enter = t1;
                    axis = i;
                }
                if (t2 < exit)
                    exit = t2;
                if (enter > exit)
                    return false;
            }
            return exit >= 0f;
        }

        private static List<Collider> OverlapSphereList(Vector3 position, float radius, int layerMask, QueryTriggerInteraction query)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Candidates(layerMask, query))
            {
                Vector3 min, max;
                c.GetWorldBox(out min, out max);
                Vector3 closest = new Vector3(
                    Mathf.Clamp(position.x, min.x, max.x),
                    Mathf.Clamp(position.y, min.y, max.y),
                    Mathf.Clamp(position.z, min.z, max.z));
                if ((closest - position).sqrMagnitude <= radius * radius)
                    found.Add(c);
            }
            return found;
        }

        private static List<Collider> OverlapBoxList(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask, QueryTriggerInteraction query)
        {
            Vector3 half = BoxHalf(halfExtents, orientation);
            Vector3 qmin = center - half, qmax = center + half;
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Candidates(layerMask, query))
            {
                Vector3 min, max;
                c.GetWorldBox(out min, out max);
                if (min.x <= qmax.x && max.x >= qmin.x && min.y <= qmax.y && max.y >= qmin.y && min.z <= qmax.z && max.z >= qmin.z)
                    found.Add(c);
            }
            return found;
        }

        private static Vector3 Cube(float radius)
        {
            float r = Mathf.Abs(radius);
            return new Vector3(r, r, r);
        }

        // Half size of the world box around a rotated box.
        private static Vector3 BoxHalf(Vector3 halfExtents, Quaternion orientation)
        {
            Vector3 ax = orientation * new Vector3(halfExtents.x, 0f, 0f);
            Vector3 ay = orientation * new Vector3(0f, halfExtents.y, 0f);
            Vector3 az = orientation * new Vector3(0f, 0f, halfExtents.z);
            return new Vector3(
                Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
        }

        // Half size of the world box around a capsule, seen from its middle.
        private static Vector3 CapsuleHalf(Vector3 point1, Vector3 point2, float radius)
        {
            Vector3 d = point2 - point1;
            float r = Mathf.Abs(radius);
            return new Vector3(Mathf.Abs(d.x) * 0.5f + r, Mathf.Abs(d.y) * 0.5f + r, Mathf.Abs(d.z) * 0.5f + r);
        }

        private static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        private static int Fill<T>(List<T> found, T[] results)
        {
            if (results == null)
                return 0;
            int n = System.Math.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++)
                results[i] = found[i];
            return n;
        }
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }
}
