// Stand-in for Unity's UI graphics (UnityEngine.UI): Graphic, Image and Text hold their values only;
// nothing is drawn.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        Material m_material;

        public Color color { get; set; } = Color.white;

        // Whether a tap can hit it (the start program's raycast checks this).
        public bool raycastTarget { get; set; } = true;

        // Made on first use; Instantiate hands the same material to the copies, so it is shared
        // by every copy of a prefab, as a shared material is.
        public virtual Material material
        {
            get
            {
                if (m_material == null)
                {
                    m_material = new Material();
                }
                return m_material;
            }
            set { m_material = value; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }
    }
}
