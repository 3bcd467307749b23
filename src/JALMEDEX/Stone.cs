/*
 * Drives a stone that a Player ball can attach to; it scores the ball and reacts by stone kind.
 * Start chooses the base score from the Spine skin name, adds a background suffix to the skin, and
 * sets the active and holdable flags. To set those flags it asks PlayerDataManager whether this
 * stone, keyed by its parent map's name and its index in that map's stone list, was already used.
 * setOwner runs when a ball lands: it pays the score once, then applies the rule for the stone's
 * type. For limited-time stones, Update counts down after a landing; when time runs out it kills
 * the held ball and records the stone as used.
 */
using UnityEngine;
using System;
using DG.Tweening;

namespace JALMEDEX
{
    public class Stone : MonoBehaviour
    {
        #region extern
        public bool m_use_spRenderer;
        public Spine.Unity.SkeletonAnimation m_animation;

        public SpriteRenderer m_spRenderer;
        #endregion

        /// <summary>
        /// 石头类型
        /// </summary>
        public EStoneType m_type;
        /// <summary>
        /// 重力感应半径
        /// </summary>
        public float m_g_radius;
        /// <summary>
        /// 吸附半径
        /// </summary>
        public float m_p_radius;

        private LineRenderer m_lr;
        /// <summary>
        /// 吸附的球
        /// </summary>
        Player m_owner;
        /// <summary>
        /// Only setOwner fills this, and only for immediately, limited-time and coin stones;
        /// clearOwner resets it to null.
        /// </summary>
        public Player att_owner
        {
            get
            {
                return m_owner;
            }
            set
            {
                m_owner = value;
            }
        }
        /// <summary>
        /// 有效时间
        /// </summary>
        float m_time;
        /// <summary>
        /// 是否操作
        /// </summary>
        bool m_is_action;
        /// <summary>
        /// 是否抓取
        /// </summary>
        bool m_is_hold;
        /// <summary>
        /// False only for a used limited-time or immediately stone, or once one has expired or been
        /// consumed. Coin, common and weapon stones always stay holdable.
        /// </summary>
        public bool att_is_hold { get { return m_is_hold; } }
        /// <summary>
        /// 基础分数
        /// </summary>
        int m_score;
        /// <summary>
        /// Start sets this from the skin. setOwner zeroes it after paying out, so each stone scores
        /// at most once.
        /// </summary>
        public int att_score
        {
            get
            {
                return m_score;
            }
            set
            {
                m_score = value;
            }
        }
        /// <summary>
        /// 裂纹
        /// </summary>
        bool m_is_crack;
        public bool att_is_crack
        {
            get
            {
                return m_is_crack;
            }
            set
            {
                m_is_crack = value;
            }
        }
        // Use this for initialization
        void Start()
        {
            #region 基础属性
            string skin = m_animation.initialSkinName;
            // Skins outside these five keep the default 0. For example "stone 3" and "stone 2"
            // give 2, while "stone 4" gives 0.
            switch (skin)
            {
                case "stone 3":
                    {
                        m_score = 2;
                    }
                    break;
                case "stone 1":
                    {
                        m_score = 1;
                    }
                    break;
                case "stone 2":
                    {
                        m_score = 2;
                    }
                    break;
                case "stone 4":
                    {
                        m_score = 0;
                    }
                    break;
                case "stone 5":
                    {
                        m_score = 1;
                    }
                    break;
            }
            // The suffix is added only when a level is loaded and its bgTopId is 1 to 4; otherwise
            // the plain skin name is used. The score was already chosen from the name without the
            // suffix.
            if (LevelManager.Instance != null
                && LevelManager.Instance.att_level != null)
            {
                switch (LevelManager.Instance.att_level.att_pro.att_bgTopId)
                {
                    case 1:
                        skin += "_qinshan";
                        break;
                    case 2:
                        skin += "_huoshan";
                        break;
                    case 3:
                        skin += "_fenghua";
                        break;
                    case 4:
                        skin += "_caochang";
                        break;
                }
            }
            Helper.changeSpineSkin(m_animation, skin);
            #endregion
            #region 行为状态
            // m_is_action marks a stone whose effect has not fired yet. m_is_hold marks one a ball
            // can attach to without dying. Kinds not listed here keep both false.
            switch (m_type)
            {
                #region 
                case EStoneType.e_common:
                case EStoneType.e_weapon:
                    {
                        m_is_action = true;
                        m_is_hold = true;
                    }
                    break;
                #endregion
                #region 有效时间石头、及时石头
                case EStoneType.e_limited_time:
                case EStoneType.e_immediately:
                    {
                        
                        // The archive key is the parent's name plus this stone's index in the
                        // parent Map's m_stone list. Renaming the parent or reordering that list
                        // changes which saved entry the stone reads.
                        string mapname=this.transform.parent.gameObject.name;
                        int idx= transform.parent.GetComponent<Map>().m_stone.IndexOf(this);
                        var isUsed=PlayerDataManager.Instance.inStoneArchives(mapname, idx);

                        if (isUsed)
                        {
                            Helper.playSpineAnimation(m_animation, "stone 4 jingzhi no coin", true);
                            m_is_action = false;
                            m_is_hold = false;
                        }
                        else
                        {
                            m_is_action = true;
                            m_is_hold = true;
                        }
                    }
                    break;
                #endregion
                #region 金币石头
                case EStoneType.e_coin:
                    {
                        string mapname = this.transform.parent.gameObject.name;
                        int idx = transform.parent.GetComponent<Map>().m_stone.IndexOf(this);
                        bool isUsed = PlayerDataManager.Instance.inStoneArchives(mapname, idx);

                        // A used coin stone stays holdable, unlike used timed stones; only its
                        // coin reward is spent.
                        if (isUsed)
                        {
                            Helper.playSpineAnimation(m_animation, "stone 3 jingzhi no coin", true);
                            m_is_action = false;
                        }
                        else
                        {
                            Helper.playSpineAnimation(m_animation, "stone 3 glows", true);
                            m_is_action = true;
                        }
                        m_is_hold = true;
                    }
                    break;
                #endregion
                default:
                    break;
            }
            #endregion

            #region 线段
            // Setting positionCount to 0 makes any LineRenderer on the stone start with no points.
            m_lr = this.gameObject.GetComponent<LineRenderer>();
            if (m_lr != null)
            {
                m_lr.positionCount = 0;
            }
            #endregion
        }

