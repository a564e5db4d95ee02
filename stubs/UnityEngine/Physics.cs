// Stand-in for UnityEngine.Physics, RaycastHit and GeometryUtility (Unity 5 engine, absent here): rays against collider boxes, camera frustum tests.
using System;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    public static class Physics
    {
        // Default mask: every layer but 2, "Ignore Raycast".
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = ~(1 << 2))
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        // Nearest hit on the world box of an enabled collider of an active object on a masked layer (triggers too,
        // as Unity's queriesHitTriggers is on by default). A ray that starts inside a collider, or on its surface, does not hit it.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = ~(1 << 2))
        {
            hitInfo = default(RaycastHit);
            var ray = new Ray(origin, direction);
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
            {
                if (!c.enabled || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
                Bounds b = c.bounds;
                if (!b.IntersectRay(ray, out float d) || d <= 0f || d > maxDistance || (found && d >= hitInfo.distance)) continue;
                found = true;
                Vector3 point = ray.GetPoint(d);
                hitInfo = new RaycastHit { m_Collider = c, point = point, normal = FaceNormal(b, point, ray.direction), distance = d };
            }
            return found;
        }

        // The face of the box the ray enters through: the axis where the point lies furthest out, against the ray.
        static Vector3 FaceNormal(Bounds b, Vector3 p, Vector3 dir)
        {
            Vector3 q = p - b.center, e = b.extents;
            float ax = Out(q.x, e.x), ay = Out(q.y, e.y), az = Out(q.z, e.z);
            if (ax >= ay && ax >= az) return new Vector3(-Math.Sign(dir.x), 0f, 0f);
            return ay >= az ? new Vector3(0f, -Math.Sign(dir.y), 0f) : new Vector3(0f, 0f, -Math.Sign(dir.z));
        }

        static float Out(float q, float e) { return e > 1e-6f ? Math.Abs(q) / e : 1f; }

        // World axis-aligned box around a local box of a transform (its eight corners moved to the world).
        internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
        {
            var b = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                b.Encapsulate(t.TransformPoint(center + Vector3.Scale(size, corner)));
            }
            return b;
        }
    }

    public static class GeometryUtility
    {
        // Left, right, bottom, top, near, far; normals point into the frustum.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 p = t.position, f = t.forward, r = t.right, u = t.up;
            float tv = camera.TanHalfFov, th = tv * camera.aspect;
            return new[]
            {
                new Plane((r + f * th).normalized, p),
                new Plane((f * th - r).normalized, p),
                new Plane((u + f * tv).normalized, p),
                new Plane((f * tv - u).normalized, p),
                new Plane(f, p + f * camera.nearClipPlane),
                new Plane(-f, p + f * camera.farClipPlane)
            };
        }

        // False when the box lies wholly behind one plane.
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 c = bounds.center, e = bounds.extents;
            foreach (Plane plane in planes)
            {
                Vector3 n = plane.normal;
                var farthest = new Vector3(c.x + (n.x >= 0f ? e.x : -e.x), c.y + (n.y >= 0f ? e.y : -e.y), c.z + (n.z >= 0f ? e.z : -e.z));
                if (plane.GetDistanceToPoint(farthest) < 0f) return false;
            }
            return true;
        }
    }
}
