/*
 * Runs the home menu. It shows the player's name and coins, drives the center Animator between the
 * single and online states, and opens the level, online, settings, skin and task windows. OnOpen
 * caches the widgets and a WndHomeRolePlay component, and every later method relies on them.
 * OnShow refreshes the text, resets the role to idle and replays the center state stored in
 * m_mode. startLevel sets Global.IsFight, which makes OnClicked ignore every button, and hands the
 * level id to the role player, which launches the level after its start animation.
 */
using UnityEngine;
using System.Collections.Generic;
using JALMEDEX;
using UnityEngine.UI;
using Spine.Unity;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

namespace JALMEDEX {
    /// <summary>
    /// Home menu window. m_mode tracks which center animation state is showing: 1 single, 2 online,
    /// 0 neither.
    /// </summary>
    public sealed class WndHome : Window<WndHome> {
        //初始节点
        private int m_mode;
        private InputField m_input_name;
        private Text m_text_coinCount;
        //球的渲染
        private WndHomeRolePlay m_role_play;
        //中心动画
        private Animator m_centerAnim;
        /// <summary>
        /// Both Java handles are created anew at each use through Unity's Android bridge, which
        /// only works in an Android player; each new object replaces the one held before.
        /// </summary>
        private AndroidJavaObject m_java_vivo;
        private AndroidJavaObject m_java;
        private Button m_button_ad;

        //在WndHome中的退出游戏
        public void ExtGame()
        {
            Debug.Log("LZ-------->退出");
            // Calls the Java side's Exit method, passing an ExtGameCallBack instance as its
            // argument.
            m_java_vivo=new AndroidJavaObject("com.example.vivo.UnityAndroid");
            ExtGameCallBack callBack = new ExtGameCallBack();
            m_java_vivo.Call("Exit", callBack);

        }

        public override string PrefabName { get { return "UI/WndHome"; } }

        protected override void OnOpen() {
            m_input_name = GetInput("Input_Name");
            m_text_coinCount = GetText("Text_coinCount");
            SkeletonGraphic role = GetSpine("Spine_Role");
            //待机时背景节点
            RectTransform bg1 = GetNode("Node_Bg1");
            //开始时背景节点
            RectTransform bg2 = GetNode("Node_Bg2");
            //角色阴影
            Image image = GetImage("Image_Shadow");
            // Reuses a WndHomeRolePlay already on the window object and adds one only when none
            // exists, so the object never carries two players driving the same role.
            m_role_play = mWndObject.GetComponent<WndHomeRolePlay>();
            if (m_role_play == null) {
                m_role_play = mWndObject.AddComponent<WndHomeRolePlay>();
            }
            // init applies the current skin and starts the looping idle animation before the first
            // show.
            m_role_play.init(bg1, bg2, role, image);
            // Starting in mode 1 makes the first OnShow play center_chushi, and makes the first
            // single-play click only reopen level select.
            m_mode = 1;
            m_centerAnim = Helper.Find(mWndObject.transform, "Center").GetComponent<Animator>();

            m_button_ad = GetButton("Button_ad");
            m_button_ad.transform.GetComponent<Image>().raycastTarget = false;
            //判断有无广告
           m_button_ad.gameObject.SetActive(false);


    //自动按钮不显示
            Button Btn_auto = GetButton("Button_Auto");
            Btn_auto.gameObject.SetActive(false);
        }

        /// <summary>
        /// Overwrites the name field with the stored name, dropping any text typed but not
        /// submitted, and shows the coins as formatted by coinRate.
        /// </summary>
        protected override void OnShow() {
            m_input_name.text = Singleton<PlayerDataManager>.Instance.att_player_name;
            m_text_coinCount.text = Singleton<PlayerDataManager>.Instance.coinRate(Singleton<PlayerDataManager>.Instance.att_player_coin);
            // show runs before the window animations, so the role is idle again even after a level
            // was started.
            m_role_play.show();
            // Playing WndHome_jingzhi replaces the WndHome_start state that startLevel leaves on
            // the window Animator.
            Anim.Play("WndHome_jingzhi");
            // Replays the center animation matching the mode saved in m_mode, so the menu reopens
            // in its last state.
            if (m_mode == 1) {
                m_centerAnim.Play("center_chushi");
            } else if (m_mode == 2) {
                m_centerAnim.Play("center_online");
            }
        }

