/*
 * Runs the in-level heads-up display: coins, the start countdown, the height progress bars, the
 * top three ranking lines, the score and a combo counter drawn from digit sprites. OnOpen caches
 * the widgets, hides the ranking, HP and Auto elements, and adds a WndHudPlay component that it
 * hands the scrollbars and coin flight nodes; bar and coin motion is delegated to that component.
 * OnShow refreshes the coins, hides the countdown, re-inits WndHudPlay and parks the combo in its
 * hidden state. setCombo tracks visibility in m_combo_isShow and chains Animator states with
 * one-shot TimerManager timers.
 */
using JALMEDEX;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX {
    public sealed class WndHud : Window<WndHud> {
        //钱币
        private Image m_image_coin;
        //钱币数量
        private Text m_text_coinCount;
        //倒计时
        private Image m_image_Daojishi;
        private Text m_text_num;
        //进度条
        private Scrollbar m_scrollbar_progress1, m_scrollbar_progress2;
        //排名
        private Image m_image_ranking;
        private Text m_text_R1, m_text_R2, m_text_R3;
        //体力
        private Image m_image_Hp1, m_image_Hp2, m_image_Hp3;
        private Image m_image_Hp11, m_image_Hp22, m_image_Hp33;
        private WndHudPlay m_wndHudPlay;
        //比分
        private Text m_score;

        //combo
        private bool m_combo_isShow;
        private Image m_image_comboNum1, m_image_comboNum2, m_image_comboNum3;
        private Animator m_combo_anim;

        public Image att_image_coin { get { return m_image_coin; } }

        public override string PrefabName { get { return "UI/WndHud"; } }

        protected override void OnOpen() {
            //钱币
            m_image_coin = GetImage("Image_Coin");
            //钱币数量
            m_text_coinCount = GetText("Text_coinCount");
            //倒计时
            m_image_Daojishi = GetImage("Image_Daojishi");
            m_text_num = GetText("Text_Num");
            //进度条
            m_scrollbar_progress1 = GetScrollbar("Scrollbar_Progress1");
            m_scrollbar_progress2 = GetScrollbar("Scrollbar_Progress2");
            //排名
            m_image_ranking = GetImage("Image_Ranking");
            // The ranking panel starts hidden with its three lines empty; setRanking only writes
            // text and never shows the panel.
            m_image_ranking.gameObject.SetActive(false);
            m_text_R1 = GetText("Text_R1");
            m_text_R1.text = string.Empty;
            m_text_R2 = GetText("Text_R2");
            m_text_R2.text = string.Empty;
            m_text_R3 = GetText("Text_R3");
            m_text_R3.text = string.Empty;
            //体力
            m_image_Hp1 = GetImage("Image_Hp1");
            // Hp1 to Hp3 are hidden, while Hp11 to Hp33 are only fetched and keep their prefab
            // state; no method here changes any of them again.
            m_image_Hp1.gameObject.SetActive(false);
            m_image_Hp2 = GetImage("Image_Hp2");
            m_image_Hp2.gameObject.SetActive(false);
            m_image_Hp3 = GetImage("Image_Hp3");
            m_image_Hp3.gameObject.SetActive(false);
            m_image_Hp11 = GetImage("Image_Hp11");
            m_image_Hp22 = GetImage("Image_Hp22");
            m_image_Hp33 = GetImage("Image_Hp33");
            //动画
            m_wndHudPlay = mWndObject.AddComponent<WndHudPlay>();
            m_wndHudPlay.m_scrollbar_progress1 = m_scrollbar_progress1;
            m_wndHudPlay.m_scrollbar_progress2 = m_scrollbar_progress2;
            m_wndHudPlay.m_coin = GetImage("Image_CoinPlay#0");
            m_wndHudPlay.m_node_coinPlay = GetNode("Node_CoinPlay");
            m_wndHudPlay.m_node_coinTarget = GetNode("Node_CoinTarget");
            //比分
            m_score = GetText("Text_Score");

            //combo
            m_combo_isShow = false;
            m_image_comboNum1 = GetImage("Image_ComboNum1");
            m_image_comboNum2 = GetImage("Image_ComboNum2");
            m_image_comboNum3 = GetImage("Image_ComboNum3");
            m_combo_anim = GetNode("Node_Combo").GetComponent<Animator>();


            //自动按钮不显示
            Button Btn_auto = GetButton("Button_Auto");
            Btn_auto.gameObject.SetActive(false);
        }

        protected override void OnShow() {
            m_text_coinCount.text = Singleton<PlayerDataManager>.Instance.coinRate(Singleton<PlayerDataManager>.Instance.att_player_coin);
            m_image_Daojishi.gameObject.SetActive(false);
            m_wndHudPlay.init();

            // Clearing the flag and jumping straight to the hidden state means the first positive
            // setCombo after a show plays Combo_open again.
            m_combo_isShow = false;
            m_combo_anim.Play("Combo_jing zhi_out");
        }

        protected override void OnClicked(GameObject go) {
            base.OnClicked(go);
            switch (go.name) {
                // Leaves the level view by hiding the HUD and showing home; Global.IsFight is not
                // changed here.
                case "Button_Home":
                    Window<WndHud>.Instance.Hide();
                    Window<WndHome>.Instance.Show();
                    break;
                // Same toggle as on the home screen: IsAuto flips, a live player's att_is_auto
                // follows it, and its att_have_stons list is cleared either way.
                case "Button_Auto":

                    //判断当前是否自动
                    if (!Global.IsAuto)
                    {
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
                    else
                    {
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
        //设置钱币
        public void setCoin() {
            m_text_coinCount.text = Singleton<PlayerDataManager>.Instance.coinRate(Singleton<PlayerDataManager>.Instance.att_player_coin);
        }

        /// <summary>
        /// Shows the countdown panel with the float's ToString, so 3f gives "3". countDown then
        /// updates the number, and endCountDown hides the panel.
        /// </summary>
        public void startCountDown(float num) {
            m_image_Daojishi.gameObject.SetActive(true);
            m_text_num.text = num.ToString();
        }

        public void countDown(int num) {
            m_text_num.text = num.ToString();
        }

        public void endCountDown() {
            m_image_Daojishi.gameObject.SetActive(false);
        }

        public void setHeightProgress(float curH, float initH, float endH) {
            // Passes the bar's current size as the start and the climbed fraction as the target;
            // for example, initH 0, endH 200 and curH 50 give 0.25. Equal initH and endH divide by
            // zero in float, giving infinity or NaN. The 0.68 constant goes to playHeight
            // unchanged.
            m_wndHudPlay.playHeight(m_scrollbar_progress1.size, ((curH - initH) / (endH - initH)), 0.68f);
        }

        public void setRanking(int index, int height) {
            // Only ranks 1 to 3 have lines, and any other index changes nothing; for example, (2,
            // 140) writes "2nd  140".
            if (index == 1) {
                m_text_R1.text = "1st  " + height.ToString();
            } else if (index == 2) {
                m_text_R2.text = "2nd  " + height.ToString();
            } else if (index == 3) {
                m_text_R3.text = "3rd  " + height.ToString();
            }
        }

        public void playCoin(Vector3 pos) {
            m_wndHudPlay.playCoin(pos);
        }

        public void setScore(int score) {
            // Zero or negative scores blank the text instead of showing 0.
            if (score <= 0) {
                m_score.text = string.Empty;
            } else {
                m_score.text = score.ToString();
            }
        }

        public void setCombo(int num) {
            if (num <= 0) {
                // Closing happens only once per visible combo; after 0.333 seconds the timer parks
                // it in the hidden state unless a new combo has reopened it.
                if (m_combo_isShow) {
                    m_combo_isShow = false;
                    m_combo_anim.Play("Combo_close");
                    Singleton<TimerManager>.Instance.AddTimer(0.333f, false, 0, (param) => {
                        // A combo shown again meanwhile stays on screen.
                        if (!m_combo_isShow) {
                            m_combo_anim.Play("Combo_jing zhi_out");
                        }
                        
                    });
                }
            } else {
                if (num < 10) {
                    m_image_comboNum1.gameObject.SetActive(true);
                    m_image_comboNum2.gameObject.SetActive(false);
                    m_image_comboNum3.gameObject.SetActive(false);
                    // m_combo_spList is indexed by a single digit, so it needs entries 0 to 9; a
                    // combo of 1 to 9 uses only the first image.
                    m_image_comboNum1.sprite=SpriteManager.Instance.m_combo_spList[num];
                }else if (num >= 10 && num < 100) {
                    m_image_comboNum1.gameObject.SetActive(true);
                    m_image_comboNum2.gameObject.SetActive(true);
                    m_image_comboNum3.gameObject.SetActive(false);
                    int[] digits = new int[2];
                    // Splits into digits with the lowest first, e.g. 47 gives [7,4], so the first
                    // image gets digits[1] for the tens.
                    for(int i = 0; i < 2; i++) {
                        digits[i] = num % 10;
                        num /= 10;
                    }
                    m_image_comboNum1.sprite = SpriteManager.Instance.m_combo_spList[digits[1]];
                    m_image_comboNum2.sprite = SpriteManager.Instance.m_combo_spList[digits[0]];
                }else if (num >= 100 && num < 1000) {
                    m_image_comboNum1.gameObject.SetActive(true);
                    m_image_comboNum2.gameObject.SetActive(true);
                    m_image_comboNum3.gameObject.SetActive(true);
                    int[] digits = new int[3];
                    // For example, 305 splits to [5,0,3], so the three images show 3, 0 and 5 from
                    // left to right.
                    for (int i = 0; i < 3; i++) {
                        digits[i] = num % 10;
                        num /= 10;
                    }
                    m_image_comboNum1.sprite = SpriteManager.Instance.m_combo_spList[digits[2]];
                    m_image_comboNum2.sprite = SpriteManager.Instance.m_combo_spList[digits[1]];
                    m_image_comboNum3.sprite = SpriteManager.Instance.m_combo_spList[digits[0]];
                } else {
                    // Counts of 1000 or more show 9 on all three images, which reads as 999.
                    num = 999;
                    m_image_comboNum1.sprite = SpriteManager.Instance.m_combo_spList[9];
                    m_image_comboNum2.sprite = SpriteManager.Instance.m_combo_spList[9];
                    m_image_comboNum3.sprite = SpriteManager.Instance.m_combo_spList[9];
                }

                // A first positive count plays Combo_open and settles into Combo_jing zhi after
                // 0.75 seconds. While the combo is already shown, each new count plays Combo_zeng
                // jia and settles after 0.3 seconds.
                if (!m_combo_isShow) {
                    m_combo_isShow = true;
                    m_combo_anim.Play("Combo_open");
                    Singleton<TimerManager>.Instance.AddTimer(0.75f, false, 0, (param) => {
                        m_combo_anim.Play("Combo_jing zhi");

                    });
                } else {
                    m_combo_anim.Play("Combo_zeng jia");
                    Singleton<TimerManager>.Instance.AddTimer(0.300f, false, 0, (param) => {
                        m_combo_anim.Play("Combo_jing zhi");

                    });
                }
            }
        }
    }
}
