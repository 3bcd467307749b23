/*
 * Builds the UI root once and exposes its parts. Init loads the UIRoot prefab through
 * ResourceManager, instantiates it and keeps it across scene loads. It then looks up the three
 * canvas roots and the front camera by child name. Init must run before the getters or
 * GetCanvasRoot, which return null until then.
 */
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 类名：UI管理器
    /// 职责：创建 UI 根节点（相机与三层画布），跨场景保留
    /// </summary>
    public sealed class UIManager : Singleton<UIManager>
    {
        private GameObject m_root;
        private GameObject m_root_back;
        private GameObject m_root_front;
        private GameObject m_root_overall;
        private Camera m_camera_front;

        public GameObject UIRoot_Back
        {
            get { return m_root_back; }
        }

        public GameObject UIRoot_Front
        {
            get { return m_root_front; }
        }

        public GameObject UIRoot_Overall
        {
            get { return m_root_overall; }
        }

        public Camera UICamera_Front
        {
            get { return m_camera_front; }
        }

        public void Init()
        {
            GameObject prefab = Singleton<ResourceManager>.Instance.LoadGameObject("UI/UIRoot") as GameObject;
            m_root = GameObject.Instantiate(prefab);
            m_root.name = "UIRoot";
            GameObject.DontDestroyOnLoad(m_root);

            // Transform.Find gives null for a missing child, so a prefab lacking any of these
            // names makes Init throw here or at GetComponent.
            m_root_back = m_root.transform.Find("UIRoot_Back").gameObject;
            m_root_front = m_root.transform.Find("UIRoot_Front").gameObject;
            m_root_overall = m_root.transform.Find("UIRoot_Overall").gameObject;
            m_camera_front = m_root.transform.Find("UICamera2DFront").GetComponent<Camera>();
        }

        // 画布类型对应的根节点
        public GameObject GetCanvasRoot(EUIcanvas canvas)
        {
            // Any value other than back or overall, front included, gives the front root.
            switch (canvas)
            {
                case EUIcanvas.e_ui_canvas_back:
                    return m_root_back;
                case EUIcanvas.e_ui_canvas_overall:
                    return m_root_overall;
                default:
                    return m_root_front;
            }
        }
    }
}