        protected override void OnClicked(GameObject go) {
            // While Global.IsFight is true, every button is ignored, Exit included, and
            // base.OnClicked is skipped too. startLevel sets the flag, and nothing in this class
            // clears it.
            if (Global.IsFight) {
                return;
            }
            base.OnClicked(go);
            switch (go.name) {
                case "Button_Exit":
                    Debug.Log("退出");
                    ExtGame();
                    break;
                case "Button_Kefu":
                    // Like ExtGame, this builds a fresh Java object on every click and calls its
                    // ContactUs method with no arguments.
                    m_java =new AndroidJavaObject("com.u3d.dramenex.unityAndroid.Views.Unity1Android");
                    Debug.Log("客服");
                    m_java.Call("ContactUs");
                    break;
                case "Button_singleplay":
                    // Each branch plays the transition from the current mode before updating
                    // m_mode; when already in single mode it only reopens level select.
                    if (m_mode == 0) {
                        m_centerAnim.Play("center_chushi");
                        m_mode = 1;
                        Window<WndSelectLevel>.Instance.Show();
                    } else if (m_mode == 2) {
                        m_centerAnim.Play("center_online to single");
                        m_mode = 1;
                        Window<WndSelectLevel>.Instance.Show();
                    }else if (m_mode == 1) {
                        Window<WndSelectLevel>.Instance.Show();
                    }
                    break;
                case "Button_onlineplay":
                    // Mirrors the single-play logic: transition animation depends on the current
                    // mode, then m_mode becomes 2.
                    if (m_mode == 0) {
                        m_centerAnim.Play("center_online");
                        m_mode = 2;
                        Window<WndOnlineMode>.Instance.Show();
                    } else if (m_mode == 1) {
                        m_centerAnim.Play("center_single to online");
                        m_mode = 2;
                        Window<WndOnlineMode>.Instance.Show();
                    }else if (m_mode == 2) {
                        Window<WndOnlineMode>.Instance.Show();
                    }
                    break;
                case "Button_setting":
                    Window<WndSetting>.Instance.Show();
                    break;
                case "Button_skin":
                    Helper.StartOpenSkin();
                    break;
                case "Button_task":
                    Window<WndTask>.Instance.Show();
                    break;
                case "Button_grade":
                    //判断网络是否可用
                    if (Application.internetReachability == NetworkReachability.NotReachable) {
                        // Only the no-network case reacts; when a network is reachable, the click
                        // has no effect.
                        Window<WndMsg>.Instance.Show();
                        Window<WndMsg>.Instance.setMsg("no network", "网络不可用");
                    }
                    break;
                case "Button_ranking":
                    break;
                case "Button_name":
                    break;
                case "Button_ad":
                    
                    break;
                // Flips Global.IsAuto. When a level and its player exist, it copies the new value
                // to att_is_auto and clears att_have_stons in both directions, so each toggle
                // empties that list.
                case "Button_Auto":

                    //判断当前是否自动
                    if (!Global.IsAuto){
                        //若非自动则设置为开启
                        Global.IsAuto = true;
                        //判断该局内容是否存在
                        if (Singleton<LevelManager>.Instance != null && Singleton<LevelManager>.Instance.att_player != null) {
                            //设置该局玩家自动
                            Singleton<LevelManager>.Instance.att_player.att_is_auto = true;
                            //清理该局玩家的已购材料
                            Singleton<LevelManager>.Instance.att_player.att_have_stons.Clear();
                        }
                        Debug.Log("打开自动");
                }
                else{
                        //若自动则设置为关闭自动
                    Global.IsAuto = false;
                        //判断该局内容是否存在
                        if (Singleton<LevelManager>.Instance != null && Singleton<LevelManager>.Instance.att_player != null) {
                            //设置该局玩家自动
                            Singleton<LevelManager>.Instance.att_player.att_is_auto = false;
                            //清理该局玩家的已购材料
                            Singleton<LevelManager>.Instance.att_player.att_have_stons.Clear();
                        }
                        Debug.Log("关闭自动");
                }
                break;
            }

        }

        /// <summary>
        /// Only Input_Name is handled. After setName, the field is reloaded from att_player_name,
        /// so it shows whatever PlayerDataManager kept rather than the raw submitted text.
        /// </summary>
        protected override void OnInputSubmit(GameObject go, string value) {
            switch (go.name) {
                case "Input_Name":
                    //设置名称
                    Singleton<PlayerDataManager>.Instance.setName(value);
                    //重新显示输入框
                    m_input_name.text = Singleton<PlayerDataManager>.Instance.att_player_name;
                    break;
            }
        }

        //设置游戏币
        public void setCoin() {
            // Uses the same formatting as OnShow, so the coin text can be refreshed while the
            // window stays open.
            m_text_coinCount.text = Singleton<PlayerDataManager>.Instance.coinRate(Singleton<PlayerDataManager>.Instance.att_player_coin);
        }

        /// <summary>
        /// IsFight is raised first so no further clicks are handled. Then the level window hides,
        /// both Animators switch to their start states, and play hands levelId to the role player,
        /// whose timers later swap the backgrounds and call Helper.StartLocalMode.
        /// </summary>
        public void startLevel(string levelId) {
            Global.IsFight = true;
            Window<WndSelectLevel>.Instance.Hide();
            Anim.Play("WndHome_start");
            m_centerAnim.Play("center_start");
            m_role_play.play(levelId);
        }
        //设置皮肤
        public void setSkin() {
            // Applies whatever att_cur_skin currently holds to the role's Spine skin.
            m_role_play.setSkin(Singleton<PlayerDataManager>.Instance.att_cur_skin);
        }

        //单边按钮键
        public void onClickSingle() {
            // Uses the same mode transitions as the Button_singleplay case, but is reachable
            // without a click and without the IsFight check in OnClicked.
            if (m_mode == 0) {
                m_centerAnim.Play("center_chushi");
                m_mode = 1;
                Window<WndSelectLevel>.Instance.Show();
            }
            else if (m_mode == 2)
            {
                m_centerAnim.Play("center_online to single");
                m_mode = 1;
                Window<WndSelectLevel>.Instance.Show();
            }
            else if (m_mode == 1)
            {
                Window<WndSelectLevel>.Instance.Show();
            }
        }


    }
}