        // Update is called once per frame
        void Update()
        {
            // The countdown runs only after setOwner has set m_time on a limited-time stone. A
            // stone no ball has landed on stays at 0.
            if (m_time > 0 && m_type == EStoneType.e_limited_time)
            {
                m_time -= Time.deltaTime;
                if (m_time <= 0)
                {

                    m_time = 0;

                    // If clearOwner ran before the time ran out, the timer just stops at 0 and
                    // nothing else happens.
                    if (m_owner != null)
                    {
                        // 消失动画
                        Helper.playSpineAnimation(m_animation, "stone 4 hold on");

                        // The stone is moved far along z at once. The flag reset and the ball's
                        // death wait 0.25 seconds for the vanish animation, while the archive is
                        // saved at once, before the timer fires.
                        this.transform.position = new Vector3(transform.position.x, transform.position.y, -1000);
                        TimerManager.Instance.AddTimer(0.25f,false, 0, (param) =>
                        {
                            m_is_action = false;
                            m_is_hold = false;
                            m_owner.death();
                            return;
                        });

                        PlayerDataManager.Instance.saveStoneArchives(this);
                    }
                }
            }
        }
        /// <summary>
        /// 吸附一个物体
        /// </summary>
        /// <param name="player"></param>
        public void setOwner(Player player,bool isPrefect,int combo)
        {
            // The score is paid before the type rules, so a ball that then dies still gets it.
            // Example: base 2, combo 3 and a perfect landing give 2 × 3 × 4 = 24. A combo of 0 or
            // less adds no multiplier.
            if (m_score > 0)
            {
                int score = m_score;
                if (combo > 0)
                {
                    score *= combo;
                }
                if (isPrefect)
                {
                    score *= 4;
                }
                player.att_score += score;
                m_score = 0;
                // When the HUD window does not exist the display update is skipped, but the score
                // is still added.
                if (Window<WndHud>.Exist)
                {
                    Window<WndHud>.Instance.setScore(player.att_score);
                }
            }
            switch (m_type)
            {
                #region 
                // Common and weapon stones never set m_owner here.
                case EStoneType.e_common:
                    break;
                #endregion
                #region 
                case EStoneType.e_immediately:
                    {
                        // A spent stone, whose flags were cleared by Start's archive check or by
                        // an earlier landing, kills the ball instead.
                        if (m_is_action && m_is_hold)
                        {
                            m_owner = player;
                            // 石头动画 设置结束
                            Helper.playSpineAnimation(m_animation, "stone 4 hold on");

                            this.transform.position = new Vector3(transform.position.x, transform.position.y, -1000);
                            TimerManager.Instance.AddTimer(0.25f, false,0, (param) =>
                            {
                                m_is_action = false;
                                m_is_hold = false;
                                m_owner.death();
                                return;
                            });

                            PlayerDataManager.Instance.saveStoneArchives(this);
                        }
                        else
                        {
                            // 小球死亡
                            player.death();
                        }
                    }
                    break;
                #endregion
                #region 
                case EStoneType.e_limited_time:
                    {
                        if (m_is_action && m_is_hold)
                        {
                            m_owner = player;
                            // Landing again while the stone is active restarts the countdown from
                            // Global.LimitedTime.
                            m_time = Global.LimitedTime;
                        }
                        else
                        {
                            // 小球死亡
                            player.death();
                        }
                    }
                    break;
                #endregion
                #region 
                case EStoneType.e_coin:
                    {
                        // Start sets m_is_hold true for every coin stone, so the ball always
                        // attaches. The coin reward fires only while m_is_action is still true,
                        // and it is then saved so the stone stays spent.
                        if (m_is_hold)
                        {
                            m_owner = player;
                        }
                        if (m_is_action)
                        {
                            m_is_action = false;
                            Helper.playSpineAnimation(m_animation, "stone 3 hold on");
                            // 动画、计数、等
                            Window<WndHud>.Instance.playCoin(transform.position);
                            PlayerDataManager.Instance.saveStoneArchives(this);
                        }
                    }
                    break;

                #endregion
                #region 
                case EStoneType.e_weapon:
                    break;
                #endregion
                default:
                    break;
            }
        }

        /// <summary>
        /// Detaches the ball. A limited-time stone whose owner is cleared before its time runs out
        /// then expires without killing anyone.
        /// </summary>
        public void clearOwner()
        {
            m_owner = null;
        }
    }
}
