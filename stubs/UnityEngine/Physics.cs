// Stand-in for the Unity engine's physics: box colliders (scaled by the world scale, rotation
// ignored), Physics.Raycast against solid colliders, and the trigger overlaps that Engine turns into
// OnTriggerEnter and OnTriggerExit.
namespace UnityEngine
{
    public class Collider : Component
    {
        internal static int nextId;
        internal int id = nextId++;
        public bool enabled = true;
        public bool isTrigger;

        internal virtual void Bounds(out Vector3 min, out Vector3 max) { min = max = transform.position; }

        internal static bool Overlap(Vector3 a0, Vector3 a1, Vector3 b0, Vector3 b1) =>
            a0.x < b1.x && b0.x < a1.x && a0.y < b1.y && b0.y < a1.y && a0.z < b1.z && b0.z < a1.z;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position + Vector3.Scale(center, s);
            Vector3 half = Vector3.Scale(size, s) / 2f;
            half = new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z));
            min = c - half;
            max = c + half;
        }
    }

    /// <summary>
    /// Only collider is filled in; Unity's RaycastHit also carries the point, normal and distance
    /// of the hit.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>The nearest enabled, non-trigger collider on an active object that the ray
        /// reaches within maxDistance; a collider that holds the origin is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = float.MaxValue;
            foreach (Collider c in Engine.colliders)
            {
                // Triggers are always skipped here, while Unity's raycasts hit triggers unless
                // Queries Hit Triggers is turned off in the physics settings.
                if (!c || !c.enabled || c.isTrigger || !c.gameObject.activeInHierarchy) continue;
                c.Bounds(out Vector3 min, out Vector3 max);
                if (Inside(origin, min, max)) continue;
                if (Enter(origin, d, min, max, out float t) && t <= maxDistance && t < best)
                {
                    best = t;
                    hit = new RaycastHit { collider = c };
                }
            }
            return hit.collider != null;
        }

        static bool Inside(Vector3 p, Vector3 min, Vector3 max) =>
            p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;

        static bool Enter(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t)
        {
            float near = 0f, far = float.MaxValue;
            t = 0;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(ds[i]) < 1e-8f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return false;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > near) near = t1;
                if (t2 < far) far = t2;
                if (near > far) return false;
            }
            t = near;
            return true;
        }
    }
}
