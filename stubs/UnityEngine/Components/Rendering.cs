// Stand-in for Unity's rendering components and assets (Renderer, SpriteRenderer, LineRenderer,
// MeshFilter, Mesh, Material, Canvas): they only hold the values set on them; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class LineRenderer : Renderer
    {
        public int positionCount { get; set; }
    }

    public class Canvas : Behaviour
    {
    }

    public class Mesh : Object
    {
        readonly List<int[]> m_subMeshes = new List<int[]> { new int[0] };

        public Vector3[] vertices { get; set; } = new Vector3[0];

        // All submeshes' triangles; setting it leaves one submesh holding them.
        public int[] triangles
        {
            get
            {
                var all = new List<int>();
                m_subMeshes.ForEach(all.AddRange);
                return all.ToArray();
            }
            set
            {
                m_subMeshes.Clear();
                m_subMeshes.Add((int[])value.Clone());
            }
        }

        public int subMeshCount
        {
            get { return m_subMeshes.Count; }
        }

        public int[] GetTriangles(int submesh)
        {
            return (int[])m_subMeshes[submesh].Clone();
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            while (m_subMeshes.Count <= submesh)
            {
                m_subMeshes.Add(new int[0]);
            }
            m_subMeshes[submesh] = (int[])triangles.Clone();
        }
    }

    public class MeshFilter : Component
    {
        Mesh m_mesh;

        // An empty mesh is made on first read when none is set.
        public Mesh mesh
        {
            get
            {
                if (m_mesh == null)
                {
                    m_mesh = new Mesh();
                }
                return m_mesh;
            }
            set { m_mesh = value; }
        }
    }
}
