// Stand-in for Unity's rendering components and assets (SpriteRenderer, LineRenderer, MeshFilter,
// Mesh, Material, Canvas): they only hold the values set on them (a mesh its vertices and
// triangles); nothing is drawn.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
    }

    public class LineRenderer : Component
    {
        public int positionCount { get; set; }
    }

    public class Canvas : Component
    {
    }

    // A mesh of one submesh: it keeps the vertices and triangles set on it, and GetTriangles(0)
    // gives those triangles.
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public int[] triangles { get; set; } = new int[0];

        public int subMeshCount
        {
            get { return 1; }
        }

        public int[] GetTriangles(int submesh)
        {
            return triangles;
        }
    }

    public class MeshFilter : Component
    {
        Mesh m_mesh;

        // An empty mesh is made on first read, unless one was set.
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
