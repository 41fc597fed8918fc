// Stand-in for UnityEngine's Physics and colliders (Unity is not here): a ray is tested against each active,
// enabled collider's world bounding box; hits come nearest first.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // World axis-aligned box around the shape's local points.
        public Bounds bounds
        {
            get
            {
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3[] points = LocalPoints;
                Bounds world = new Bounds(m.MultiplyPoint3x4(points[0]), Vector3.zero);
                for (int i = 1; i < points.Length; i++)
                {
                    world.Encapsulate(m.MultiplyPoint3x4(points[i]));
                }
                return world;
            }
        }

        // The local box's 8 corners.
        internal virtual Vector3[] LocalPoints
        {
            get
            {
                Bounds local = LocalBounds ?? new Bounds();
                Vector3 min = local.min, max = local.max;
                Vector3[] corners = new Vector3[8];
                for (int i = 0; i < 8; i++)
                {
                    corners[i] = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                }
                return corners;
            }
        }

        // The local box of the collider's shape; null when it has none (a bare Collider, a MeshCollider without mesh).
        internal virtual Bounds? LocalBounds => null;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds? LocalBounds => new Bounds(center, size);
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }

        // Unity gives a new MeshCollider the mesh of the object's MeshFilter.
        internal override void OnAttached()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null)
            {
                sharedMesh = filter.sharedMesh;
            }
        }

        internal override Bounds? LocalBounds => sharedMesh == null || sharedMesh.vertexCount == 0 ? null : sharedMesh.bounds;

        // Unity cooks the collider from the mesh's vertices, not from its bounds (a script may set those).
        internal override Vector3[] LocalPoints => LocalBounds.HasValue ? sharedMesh.vertices : base.LocalPoints;
    }

    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Vector3 _origin, Vector3 _direction, float _maxDistance = float.PositiveInfinity)
        {
            Vector3 dir = _direction.normalized;
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Component c in Engine.s_Components.ToArray())
            {
                if (c is Collider col && !col.m_Destroyed && col.enabled && col.m_GameObject.activeInHierarchy && !col.m_GameObject.IsPrefab && col.LocalBounds.HasValue
                    && col.bounds.IntersectRay(_origin, dir, out float distance, out Vector3 normal) && distance <= _maxDistance)
                {
                    hits.Add(new RaycastHit { collider = col, point = _origin + dir * distance, normal = normal, distance = distance });
                }
            }
            hits.Sort((_a, _b) => _a.distance.CompareTo(_b.distance));
            return hits.ToArray();
        }
    }
}
