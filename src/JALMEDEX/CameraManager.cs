/*
 * Holds the main game camera and sizes the two UI cameras from the height of the back UI root.
 * Init also records the main camera's half-height and half-width in world units. A movement
 * started with play is then driven by update, called from outside each frame, and update keeps the
 * camera's y from going below att_min_y.
 */
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 类名：相机管理器
    /// </summary>
    public sealed class CameraManager : Singleton<CameraManager>
    {
        private Camera mGameCamera;

        public Camera GameCamera
        {
            get
            {
                // Looked up by tag on first access if Init has not set it yet.
                if(mGameCamera == null)
                {
                    mGameCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
                }
                return mGameCamera;
            }
        }

        private float m_width;        // 当前屏幕宽度
        public float att_width{
            get { return m_width; }
        }
        private float m_height;        // 当前屏幕高度
        public float att_height{
            get { return m_height; }
        }

        private float m_time;       // 持续时间
        private Vector3 m_dir;      // 方向

        public void Init()
        {
            // 获取主相机
            mGameCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();

            Camera cam2DBackground = GameObject.FindWithTag("UICamera2DBack").GetComponent<Camera>();
            // Orthographic size is half the visible height, so a 1920-high root gives 1920 / 100 /
            // 2 = 9.6. UIManager must already be initialized for UIRoot_Back to exist.
            cam2DBackground.orthographicSize = Singleton<UIManager>.Instance.UIRoot_Back.GetComponent<RectTransform>().rect.height / 100 / 2;

            Camera cam2DWindow = GameObject.FindWithTag("UICamera2DFront").GetComponent<Camera>();
            // Uses the back root's height as well, so both UI cameras get the same size.
            cam2DWindow.orthographicSize = Singleton<UIManager>.Instance.UIRoot_Back.GetComponent<RectTransform>().rect.height / 100 / 2;


            // 获得主相机的高度
            m_height = mGameCamera.orthographicSize;
            // 获得主相机的宽度
            m_width = Screen.width / (float)Screen.height * m_height;
        }
        
        public void update(float fTick)
        {
            // Moves by m_dir per second while time remains. play((0,-2), 0.5) with ticks of 0.1
            // moves the camera about 1 unit down over five ticks.
            if(m_time > 0)
            {
                mGameCamera.transform.position += m_dir * fTick;
                // The clamp applies to every move, so with att_min_y left at 0 the camera cannot
                // be pushed below y = 0.
                if(mGameCamera.transform.position.y < m_min_y){
                     mGameCamera.transform.position = new Vector3(mGameCamera.transform.position.x, m_min_y, mGameCamera.transform.position.z);
                }
                m_time -= fTick;
                if(m_time <= 0){
                    m_time = 0;
                }
            }
        }

        /// <summary>
        /// A later call replaces both direction and remaining time; a time of 0 or less starts
        /// nothing.
        /// </summary>
        public void play(Vector2 dir, float time)
        {
            m_dir = new Vector3(dir.x, dir.y, 0);
            m_time = time;
        }

        public void setPos(Vector2 p)
        {
            // Keeps the current z so the camera stays at the same depth.
            mGameCamera.transform.position = new Vector3(p.x, p.y, mGameCamera.transform.position.z);
        }

        private float m_min_y;  // 最小y值
        public float att_min_y{
            get { return m_min_y; }
            set { m_min_y = value; }
        }
    }
}
