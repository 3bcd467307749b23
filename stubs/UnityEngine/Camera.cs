// Stand-in for Unity's Camera (orthographic only) and Screen (a 1080 x 1920 portrait phone).
namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Fixed in this stub, whereas Unity reports the actual screen or window width in pixels.
        /// </summary>
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        // The first camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.s_objects)
                {
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null)
                        {
                            return c;
                        }
                    }
                }
                return null;
            }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        // x, y from 0 to 1 across the view; z is the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            // Always an orthographic projection here, whereas Unity projects by perspective unless
            // the camera is set orthographic.
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(v.x / (2 * orthographicSize * aspect) + 0.5f, v.y / (2 * orthographicSize) + 0.5f, v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var v = new Vector3((p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, (p.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z);
            return transform.position + transform.rotation * v;
        }
    }
}
