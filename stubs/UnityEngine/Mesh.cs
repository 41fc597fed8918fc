// Stand-in for UnityEngine's Mesh (Unity is not here): plain vertex data; getters hand out copies as Unity's do.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum MeshTopology
    {
        Triangles = 0,
        Quads = 2,
        Lines = 3,
        LineStrip = 4,
        Points = 5
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector4[] m_Tangents = new Vector4[0];
        Vector2[] m_Uv = new Vector2[0];
        List<int[]> m_Indices = new List<int[]> { new int[0] };
        List<MeshTopology> m_Topology = new List<MeshTopology> { MeshTopology.Triangles };

        public Bounds bounds { get; set; }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = (Vector3[])value.Clone(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])m_Normals.Clone(); }
            set { m_Normals = (Vector3[])value.Clone(); }
        }

        public Vector4[] tangents
        {
            get { return (Vector4[])m_Tangents.Clone(); }
            set { m_Tangents = (Vector4[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_Uv.Clone(); }
            set { m_Uv = (Vector2[])value.Clone(); }
        }

        public int vertexCount => m_Vertices.Length;

        // Every triangle of every sub-mesh; setting it makes one triangle sub-mesh and recalculates the bounds.
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                for (int i = 0; i < m_Indices.Count; i++)
                {
                    if (m_Topology[i] == MeshTopology.Triangles) all.AddRange(m_Indices[i]);
                }
                return all.ToArray();
            }
            set
            {
                m_Indices = new List<int[]> { (int[])value.Clone() };
                m_Topology = new List<MeshTopology> { MeshTopology.Triangles };
                RecalculateBounds();
            }
        }

        public void SetIndices(int[] _indices, MeshTopology _topology, int _submesh)
        {
            // In this stub, a sub-mesh index past the end grows the list with empty triangle
            // sub-meshes. In Unity, subMeshCount must be raised first or the call fails.
            while (m_Indices.Count <= _submesh)
            {
                m_Indices.Add(new int[0]);
                m_Topology.Add(MeshTopology.Triangles);
            }
            m_Indices[_submesh] = (int[])_indices.Clone();
            m_Topology[_submesh] = _topology;
            RecalculateBounds();
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Tangents = new Vector4[0];
            m_Uv = new Vector2[0];
            m_Indices = new List<int[]> { new int[0] };
            m_Topology = new List<MeshTopology> { MeshTopology.Triangles };
        }

        /// <summary>
        /// The body is empty here. In Unity this only marks the mesh as often changed, and the
        /// vertex data is not touched.
        /// </summary>
        public void MarkDynamic()
        {
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices)
            {
                b.Encapsulate(v);
            }
            bounds = b;
        }

        // Per-vertex tangents from the uv layout of the triangles, made orthogonal to the normals.
        public void RecalculateTangents()
        {
            int n = m_Vertices.Length;
            Vector3[] tan = new Vector3[n];
            Vector3[] bit = new Vector3[n];
            int[] tris = triangles;
            if (m_Uv.Length == n)
            {
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    int i0 = tris[i], i1 = tris[i + 1], i2 = tris[i + 2];
                    Vector3 e1 = m_Vertices[i1] - m_Vertices[i0], e2 = m_Vertices[i2] - m_Vertices[i0];
                    Vector2 d1 = m_Uv[i1] - m_Uv[i0], d2 = m_Uv[i2] - m_Uv[i0];
                    float det = d1.x * d2.y - d2.x * d1.y;
                    if (Math.Abs(det) < 1e-12f) continue;
                    Vector3 t = (e1 * d2.y - e2 * d1.y) / det;
                    Vector3 bt = (e2 * d1.x - e1 * d2.x) / det;
                    tan[i0] += t; tan[i1] += t; tan[i2] += t;
                    bit[i0] += bt; bit[i1] += bt; bit[i2] += bt;
                }
            }
            m_Tangents = new Vector4[n];
            for (int i = 0; i < n; i++)
            {
                Vector3 nrm = i < m_Normals.Length ? m_Normals[i] : Vector3.zero;
                Vector3 t = (tan[i] - nrm * Vector3.Dot(nrm, tan[i])).normalized;
                float w = Vector3.Dot(Vector3.Cross(nrm, t), bit[i]) < 0f ? -1f : 1f;
                m_Tangents[i] = new Vector4(t.x, t.y, t.z, w);
            }
        }
    }
}
