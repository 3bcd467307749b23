/*
 * Animates the home screen role with two countdowns ticked in Update. In idle mode, m_time
 * alternates between a looping e_ready of 3 seconds and one randomly picked one-shot move, with
 * m_is_ready telling which comes next. play switches to start mode: after 1 second the idle
 * background is swapped for the start background, and after 1.267 seconds Helper.StartLocalMode
 * launches the stored level. init must run before show or play, since it stores the nodes, role
 * and shadow they use.
 */
using UnityEngine;
using JALMEDEX;
using UnityEngine.UI;
using Spine.Unity;

namespace JALMEDEX {
    public class WndHomeRolePlay : MonoBehaviour {
        //待机时的背景节点
        private RectTransform m_node_bg1;
        //开始时的背景节点
        private RectTransform m_node_bg2;
        //球
        private SkeletonGraphic m_role;
        //动作时间
        private float m_time;
        //动作2时间
        private float m_start_time;
        //准备
        private bool m_is_ready;
        //开始状态
        private bool m_is_action;
        //选择关卡的id
        private string m_level_id;
        //阴影
        private Image m_shadow;
        //阴影2
        private Shadow m_shadow_pulse;

        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {
            //判断是否为开始动作
            if (m_is_action) {
                //判断时间 
                //小于0不执行
                if (m_time > 0) {
                    // Clamping to 0 makes the background swap fire on one frame only, because the
                    // outer check fails from then on.
                    m_time -= Time.deltaTime;
                    if (m_time <= 0) {
                        m_time = 0;
                        //隐藏待机节点
                        m_node_bg1.gameObject.SetActive(false);
                        //显示开始节点
                        m_node_bg2.gameObject.SetActive(true);
                    }
                }

                //判断时间 
                //小于0不执行
                if (m_start_time > 0) {
                    m_start_time -= Time.deltaTime;
                    // Fires 0.267 seconds after the background swap; the level id is cleared once
                    // it is handed to StartLocalMode.
                    if (m_start_time <= 0) {
                        m_start_time = 0;
                        Helper.StartLocalMode(m_level_id);
                        m_level_id = null;
                    }
                }
            } else {
                //判断是否动作
                if (m_time > 0) {
                    // The idle cycle starts from init with m_time at 3 and m_is_ready set. After 3
                    // seconds one random move plays, for example e_ready_show1 for 2 seconds; then
                    // e_ready loops for 3 seconds and the cycle repeats.
                    m_time -= Time.deltaTime;
                    if (m_time <= 0) {
                        //判断是否有准备
                        if (m_is_ready) {
                            //随机是否有动作
                            switch (Random.Range(1, 5)) {
                                case 1:
                                    Helper.playSpineAnimationNoExcess(m_role, "e_ready_L", false);
                                    m_time = 1;
                                    m_is_ready = false;
                                    break;
                                case 2:
                                    Helper.playSpineAnimationNoExcess(m_role, "e_ready_R", false);
                                    m_time = 1;
                                    m_is_ready = false;
                                    break;
                                case 3:
                                    Helper.playSpineAnimationNoExcess(m_role, "e_ready_show1", false);
                                    m_time = 2;
                                    m_is_ready = false;
                                    break;
                                case 4:
                                    Helper.playSpineAnimationNoExcess(m_role, "e_ready_show2", false);
                                    m_time = 2;
                                    m_is_ready = false;
                                    break;
                            }
                        } else {
                            Helper.playSpineAnimationNoExcess(m_role, "e_ready", true);
                            m_time = 3;
                            m_is_ready = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="bg1"></param>
        /// <param name="bg2"></param>
        /// <param name="role"></param>
        /// <param name="image"></param>
        public void init(RectTransform bg1, RectTransform bg2, SkeletonGraphic role, Image image) {
            //初始化
            m_node_bg1 = bg1;
            m_node_bg2 = bg2;
            m_role = role;
            m_shadow = image;
            // m_shadow_pulse is the Shadow component on the shadow image; play() calls it, so that
            // image must carry one.
            m_shadow_pulse = m_shadow.gameObject.GetComponent<Shadow>();
            //显示待机节点
            m_node_bg1.gameObject.SetActive(true);
            //隐藏开始节点
            m_node_bg2.gameObject.SetActive(false);
            //设置属性
            m_is_action = false;
            m_start_time = 0;
            //钩出皮肤
            Helper.changeSpineSkin(m_role, Singleton<PlayerDataManager>.Instance.att_cur_skin);
            //播放待机动作
            Helper.playSpineAnimationNoExcess(m_role, "e_ready", true);
            // Until init sets this, m_time is 0, so Update touches none of the fields that init
            // fills.
            m_time = 3f;
            //设为准备状态
            m_is_ready = true;
        }

        public void play(string levelId) {
            //设置关卡id
            this.m_level_id = levelId;
            this.m_is_action = true;
            //播放动作
            Helper.playSpineAnimationNoExcess(m_role, "e_start", false);
            // m_time is reused here as the background swap timer, so any idle countdown in
            // progress is replaced.
            m_time = 1f;
            // Start mode never runs the idle branch, so no random move interrupts e_start before
            // the level launches.
            m_start_time = 1.267f;
            m_shadow_pulse.play();
        }

        /// <summary>
        /// Resets to idle when the home window shows again, cancelling any pending start timers by
        /// zeroing m_start_time and clearing m_is_action.
        /// </summary>
        public void show() {
            //显示待机节点
            m_node_bg1.gameObject.SetActive(true);
            //隐藏开始节点
            m_node_bg2.gameObject.SetActive(false);
            //设置属性
            this.m_is_action = false;
            m_start_time = 0;
            //播放动作
            Helper.playSpineAnimationNoExcess(m_role, "e_ready", true);
            m_time = 3f;
            m_is_ready = true;
            // Restores the shadow's scale to one. Unlike init, show leaves the Spine skin as it
            // is, so skin changes go through setSkin.
            m_shadow.transform.localScale = Vector3.one;
        }

        //设置皮肤
        public void setSkin(string str) {
            Helper.changeSpineSkin(m_role, str);

        }
    }
}
