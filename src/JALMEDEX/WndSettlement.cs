/*
 * Round result window. settlement chooses the fall-dead or single-victory panel and sets its coin
 * label to "+0". WndSettlementPlay then counts that label up, during which clicks are ignored.
 * settlement also shows the score in the chosen language, advances the saved level on a victory,
 * stores the totals in Global and reports task progress before calling Show. The buttons go home,
 * replay the level, continue to the next level, or return home in local mode.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    public sealed class WndSettlement : Window<WndSettlement>
    {
        public override string PrefabName { get { return "UI/WndSettlement"; } }

        private RectTransform m_node_fallDead;
        private Text m_text_fallDeadCoin;

        private RectTransform m_node_singleVictory;
        private Text m_text_singleVictoryCoin;

        /// <summary>
        /// True while the coin count runs. WndSettlementPlay sets and clears it through
        /// att_is_coin.
        /// </summary>
        private bool m_is_coin = false;
        public bool att_is_coin
        {
            set
            {
                m_is_coin = value;
            }
            get
            {
                return m_is_coin;
            }
        }

        private int m_coin;

        private WndSettlementPlay m_wndSettlementPlay;

        private Text m_text_fallDeadScore;
        private Text m_text_singleVictoryScore;

        protected override void OnOpen()
        {
            m_node_fallDead = GetNode("Node_FallDead");
            m_text_fallDeadCoin = GetText("Text_FallDeadCoin");

            m_node_singleVictory = GetNode("Node_SingleVictory");
            m_text_singleVictoryCoin = GetText("Text_SingleVictoryCoin");

            m_node_fallDead.gameObject.SetActive(false);
            m_node_singleVictory.gameObject.SetActive(false);

            // Helper component whose Update drives the coin count on this window.
            m_wndSettlementPlay = mWndObject.AddComponent<WndSettlementPlay>();

            m_text_fallDeadScore = GetText("Text_FallDeadScore");
            m_text_singleVictoryScore = GetText("Text_SingleVictoryScore");
        }

        protected override void OnShow()
        {
        }

        protected override void OnClicked(GameObject go)
        {
            // Returns before base.OnClicked, so no button responds until the count ends.
            if(m_is_coin)
            {
                return;
            }

            base.OnClicked(go);

            switch (go.name)
            {
                case "Button_Home":
                    {
                        Global.IsFight = false;
                        Helper.ReturnWndHome();
                        break;
                    }
                case "Button_FallDeadContinue":
                    {
                        Helper.ContinueLoaclMode(Singleton<LevelManager>.Instance.att_level.att_pro.att_id);
                        break;
                    }
                case "Button_SingleVictoryContinue":
                    {
                        // Picks the att_cur_level-th entry, counting from 1. After a victory on
                        // level k that is below the count, the current level becomes k + 1, so
                        // this picks the next entry. After a victory on the last level, it picks
                        // that level again. If no entry matches, nextLevelPro stays null.
                        int curLevelIndex = Singleton<PlayerDataManager>.Instance.att_cur_level;
                        int index = 1;
                        LevelPro nextLevelPro = null;
                        foreach(var item in Singleton<PropertyManager>.Instance.att_levelPros)
                        {
                            if(index == curLevelIndex)
                            {
                                nextLevelPro = item.Value;
                                break;
                            }
                            index++;
                        }

                        Helper.ContinueLoaclMode(nextLevelPro.att_id);
                        break;
                    }
                case "Button_FallDeadNothanks":
                case "Button_SingleVictoryNothanks":
                    Global.IsFight = false;
                    Helper.ReturnWndHomeAndLoaclMode();
                    break;
                default:
                    break;
            }
        }

        public void settlement(ESettlementType type, int coin, int levelIndex, int score)
        {
            m_coin = coin;
            // Cleared first. Only a count above zero sets it again, so with zero coins the label
            // stays "+0" and the buttons work at once.
            m_is_coin = false;

            // Both score labels are hidden; the chosen branch shows only its own.
            m_text_fallDeadScore.gameObject.SetActive(false);
            m_text_singleVictoryScore.gameObject.SetActive(false);

            switch (type)
            {
                case ESettlementType.e_FallDead:
                    m_node_singleVictory.gameObject.SetActive(false);
                    m_node_fallDead.gameObject.SetActive(true);
                    
                    m_text_fallDeadCoin.text = "+" + 0;
                    if (m_coin > 0)
                    {
                        m_wndSettlementPlay.playCoin(m_text_fallDeadCoin, m_coin);
                    }

                    m_text_fallDeadScore.gameObject.SetActive(true);
                    if (Singleton<PlayerDataManager>.Instance.att_SettingLanguage == 1)
                    {
                        m_text_fallDeadScore.text = "SCORE: " + score;
                    }
                    else
                    {
                        m_text_fallDeadScore.text = "得分: " + score;
                    }

                    break;
                case ESettlementType.e_SingleVictory:
                    m_node_fallDead.gameObject.SetActive(false);
                    m_node_singleVictory.gameObject.SetActive(true);
                    
                    m_text_singleVictoryCoin.text = "+" + 0;
                    if (m_coin > 0)
                    {
                        m_wndSettlementPlay.playCoin(m_text_singleVictoryCoin, m_coin);
                    }

                    // A levelIndex equal to the level count keeps the current level there. A
                    // smaller one advances it by one and calls unLockSkinLevel. A larger one
                    // changes nothing.
                    if (levelIndex == Singleton<PropertyManager>.Instance.att_levelPros.Count)
                    {
                        Singleton<PlayerDataManager>.Instance.setCurLevel(levelIndex);
                    }
                    else if (levelIndex < Singleton<PropertyManager>.Instance.att_levelPros.Count)
                    {
                        Singleton<PlayerDataManager>.Instance.setCurLevel(levelIndex + 1);
                        Singleton<PlayerDataManager>.Instance.unLockSkinLevel();
                    }

                    m_text_singleVictoryScore.gameObject.SetActive(true);
                    if (Singleton<PlayerDataManager>.Instance.att_SettingLanguage == 1)
                    {
                        m_text_singleVictoryScore.text = "SCORE: " + score;
                    }
                    else
                    {
                        m_text_singleVictoryScore.text = "得分: " + score;
                    }

                    break;
                default:
                    break;
            }

            Global.coinNum = coin;
            Global.scoreNum = score;

            // coinNum and scoreNum are set just above; the height, combo and perfect totals passed
            // here are not set in this method.
            Singleton<PlayerDataManager>.Instance.completeTaskSingleMode((int)Global.heightNum, Global.coinNum, Global.scoreNum, Global.comboNum, Global.perfectNum);

            // Shown last, after the panel, labels and saved data are in place.
            Show();
        }
    }
}
