/*
 * Runs a skin-selection window. It builds one Item_SkinBtn per skin property and draws each
 * button's lock and highlight state from the player's saved skin list. The Select button's look
 * and action depend on whether the highlighted skin is in use, unlocked, or locked behind coins,
 * ad views or a level. The highlighted button is held in m_cur_item: OnShow sets it, select()
 * moves it, and setSelBtn reads it to draw the locked layouts. A WndSkinRolePlay component on the
 * window object previews the highlighted skin on a Spine character and cycles its idle animations.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    /// <summary>
    /// 皮肤窗口
    /// </summary>
    public sealed class WndSkin : Window<WndSkin>
    {
        /// <summary>
        /// Shows the player's coin total as formatted by coinRate; refreshed in OnShow and by
        /// setCoin.
        /// </summary>
        private Text m_text_coinCount;
        private Image m_selImageBtn;
        private Image m_selImageImg;
        private Text m_text_needMove;
        /// <summary>
        /// Highlighted skin button, set in OnShow to the button whose skin id equals att_cur_skin
        /// and replaced in select. OnClicked, select and setSelBtn mode 2 dereference it, so OnShow
        /// must have found a match first.
        /// </summary>
        private Item_SkinBtn m_cur_item;
        /// <summary>
        /// Built in OnOpen in the enumeration order of att_skinPros. OnShow pairs entry i with
        /// att_skin_list[i], so both collections must list skins in the same order, and
        /// att_skin_list must have at least as many entries.
        /// </summary>
        List<Item_SkinBtn> listSkinBtn = new List<Item_SkinBtn>();
        WndSkinRolePlay m_role_play;
        private Image m_image_coin;//金币ICON
        private Text m_text_coin;//金币数值
        private Image m_image_level;//等级
        private Text m_text_lockLevel;//等级解锁文字
        private Image m_image_ads;//广告
        private Text m_text_ads;//广告值
        /// <summary>
        /// Lock overlay; shown only in setSelBtn mode 2.
        /// </summary>
        private Image m_image_suo;
        /// <summary>
        /// Hidden on each show and shown again when the open animation completes; see
        /// OnAniCompleted.
        /// </summary>
        private Image m_image_shadow;

        /// <summary>
        /// 预置资源名
        /// </summary>
        public override string PrefabName
        {
            get { return "UI/WndSkin"; }
        }
        
        /// <summary>
        /// 窗口被打开时触发
        /// </summary>
        protected override void OnOpen()
        {           
            m_text_coinCount = GetText("Text_coinCount");
            GameObject scGo = GameObject.Find("ItemSkinContent");
            // Running counter used for both the button name and its index, so the first skin gets
            // ItemSkinBtn0 with index 0, the next ItemSkinBtn1 with index 1, and so on.
            int count = 0;
            foreach (var item in Singleton<PropertyManager>.Instance.att_skinPros)
            {
                Item_SkinBtn itemBtn = new Item_SkinBtn(this, scGo, "ItemSkinBtn" + count, count, item.Value);
                count++;
                listSkinBtn.Add(itemBtn);
            }
            Button selBtn = GetButton("Button_Select");
            m_selImageBtn = selBtn.gameObject.GetComponent<Image>();
            m_selImageImg = selBtn.transform.GetChild(0).gameObject.GetComponent<Image>();
            m_text_needMove = GetText("Text_NeedMove");
            SkeletonGraphic spine_role = GetSpine("Spine_Role");
            // Reuses a WndSkinRolePlay already on the window object and adds one only when none is
            // found, so reopening does not stack another component.
            m_role_play = mWndObject.GetComponent<WndSkinRolePlay>();
            if (m_role_play == null)
            {
                m_role_play = mWndObject.AddComponent<WndSkinRolePlay>();
            }
            // init must run before play, setSkin or setColor, because it stores the Spine graphic
            // those methods drive.
            m_role_play.init(spine_role);
            m_image_coin = GetImage("Image_Coin");
            m_image_level = GetImage("Image_Level");
            m_image_ads = GetImage("Image_Ads");
            m_text_coin = GetText("Text_Coin");
            m_text_lockLevel = GetText("Text_LockLevel");
            m_text_ads = GetText("Text_Ads");
            m_image_suo = GetImage("Image_suo");
            m_image_shadow = GetImage("Image_Shadow");
        }

        /// <summary>
        /// 窗口被显示时触发
        /// </summary>
        protected override void OnShow()
        {
            m_text_coinCount.text = Singleton<PlayerDataManager>.Instance.coinRate(Singleton<PlayerDataManager>.Instance.att_player_coin);
            // Pairs each button with the saved record at the same index. Records with m_unlock ==
            // 1 are drawn unlocked, and every other record is drawn locked.
            for (int i = 0; i < listSkinBtn.Count; i++)
            {
                SkinProData p = Singleton<PlayerDataManager>.Instance.att_skin_list[i];
                SkinPro skin = Singleton<PropertyManager>.Instance.getSkinPro(p.m_id);
                if (p.m_unlock == 1)
                {
                    listSkinBtn[i].setLock(false);
                }
                else
                {
                    if (skin.att_type == 1 && Singleton<PlayerDataManager>.Instance.att_player_coin >= skin.att_num)
                    {
                        listSkinBtn[i].setLock(true);
                    }
                    else
                    {
                        listSkinBtn[i].setLock(true);
                    }
                }

                // The button whose skin id equals the equipped skin becomes m_cur_item and is
                // highlighted, while all others are cleared. With unique ids this leaves a single
                // highlight.
                if (Singleton<PlayerDataManager>.Instance.att_cur_skin == listSkinBtn[i].att_pro.att_id)
                {
                    m_cur_item = listSkinBtn[i];
                    m_cur_item.setSel(true);
                }
                else
                {
                    listSkinBtn[i].setSel(false);
                }
            }
            // The highlighted skin is the equipped one at this point, so the Select button is
            // drawn in its in-use mode 0.
            setSelBtn(0);
            m_role_play.play();
            // Kept hidden until the WndSkin_open animation completes; OnAniCompleted turns it back
            // on.
            m_image_shadow.gameObject.SetActive(false);
            // The preview shows the equipped skin, matching the highlight chosen above.
            m_role_play.setSkin(Singleton<PlayerDataManager>.Instance.att_cur_skin);
        }

        /// <summary>
        /// 按钮被点击时触发
        /// </summary>
        protected override void OnClicked(GameObject go)
        {
            base.OnClicked(go);
            switch (go.name)
            {
                case "Button_Return":
                    Helper.CloseOpenSkin();
                    break;
                case "Button_Select":
                    {
                        // Looks up, by linear search, the saved record whose m_id matches the
                        // highlighted skin's att_id. Its unlock flag decides whether Select
                        // equips, buys or redirects.
                        SkinProData data = null;
                        var list = Singleton<PlayerDataManager>.Instance.att_skin_list;
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (m_cur_item.att_pro.att_id == list[i].m_id)
                            {
                                data = list[i];
                                break;
                            }
                        }
                        // Already unlocked: equip the skin and switch the button to the in-use
                        // look.
                        if (data.m_unlock == 1)
                        {
                            Singleton<PlayerDataManager>.Instance.useSkin(data);
                            setSelBtn(0);
                        }
                        else
                        {
                            // Locked skins are handled by att_type, the same codes setSelBtn mode
                            // 2 draws: 1 is a coin price, 2 an ad count, 3 a level requirement.
                            switch (m_cur_item.att_pro.att_type)
                            {
                                case 1:
                                    // With enough coins the skin is bought, equipped and unlocked
                                    // on its button. For example, 500 coins against an att_num of
                                    // 300 takes this branch, while 200 coins falls to the redirect
                                    // below.
                                    if (Singleton<PlayerDataManager>.Instance.att_player_coin >= m_cur_item.att_pro.att_num)
                                    {
                                        Singleton<PlayerDataManager>.Instance.unLockSkinCoin(data);
                                        Singleton<PlayerDataManager>.Instance.useSkin(data);
                                        setSelBtn(0);
                                        m_cur_item.setLock(false);
                                    }
                                    else
                                    {
                                        //跳转到第一张地图
                                        Anim.Play("WndSkin_close");
                                        // Too few coins: after the close animation starts, the
                                        // skin window is closed, and a 0.89 second timer then
                                        // starts single-player mode from the home window.
                                        Helper.CloseOpenSkin();
                                        Singleton<TimerManager>.Instance.AddTimer(0.89f, false, 0, param =>
                                        {
                                            Window<WndHome>.Instance.onClickSingle();
                                        });
                                    }
                                    break;
                                case 2:
                                    // Each press counts one ad view and then calls unLockSkinAds.
                                    // data.m_unlock is read again after that call to decide
                                    // between equipping and updating the counter.
                                    Singleton<PlayerDataManager>.Instance.addAds(1);
                                    Singleton<PlayerDataManager>.Instance.unLockSkinAds();
                                    if (data.m_unlock == 1)
                                    {
                                        Singleton<PlayerDataManager>.Instance.useSkin(data);
                                        setSelBtn(0);
                                        m_cur_item.setLock(false);
                                    }
                                    else
                                    {
                                        // Still locked: the counter shows ads watched against ads
                                        // needed; for example, att_cur_ads 2 and att_num 3 give
                                        // (2/3).
                                        m_text_ads.text = "(" + Singleton<PlayerDataManager>.Instance.att_cur_ads + "/" + m_cur_item.att_pro.att_num + ")";
                                    }
                                    break;
                                // Level-locked skins send the player to single-player mode in the
                                // same way as the short-of-coins case.
                                case 3:
                                    //跳转到第一张地图
                                    Anim.Play("WndSkin_close");
                                    Helper.CloseOpenSkin();
                                    Singleton<TimerManager>.Instance.AddTimer(0.89f, false, 0, param =>
                                    {
                                        Window<WndHome>.Instance.onClickSingle();
                                    });
                                    break;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Only WndSkin_open has an effect here: it reveals the shadow hidden in OnShow.
        /// WndSkin_close is matched and ignored.
        /// </summary>
        protected override void OnAniCompleted(string name)
        {
            switch (name)
            {
                case "WndSkin_close":
                    break;
                case "WndSkin_open":
                    m_image_shadow.gameObject.SetActive(true);
                    break;
            }
        }


        /// <summary>
        /// 设置金币
        /// </summary>
        public void setCoin()
        {
            m_text_coinCount.text = Singleton<PlayerDataManager>.Instance.coinRate(Singleton<PlayerDataManager>.Instance.att_player_coin);
        }

        /// <summary>
        /// 设置选中按钮图片
        /// </summary>
        /// <param name="n"></param>
        public void setSelBtn(int n)
        {
            // Modes: 0 means the highlighted skin is equipped, 1 means it is unlocked but not
            // equipped, and 2 means it is locked. Mode 2 reads m_cur_item to pick the coin, ad or
            // level layout. Any other value changes nothing.
            switch (n)
            {
                case 0:
                    {
                        m_selImageBtn.sprite = SpriteManager.Instance.m_skin_use2;
                        m_selImageImg.sprite = SpriteManager.Instance.m_skin_use2;
                        // Mode 0 turns off hit-testing on the button's own Image; modes 1 and 2
                        // turn it back on.
                        m_selImageBtn.raycastTarget = false;
                        // att_SettingLanguage 1 selects the English caption; any other value
                        // selects the Chinese one.
                        m_text_needMove.text = Singleton<PlayerDataManager>.Instance.att_SettingLanguage == 1?"IN USE":"使用中";
                        m_image_coin.gameObject.SetActive(false);
                        m_image_level.gameObject.SetActive(false);
                        m_image_ads.gameObject.SetActive(false);
                        // The unlocked modes draw the preview in white; locked mode 2 greys it and
                        // shows the lock overlay.
                        m_role_play.setColor(Color.white);
                        m_image_suo.gameObject.SetActive(false);
                    }
                    break;
                case 1:
                    {
                        m_selImageBtn.sprite = SpriteManager.Instance.m_skin_sel2;
                        m_selImageImg.sprite = SpriteManager.Instance.m_skin_sel1;
                        m_selImageBtn.raycastTarget = true;
                        m_text_needMove.text = Singleton<PlayerDataManager>.Instance.att_SettingLanguage == 1?"SELECT":"选择";
                        m_image_coin.gameObject.SetActive(false);
                        m_image_level.gameObject.SetActive(false);
                        m_image_ads.gameObject.SetActive(false);
                        m_role_play.setColor(Color.white);
                        m_image_suo.gameObject.SetActive(false);
                    }
                    break;
                case 2:
                    {
                        // The caption is blanked in locked mode; the price, ad counter or level
                        // text takes its place.
                        m_text_needMove.text = string.Empty;
                        switch (m_cur_item.att_pro.att_type)
                        {
                            case 1:
                                m_image_coin.gameObject.SetActive(true);
                                m_text_coin.text = m_cur_item.att_pro.att_num.ToString();
                                // Affordability changes only the colours and sprites. Both
                                // branches keep the button clickable, and OnClicked decides
                                // between buying and redirecting.
                                if (Singleton<PlayerDataManager>.Instance.att_player_coin >= m_cur_item.att_pro.att_num)
                                {
                                    m_image_coin.sprite = SpriteManager.Instance.m_coin1;
                                    m_text_coin.color = Color.white;
                                    m_selImageBtn.sprite = SpriteManager.Instance.m_skin_buy2;
                                    m_selImageImg.sprite = SpriteManager.Instance.m_skin_buy1;
                                    m_selImageBtn.raycastTarget = true;
                                    m_role_play.setColor(Color.gray);
                                    m_image_suo.gameObject.SetActive(true);
                                }
                                else
                                {
                                    m_image_coin.sprite = SpriteManager.Instance.m_coin2;
                                    m_text_coin.color = new Color(0.5f, 0.45f, 0.46f);
                                    // m_skin_btnList1 and m_skin_btnList2 are indexed by att_type
                                    // minus one: 0 for coins, 1 for ads, 2 for level.
                                    m_selImageBtn.sprite = SpriteManager.Instance.m_skin_btnList2[0];
                                    m_selImageImg.sprite = SpriteManager.Instance.m_skin_btnList1[0];
                                    m_selImageBtn.raycastTarget = true;
                                    m_role_play.setColor(Color.gray);
                                    m_image_suo.gameObject.SetActive(true);
                                }
                                m_image_level.gameObject.SetActive(false);
                                m_image_ads.gameObject.SetActive(false);
                                break;
                            case 2:
                                m_image_ads.gameObject.SetActive(true);
                                // Same (watched/needed) counter that OnClicked updates after each
                                // ad press.
                                m_text_ads.text = "(" + Singleton<PlayerDataManager>.Instance.att_cur_ads + "/" + m_cur_item.att_pro.att_num + ")";
                                m_selImageBtn.sprite = SpriteManager.Instance.m_skin_btnList2[1];
                                m_selImageImg.sprite = SpriteManager.Instance.m_skin_btnList1[1];
                                m_selImageBtn.raycastTarget = true;
                                m_role_play.setColor(Color.gray);
                                m_image_suo.gameObject.SetActive(true);
                                m_image_coin.gameObject.SetActive(false);
                                m_image_level.gameObject.SetActive(false);
                                break;
                            case 3:
                                m_image_level.gameObject.SetActive(true);
                                if (Singleton<PlayerDataManager>.Instance.att_SettingLanguage == 1)
                                {
                                    // Level caption built from att_num; for example, att_num 5
                                    // gives "single player 5 map".
                                    m_text_lockLevel.text = "single player " + m_cur_item.att_pro.att_num.ToString() + " map";
                                }
                                else
                                {
                                    m_text_lockLevel.text = "单人模式 " + m_cur_item.att_pro.att_num.ToString() + " 关卡";
                                }
                                m_selImageBtn.sprite = SpriteManager.Instance.m_skin_btnList2[2];
                                m_selImageImg.sprite = SpriteManager.Instance.m_skin_btnList1[2];
                                m_selImageBtn.raycastTarget = true;
                                m_role_play.setColor(Color.gray);
                                m_image_suo.gameObject.SetActive(true);
                                m_image_coin.gameObject.SetActive(false);
                                m_image_ads.gameObject.SetActive(false);
                                break;
                        }
                    }
                    break;
            }
        }

        public void select(Item_SkinBtn item)
        {            
            // Re-selecting the highlighted button does nothing, so neither the preview nor the
            // button state is redrawn.
            if (item == m_cur_item)
            {
                return;
            }
            // Moves the highlight. This requires m_cur_item to be non-null, which OnShow ensures
            // when it finds the equipped skin.
            m_cur_item.setSel(false);
            m_cur_item = item;
            m_cur_item.setSel(true);
            // Chooses the mode: the equipped skin gives 0; otherwise the saved record decides
            // between 1 (unlocked) and 2 (locked).
            if (m_cur_item.att_pro.att_id == Singleton<PlayerDataManager>.Instance.att_cur_skin)
            {
                setSelBtn(0);
            }
            else
            {
                SkinProData data = null;
                var list = Singleton<PlayerDataManager>.Instance.att_skin_list;
                for (int i = 0; i < list.Count; i++)
                {
                    if (m_cur_item.att_pro.att_id == list[i].m_id)
                    {
                        data = list[i];
                        break;
                    }
                }
                if(data.m_unlock == 1)
                {
                    setSelBtn(1);
                }
                else
                {
                    setSelBtn(2);
                }
            }
            // The preview switches to the highlighted skin even when it is locked; setSelBtn has
            // already greyed it in that case.
            m_role_play.setSkin(m_cur_item.att_pro.att_id);
        }
    }

    /// <summary>
    /// Plays the preview character's idle cycle: a looping ready animation, then one random
    /// one-shot action, then back to ready. m_time sets the length of each phase.
    /// </summary>
    public class WndSkinRolePlay : MonoBehaviour
    {
        SkeletonGraphic m_role;
        /// <summary>
        /// Seconds left in the current phase. Nothing runs while it is zero, so the cycle starts
        /// only after init or play sets it.
        /// </summary>
        float m_time = 0;//时间间隔
        /// <summary>
        /// True while the looping ready animation plays, meaning the next timeout picks a random
        /// action.
        /// </summary>
        bool m_is_ready = false;//是否准备动作

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // Countdown trace: init sets 3 s of ready. When that expires, a roll of 3 plays
            // e_ready_show1 for 2 s and clears m_is_ready. When that expires, the ready loop
            // returns for another 3 s.
            if (m_time > 0)
            {
                m_time -= Time.deltaTime;
                if (m_time <= 0)
                {
                    //明确动作
                    if (m_is_ready)
                    {
                        // The integer Random.Range excludes its upper bound, so the four actions
                        // are equally likely. L and R last 1 s; the two shows last 2 s.
                        int index = Random.Range(1, 5);//1-4
                        switch (index)
                        {
                            case 1:
                                Helper.playSpineAnimationNoExcess(m_role, "e_ready_L", false);
                                m_time = 1f;
                                m_is_ready = false;
                                break;
                            case 2:
                                Helper.playSpineAnimationNoExcess(m_role, "e_ready_R", false);
                                m_time = 1f;
                                m_is_ready = false;
                                break;
                            case 3:
                                Helper.playSpineAnimationNoExcess(m_role, "e_ready_show1", false);
                                m_time = 2f;
                                m_is_ready = false;
                                break;
                            case 4:
                                Helper.playSpineAnimationNoExcess(m_role, "e_ready_show2", false);
                                m_time = 2f;
                                m_is_ready = false;
                                break;
                        }
                    }
                    else
                    {
                        Helper.playSpineAnimationNoExcess(m_role, "e_ready", true);
                        m_time = 3f;
                        m_is_ready = true;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the Spine graphic, applies the equipped skin and starts the ready phase. This
        /// must run before the other methods, all of which use m_role.
        /// </summary>
        public void init(SkeletonGraphic role)
        {
            m_role = role;
            Helper.changeSpineSkin(m_role, Singleton<PlayerDataManager>.Instance.att_cur_skin);
            Helper.playSpineAnimationNoExcess(m_role, "e_ready", true);
            m_time = 3f;
            m_is_ready = true;
        }

        /// <summary>
        /// Restarts the cycle from the ready phase, cutting off any action in progress.
        /// </summary>
        public void play()
        {
            Helper.playSpineAnimationNoExcess(m_role, "e_ready", true);
            m_time = 3f;
            m_is_ready = true;
        }

        public void setSkin(string str)
        {
            Helper.changeSpineSkin(m_role, str);
        }

        /// <summary>
        /// Tints the character through the graphic's material. WndSkin uses white for unlocked
        /// skins and gray for locked ones.
        /// </summary>
        public void setColor(Color c)
        {
            m_role.material.color = c;
        }
    }
}
