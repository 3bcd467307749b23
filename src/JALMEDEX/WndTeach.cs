/*
 * Shows the tutorial hints in a fixed order kept in Global.TeachStep. Each accepted teachShow call
 * hides every hint, shows the hints for the current step, shows the window and advances the step.
 * Steps 1 and 2 pin hints at a world position converted to UI space, and step 2 also pauses the
 * game until teachHide clears the pause. Steps 3 and 4 each show a hint for three seconds. Once
 * the step passes 4, completeTeach shows a final hint and records completion with
 * PlayerDataManager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    /// <summary>
    /// 教学提示窗口
    /// </summary>
    public sealed class WndTeach : Window<WndTeach>
    {
        RectTransform m_root;
        RectTransform m_node1;
        RectTransform m_node2;
        /// <summary>
        /// Five hints, Node_Teach1 to Node_Teach5: one for each of steps 1 to 4, and the last for
        /// completeTeach.
        /// </summary>
        RectTransform[] m_nodes = new RectTransform[5];
        Image m_image_jT;

        /// <summary>
        /// 预置资源名
        /// </summary>
        public override string PrefabName
        {
            get { return "UI/WndTeach"; }
        }

        /// <summary>
        /// 窗口被打开时触发
        /// </summary>
        protected override void OnOpen()
        {
            m_node1 = GetNode("Node_T1");
            m_node1.gameObject.SetActive(false);
            m_node2 = GetNode("Node_T2");
            m_node2.gameObject.SetActive(false);
            for (int i = 0; i < m_nodes.Length; i++)
            {
                m_nodes[i] = GetNode("Node_Teach" + (i + 1));
                m_nodes[i].gameObject.SetActive(false);
            }            
            // World positions are converted into this root's local space through the front UI
            // camera, so the hints line up with the given point.
            m_root = mWndObject.GetComponent<RectTransform>();
            m_image_jT = GetImage("Image_JT");
        }

        /// <summary>
        /// Hides the step 1 and 2 hints and lifts the pause that step 2 sets; the timed hints of
        /// steps 3 and 4 are left to their timers.
        /// </summary>
        public void teachHide()
        {
            m_node1.gameObject.SetActive(false);
            m_node2.gameObject.SetActive(false);
            m_nodes[0].gameObject.SetActive(false);
            m_nodes[1].gameObject.SetActive(false);
            Global.PauseGame = false;
        }

        /// <summary>
        /// 按当前教学步骤显示提示
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="s"></param>
        public void teachShow(Vector3 pos,Stone s = null)
        {
            // Steps past 4 are ignored. A value below 1 matches no case, but the window is still
            // shown with every hint hidden and the step still advances.
            if (Global.TeachStep > 4)
            {
                return;
            }
            m_node1.gameObject.SetActive(false);
            m_node2.gameObject.SetActive(false);
            // Hiding every hint first leaves only the current step's hints visible.
            for (int i = 0; i < m_nodes.Length; i++)
            {
                m_nodes[i].gameObject.SetActive(false);
            }
            switch (Global.TeachStep)
            {
                case 1:
                    {
                        m_node1.gameObject.SetActive(true);
                        m_node2.gameObject.SetActive(true);
                        m_nodes[0].gameObject.SetActive(true);
                        Anim.Play("WndTeach_an xia");
                        Vector3 scPos = Helper.WorldPointToUILocalPoint(pos,m_root, Singleton<UIManager>.Instance.UICamera_Front);
                        m_node1.gameObject.transform.localPosition = scPos;
                        m_node2.gameObject.transform.localPosition = scPos;
                        m_nodes[0].gameObject.transform.localPosition = scPos;
                    }
                    break;
                case 2:
                    {
                        Global.PauseGame = true;
                        m_node1.gameObject.SetActive(true);
                        m_node2.gameObject.SetActive(true);
                        m_nodes[1].gameObject.SetActive(true);
                        Anim.Play("WndTeach_fang kai");
                        Vector3 scPos = Helper.WorldPointToUILocalPoint(pos,m_root, Singleton<UIManager>.Instance.UICamera_Front);
                        m_node1.gameObject.transform.localPosition = scPos;
                        m_node2.gameObject.transform.localPosition = scPos;
                        m_nodes[1].gameObject.transform.localPosition = scPos;

                        // Step 2 needs the Stone argument. The arrow points at a spot 1.2 right
                        // and 1 up from the stone in world units, expressed in the local space of
                        // the step 2 hint.
                        Vector2 jtTargetPos = Helper.WorldPointToUILocalPoint((s.transform.position + new Vector3(1.2f, 1f, 0)), m_nodes[1], Singleton<UIManager>.Instance.UICamera_Front);
                        m_image_jT.transform.localPosition = jtTargetPos;
                    }
                    break;
                case 3:
                    {
                        m_nodes[2].gameObject.SetActive(true);
                        // Steps 3 and 4 each hide their hint after 3 seconds through a timer.
                        Singleton<TimerManager>.Instance.AddTimer(3, false, 0, param =>
                        {
                            m_nodes[2].gameObject.SetActive(false);
                        });
                    }
                    break;
                case 4:
                    {
                        m_nodes[3].gameObject.SetActive(true);
                        Singleton<TimerManager>.Instance.AddTimer(3, false, 0, param =>
                        {
                            m_nodes[3].gameObject.SetActive(false);
                        });
                    }
                    break;
            }
            Show();
            // Advancing after Show means the next call shows the next step's hints.
            Global.TeachStep++;
        }

        public void completeTeach()
        {
            // Acts only after the fourth step has been shown; earlier calls do nothing.
            if (Global.TeachStep > 4)
            {
                m_node1.gameObject.SetActive(false);
                m_node2.gameObject.SetActive(false);
                for (int i = 0; i < m_nodes.Length; i++)
                {
                    m_nodes[i].gameObject.SetActive(false);
                }
                m_nodes[4].gameObject.SetActive(true);
                Singleton<TimerManager>.Instance.AddTimer(3, false, 0, param =>
                {
                    m_nodes[4].gameObject.SetActive(false);
                });
                Singleton<PlayerDataManager>.Instance.completeTeach();
            }
        }
    }
}
