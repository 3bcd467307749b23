/*
 * Drives one climbing character as a state machine that swings from stone to stone. setState
 * performs the entry work of each state: it picks the left or right animation from m_suspension,
 * starts countdowns in m_time, starts tweens and camera pans, and moves stone ownership. Update
 * counts m_time down and advances to the next state. startTurning and endTurning turn a press and
 * a release into wind-ups, buffered continues, catches or deaths. init must run first, because it
 * resolves the hand bones, the held stone and the start height that the rest of the code reads.
 * LateUpdate moves the hand objects onto the bones and expires combos.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Spine;

namespace JALMEDEX
{
    public class Player : MonoBehaviour
    {
        /// <summary>
        /// Spine skeleton used for the skin, the hand bone lookups and every state animation.
        /// </summary>
        public SkeletonAnimation m_animation = null;
        /// <summary>
        /// Hand markers that LateUpdate moves each frame to the hand bones' skeleton-space
        /// positions; rotation pivots and catch tests read their world positions.
        /// </summary>
        public GameObject m_leftHand  = null;
        public GameObject m_rightHand  = null;

        /// <summary>
        /// Resolved in init from Global.LeftHandNode and Global.RightHandNode, so init must run
        /// before LateUpdate first reads them.
        /// </summary>
        private Bone m_bone_leftHand = null;
        private Bone m_bone_rightHand = null;

        /// <summary>
        /// Current state; it changes only through setState, and Update switches on it every frame.
        /// </summary>
        private EPlayerState m_state = EPlayerState.e_ready;
        /// <summary>
        /// The stone currently held. m_next_stone is the stone caught at the end of a swing and
        /// stays set through e_fixed until e_fixed_to_rotate or e_fixed_to_idle moves it into
        /// m_stone.
        /// </summary>
        private Stone m_stone = null;
        private Stone m_next_stone = null;
        /// <summary>
        /// Hanging side. The value 1 selects the "_L" animations and the left hand as pivot, and
        /// any other value selects the right. Each catch flips it between 1 and 2.
        /// </summary>
        private int m_suspension = 0;
        /// <summary>
        /// Countdown for the timed states, set on entry by setState and reduced by Update until it
        /// reaches zero.
        /// </summary>
        private float m_time = 0f;
        /// <summary>
        /// Degrees per second and pivot used by Update's RotateAround. The pivot is captured once
        /// on state entry, so the body turns around a fixed point even while the hand bone moves.
        /// </summary>
        private float m_rotate_speed = 0f;
        private Vector3 m_rotate_point = Vector3.zero;
        /// <summary>
        /// Highest stone y reached. It rises only when a caught stone is at least this high, and it
        /// feeds the HUD progress bar and the simple death fall time.
        /// </summary>
        private float m_height = 0f;
        private int m_coin = 0;
        /// <summary>
        /// Set once the top stone is caught. Buffered continues are then ignored, and
        /// e_fixed_to_idle ends in e_complete.
        /// </summary>
        private bool m_is_complete = false;
        /// <summary>
        /// Auto play: press and release are ignored, and Update catches stones by itself.
        /// </summary>
        private bool m_is_auto = false;
        /// <summary>
        /// Created only on the fresh-start path of init. takeOff checks it, so a player resumed
        /// from an archive never takes off.
        /// </summary>
        private Shadow m_shadow = null;
        /// <summary>
        /// Start line used as the floor of every death fall and as the camera's minimum y. Both
        /// init paths compute it as the birth stone's y minus att_roleOffsetY.
        /// </summary>
        private float m_init_y = 0f;
        /// <summary>
        /// Press buffered while in e_fixed (fast: chain straight into another swing) or in
        /// e_fixed_to_idle (slow: wind up again after straightening). endTurning clears both.
        /// </summary>
        private bool m_continue_fast = false;
        private bool m_continue_slow = false;
        private int m_score = 0;
        /// <summary>
        /// -1 means no chain. The first catch raises it to 0, and only values of 1 or more count as
        /// combos.
        /// </summary>
        private int m_combo = 0;
        /// <summary>
        /// Time left before the combo lapses. LateUpdate counts it down and resets m_combo to -1 at
        /// zero.
        /// </summary>
        private float m_combo_time = 0f;
        /// <summary>
        /// Stones already caught by the auto and teaching scans in Update; those scans skip them.
        /// Only the auto branch adds to the list.
        /// </summary>
        private List<Stone> m_have_stons = new List<Stone>();

        /// <summary>
        /// Highest stone y reached, as tracked in m_height.
        /// </summary>
        public float att_height
        {
            get { return m_height; }
        }

        public int att_coin
        {
            get { return m_coin; }
            set { m_coin = value; }
        }

        public bool att_is_auto
        {
            get { return m_is_auto; }
            set { m_is_auto = value; }
        }

        /// <summary>
        /// The setter replaces the list that the auto and teaching scans consult.
        /// </summary>
        public List<Stone> att_have_stons
        {
            get { return m_have_stons; }
            set { m_have_stons = value; }
        }

        public Shadow att_shadow
        {
            get { return m_shadow; }
        }

        public int att_score
        {
            get { return m_score; }
            set { m_score = value; }
        }

        /// <summary>
        /// Places the player and returns true for a fresh start at birth place index, or false when
        /// resuming from a saved checkpoint. The height argument is used only on the fresh path; on
        /// resume the height is the checkpoint stone's y. It also resets the score and combo,
        /// applies the current skin and positions the camera.
        /// </summary>
        public bool init(int index, float height, bool isAuto)
        {
            m_is_auto = isAuto;
            m_score = 0;
            if(Window<WndHud>.Exist)
            {
                Window<WndHud>.Instance.setScore(m_score);
            }
            // -1 means no chain, so the first catch makes it 0 and does not yet count as a combo.
            m_combo = -1;
            m_combo_time = 0f;

            Helper.changeSpineSkin(m_animation, Singleton<PlayerDataManager>.Instance.att_cur_skin);

            m_bone_leftHand = m_animation.Skeleton.FindBone(Global.LeftHandNode);
            m_bone_rightHand = m_animation.Skeleton.FindBone(Global.RightHandNode);

            // Archive record for this level's id. An m_archives_point below 0 means no checkpoint
            // has been saved.
            LevelArchives archives = Singleton<PlayerDataManager>.Instance.att_levelArchives[Singleton<LevelManager>.Instance.att_level.att_pro.att_id];
            if(archives.m_archives_point < 0)
            {
                m_height = height;
                SBirthPlace birthPlace = Singleton<LevelManager>.Instance.att_level.att_pro.att_sbirthPlaces[index];
                Map map = Singleton<LevelManager>.Instance.att_level.att_maps[birthPlace.m_map_name];
                Stone[] stons = map.transform.GetComponentsInChildren<Stone>();
                // m_num is 1-based; for example m_num 3 selects stons[2] in
                // GetComponentsInChildren order.
                m_stone = stons[birthPlace.m_num - 1];
                // The player owns the start stone with no perfect flag and combo 0.
                m_stone.setOwner(this, false, 0);
                // Position 1 puts the player RoleOffsetX1 to the right of the stone; other values
                // put it RoleOffsetX2 to the left. In both cases it sits att_roleOffsetY below the
                // stone at z 500.
                if(birthPlace.m_position == 1)
                {
                    transform.position = new Vector3(m_stone.transform.position.x + Global.RoleOffsetX1, m_stone.transform.position.y - Singleton<LevelManager>.Instance.att_level.att_pro.att_roleOffsetY, 500f);
                }
                else
                {
                    transform.position = new Vector3(m_stone.transform.position.x - Global.RoleOffsetX2, m_stone.transform.position.y - Singleton<LevelManager>.Instance.att_level.att_pro.att_roleOffsetY, 500f);
                }
                m_init_y = transform.position.y;
                // The shadow is a new sprite object placed 0.76 below the player at z 600.
                // take-off plays it, and takeOff requires it to exist.
                GameObject shadow = new GameObject();
                shadow.name = "Shadow";
                SpriteRenderer render = shadow.AddComponent<SpriteRenderer>();
                render.sprite = SpriteManager.Instance.m_shadow;
                shadow.transform.position = new Vector3(transform.position.x, transform.position.y - 0.76f, 600f);
                m_shadow = shadow.AddComponent<Shadow>();

                // The starting side comes from the birth place, so the take-off and idle
                // animations match where the player stands.
                m_suspension = birthPlace.m_position;
                Camera cam = Singleton<CameraManager>.Instance.GameCamera;
                // The camera keeps its z, centres on the player's x and sits CameraOffsetY above.
                // That y also becomes the camera's lowest allowed height.
                cam.transform.position = new Vector3(transform.position.x, transform.position.y + Global.CameraOffsetY, cam.transform.position.z);
                Singleton<CameraManager>.Instance.att_min_y = cam.transform.position.y;
                // Waits in e_ready with a looping animation until takeOff is called.
                setState(EPlayerState.e_ready);
                return true;
            }
            else
            {
                // Resume path. The stone index is applied to GetComponentsInChildren order, while
                // the save path stores an index into map.m_stone, so the two orders must match for
                // the right stone to be restored.
                Map map = Singleton<LevelManager>.Instance.att_level.att_maps[archives.m_map_key];
                Stone[] stons = map.transform.GetComponentsInChildren<Stone>();
                m_stone = stons[archives.m_stone_index];
                m_stone.setOwner(this, false, 0);
                // Height restarts at the checkpoint stone's y.
                m_height = m_stone.transform.position.y;
                // The saved side is the value after the catch-time flip, so the player hangs from
                // the hand that caught the checkpoint stone.
                m_suspension = archives.m_suspension;
                if(m_suspension == 1)
                {
                    transform.position = new Vector3(m_stone.transform.position.x + Global.LevelArchivesPosOffsetX, m_stone.transform.position.y - Global.LevelArchivesPosOffsetY, 500f);
                }
                else
                {
                    transform.position = new Vector3(m_stone.transform.position.x - Global.LevelArchivesPosOffsetX, m_stone.transform.position.y - Global.LevelArchivesPosOffsetY, 500f);
                }
                Camera cam = Singleton<CameraManager>.Instance.GameCamera;
                // The camera is offset horizontally by 1.311 toward the side opposite the hanging
                // side and lowered by 0.017.
                if(m_suspension == 1)
                {
                    cam.transform.position = new Vector3(transform.position.x - 1.311f, transform.position.y - 0.017f, cam.transform.position.z);
                }
                else
                {
                    cam.transform.position = new Vector3(transform.position.x + 1.311f, transform.position.y - 0.017f, cam.transform.position.z);
                }
                // The birth stone is still resolved so that m_init_y, and with it the death floor
                // and the camera minimum, match a fresh start of the same level.
                SBirthPlace birthPlace = Singleton<LevelManager>.Instance.att_level.att_pro.att_sbirthPlaces[index];
                map = Singleton<LevelManager>.Instance.att_level.att_maps[birthPlace.m_map_name];
                stons = map.transform.GetComponentsInChildren<Stone>();
                Stone stone = stons[birthPlace.m_num - 1];
                m_init_y = stone.transform.position.y - Singleton<LevelManager>.Instance.att_level.att_pro.att_roleOffsetY;
                Singleton<CameraManager>.Instance.att_min_y = m_init_y + Global.CameraOffsetY;
                // Skips ready and take-off and goes straight to hanging idle, so no shadow is
                // created on this path.
                setState(EPlayerState.e_idle);
                if (Window<WndHud>.Exist)
                {
                    Window<WndHud>.Instance.setHeightProgress(m_height, Singleton<LevelManager>.Instance.att_init_height, Singleton<LevelManager>.Instance.att_end_height);
                }
                // Rebuilds the checkpoint marker and crack on the restored stone.
                Singleton<LevelManager>.Instance.att_level.createFlag(m_stone);
                Singleton<LevelManager>.Instance.att_level.createCrack(m_stone);
                return false;
            }
        }

        /// <summary>
        /// Sets the state and does its entry work. Only e_fixed reads param: param[0] is whether
        /// the top was reached and param[1] whether the catch was perfect, both unboxed as bool.
        /// Several branches also arm m_time, which Update counts down to leave the state.
        /// </summary>
        private void setState(EPlayerState state, params object[] param)
        {
            m_state = state;
            switch (m_state)
            {
                case EPlayerState.e_ready:
                    {
                        Helper.playSpineAnimation(m_animation, "e_ready", true);
                        break;
                    }
                case EPlayerState.e_take_off:
                    {
                        // Update moves on to e_take_offing after RoleTackOffTime.
                        m_time = Global.RoleTackOffTime;
                        if(m_suspension == 1)
                        {
                            Helper.playSpineAnimation(m_animation, "e_take_off_L", false);
                        }
                        else
                        {
                            Helper.playSpineAnimation(m_animation, "e_take_off_R", false);
                        }
                        m_shadow.play();
                        Helper.PlayAudio("xuli", 3);
                        break;
                    }
                case EPlayerState.e_take_offing:
                    {
                        m_time = Global.RoleTackOffingTime;
                        // One DOJump arc, att_tackOffPower high, to a point att_tackOffHeight
                        // above the current position. It lasts exactly the m_time that Update
                        // waits before going idle.
                        Vector3 endValue = new Vector3(transform.position.x, transform.position.y + Singleton<LevelManager>.Instance.att_level.att_pro.att_tackOffHeight, transform.position.z);
                        float jumpPower = Singleton<LevelManager>.Instance.att_level.att_pro.att_tackOffPower;
                        transform.DOJump(endValue, jumpPower, 1, m_time);
                        break;
                    }
                case EPlayerState.e_idle:
                    {
                        if(m_suspension == 1)
                        {
                            Helper.playSpineAnimation(m_animation, "e_idle_L", true);
                        }
                        else
                        {
                            Helper.playSpineAnimation(m_animation, "e_idle_R", true);
                        }
                        break;
                    }
                case EPlayerState.e_idle_to_rotate:
                    {
                        // Wind-up before a swing. When the countdown ends, Update enters e_rotate
                        // only in auto mode or when LevelManager accepts input; otherwise it
                        // re-checks every frame. A release during this state is a death.
                        m_time = Global.RoleIdleToRoTime;
                        if(m_suspension == 1)
                        {
                            Helper.playSpineAnimation(m_animation, "e_idle_to_rotate_L", false);
                        }
                        else
                        {
                            Helper.playSpineAnimation(m_animation, "e_idle_to_rotate_R", false);
                        }
                        break;
                    }
                case EPlayerState.e_rotate:
                    {
                        if(m_suspension == 1)
                        {
                            Helper.playSpineAnimation(m_animation, "e_rotate_L", false);
                        }
                        else
                        {
                            Helper.playSpineAnimation(m_animation, "e_rotate_R", false);
                        }
                        // The two sides use opposite rotation signs around their own hanging hand,
                        // so each side swings in the mirrored direction.
                        if(m_suspension == 1)
                        {
                            m_rotate_speed = Global.RotateSpeed * -1f;
                            m_rotate_point = m_leftHand.transform.position;
                        }
                        else
                        {
                            m_rotate_speed = Global.RotateSpeed;
                            m_rotate_point = m_rightHand.transform.position;
                        }
                        break;
                    }
                case EPlayerState.e_fixed:
                    {
                        // Reaching a top stone ends the combo chain and marks completion instead
                        // of extending the chain.
                        bool isComplete = (bool)param[0];
                        if(isComplete)
                        {
                            m_is_complete = true;
                            m_combo = -1;
                            m_combo_time = 0f;
                            Window<WndHud>.Instance.setCombo(m_combo);
                        }
                        else
                        {
                            // Each ordinary catch extends the chain and restarts the ComboTime
                            // window. For example, -1 becomes 0 on the first catch and 1 on a
                            // second catch before the window lapses; that second catch is the
                            // first one counted in Global.comboNum and ends the teaching step.
                            ++m_combo;
                            m_combo_time = Global.ComboTime;
                            Window<WndHud>.Instance.setCombo(m_combo);
                            if(m_combo > 0)
                            {
                                ++Global.comboNum;
                                if(Singleton<PlayerDataManager>.Instance.att_is_teach)
                                {
                                    Window<WndTeach>.Instance.completeTeach();
                                }
                            }
                        }
                        bool isPerfect = (bool)param[1];
                        // The hand that caught becomes the hanging hand, so the side flips: left
                        // to right or right to left.
                        if(m_suspension == 1)
                        {
                            Helper.playSpineAnimation(m_animation, "e_fixed_L", false);
                            m_suspension = 2;
                        }
                        else
                        {
                            Helper.playSpineAnimation(m_animation, "e_fixed_R", false);
                            m_suspension = 1;
                        }
                        m_time = Global.RoleFixedTime;
                        // The camera pans toward the new stone. It follows in both axes when the
                        // stone is at least as high as the old one, and only in x when it is
                        // lower. The pan lasts distance divided by CameraSpeed: for a (3,4) gap
                        // and a CameraSpeed of 10, it moves at (6,8) for 0.5 seconds.
                        Vector2 speed = Vector2.zero;
                        if(m_next_stone.transform.position.y >= m_stone.transform.position.y)
                        {
                            speed = new Vector3(m_next_stone.transform.position.x, m_next_stone.transform.position.y, Singleton<CameraManager>.Instance.GameCamera.transform.position.z) - Singleton<CameraManager>.Instance.GameCamera.transform.position;
                        }
                        else
                        {
                            speed = new Vector3(m_next_stone.transform.position.x, Singleton<CameraManager>.Instance.GameCamera.transform.position.y, Singleton<CameraManager>.Instance.GameCamera.transform.position.z) - Singleton<CameraManager>.Instance.GameCamera.transform.position;
                        }
                        float rtime = speed.magnitude / Global.CameraSpeed;
                        speed = speed.normalized * Global.CameraSpeed;
                        Singleton<CameraManager>.Instance.play(speed, rtime);

                        // Ownership passes from the old stone to the caught one, together with the
                        // perfect flag and the current combo count.
                        m_stone.clearOwner();
                        m_next_stone.setOwner(this, isPerfect, m_combo);
                        // On completion the archive is reset to its no-checkpoint values and
                        // saved, and the stone archives are cleared, so the next init takes the
                        // fresh-start path.
                        if (m_is_complete)
                        {
                            LevelArchives arch = Singleton<PlayerDataManager>.Instance.att_levelArchives[Singleton<LevelManager>.Instance.att_level.att_pro.att_id];
                            arch.m_archives_point = -1;
                            arch.m_map_key = string.Empty;
                            arch.m_stone_index = -1;
                            arch.m_suspension = 0;
                            Singleton<PlayerDataManager>.Instance.saveLevelArchives();
                            Singleton<PlayerDataManager>.Instance.clearStoneArchives();

                            //添加完成崖柱的裂纹
                            if (isPerfect && !m_next_stone.att_is_crack)
                            {
                                Singleton<LevelManager>.Instance.att_level.createPrefectCrack(m_next_stone);
                            }
                        }
                        else
                        {
                            // Non-top catch: find the highest save-height threshold that the
                            // caught stone reaches, scanning from the end. With thresholds
                            // [10,20,30] and a stone at y 25, index is 1; with a stone at y 5,
                            // index stays -1.
                            Stone stone = m_next_stone;

                            List<float> saveHeights = Singleton<LevelManager>.Instance.att_level.att_pro.att_saveHeight;
                            LevelArchives arch = Singleton<PlayerDataManager>.Instance.att_levelArchives[Singleton<LevelManager>.Instance.att_level.att_pro.att_id];
                            int index = -1;
                            for (int i = saveHeights.Count - 1; i >= 0; i--)
                            {
                                if (stone.transform.position.y >= saveHeights[i])
                                {
                                    index = i;
                                    break;
                                }
                            }
                            if (index >= 0)
                            {
                                // Saves only when the stone passes a threshold beyond the stored
                                // checkpoint, so the checkpoint never moves down. A first catch
                                // above a threshold always qualifies, because the stored value
                                // starts at -1.
                                if (arch.m_archives_point < index)
                                {
                                    //当前石阶是限时解锁或立刻解锁则不存档
                                    if (stone.m_type != EStoneType.e_immediately && stone.m_type != EStoneType.e_limited_time)
                                    {
                                        arch.m_archives_point = index;
                                        // The map key is the stone's parent GameObject name, which
                                        // init looks up again in att_maps.
                                        Map map = stone.transform.parent.GetComponent<Map>();
                                        arch.m_map_key = map.gameObject.name;
                                        arch.m_stone_index = map.m_stone.IndexOf(stone);
                                        // Stores the side after the flip above, so a resume hangs
                                        // from the catching hand.
                                        arch.m_suspension = m_suspension;
                                        Singleton<PlayerDataManager>.Instance.saveLevelArchives();
                                        Singleton<LevelManager>.Instance.att_level.insertionFlag(stone);
                                        Singleton<LevelManager>.Instance.att_level.insertionCrack(stone);
                                    }
                                }
                                else
                                {
                                    //添加裂纹
                                    if (isPerfect && !m_next_stone.att_is_crack)
                                    {
                                        Singleton<LevelManager>.Instance.att_level.createPrefectCrack(m_next_stone);
                                    }
                                }
                            }
                            //添加裂纹
                            else if(isPerfect && !m_next_stone.att_is_crack)
                            {
                                Singleton<LevelManager>.Instance.att_level.createPrefectCrack(m_next_stone);
                            }
                        }
                        break;
                    }
                case EPlayerState.e_fixed_to_rotate:
                    {
                        // Chained swing straight after a catch. The caught stone becomes the held
                        // one, and Update enters e_rotate after RoleFixedToRotateTime.
                        if(m_suspension == 1)
                        {
                            Helper.playSpineAnimation(m_animation, "e_fixed_to_rotate_L", false);
                        }
                        else
                        {
                            Helper.playSpineAnimation(m_animation, "e_fixed_to_rotate_R", false);
                        }
                        m_time = Global.RoleFixedToRotateTime;
                        m_stone = m_next_stone;
                        m_next_stone = null;
                        break;
                    }
                case EPlayerState.e_fixed_to_idle:
                    {
                        // Straightens the body before idling. The angle between the body's up and
                        // world up is signed, or wrapped through 360, according to the side and to
                        // whether the new stone is higher, lower-left or lower-right. This sets
                        // the turn direction. m_stone still holds the previous stone here, so the
                        // comparisons use both stones.
                        m_time = Global.RoleFixedToIdle;
                        Vector2 startVec = new Vector2(transform.up.x, transform.up.y);
                        Vector2 toVec = Vector2.up;
                        float angle = 0f;
                        if(m_suspension == 1)
                        {
                            Helper.playSpineAnimation(m_animation, "e_fixed_to_idle_L", false);
                            m_rotate_point = m_leftHand.transform.position;
                            if (m_next_stone.transform.position.y >= m_stone.transform.position.y)
                            {
                                angle = Vector2.Angle(startVec, toVec) * -1f;
                            }
                            else
                            {
                                if (m_next_stone.transform.position.x <= m_stone.transform.position.x)
                                {
                                    angle = Vector2.Angle(startVec, toVec);
                                }
                                else
                                {
                                    angle = (360f - Vector2.Angle(startVec, toVec)) * -1f;
                                }
                            }
                        }
                        else
                        {
                            Helper.playSpineAnimation(m_animation, "e_fixed_to_idle_R", false);
                            m_rotate_point = m_rightHand.transform.position;
                            if (m_next_stone.transform.position.y >= m_stone.transform.position.y)
                            {
                                angle = Vector2.Angle(startVec, toVec);
                            }
                            else if(m_next_stone.transform.position.x >= m_stone.transform.position.x)
                            {
                                angle = (Vector2.Angle(startVec, toVec)) * -1f;
                            }
                            else
                            {
                                angle = 360f - Vector2.Angle(startVec, toVec);
                            }
                        }
                        // Update turns by m_rotate_speed each frame for m_time seconds, so the
                        // total turn is angle. For example, 60 degrees over 0.5 seconds gives 120
                        // degrees per second.
                        m_rotate_speed = angle / m_time;

                        m_stone = m_next_stone;
                        m_next_stone = null;
                        break;
                    }
                case EPlayerState.e_death:
                    {
                        // Falls upright and releases every stone it owns.
                        transform.rotation = Quaternion.identity;
                        if(m_suspension == 1)
                        {
                            Helper.playSpineAnimation(m_animation, "e_fall_L", true);
                        }
                        else
                        {
                            Helper.playSpineAnimation(m_animation, "e_fall_R", true);
                        }
                        m_stone.clearOwner();
                        m_stone = null;
                        if (m_next_stone != null)
                        {
                            m_next_stone.clearOwner();
                            m_next_stone = null;
                        }
                        //开始复杂动画 高度加摄像机高度
                        if (transform.position.y >= Global.DeathAnimCriticalH)
                        {
                            Global.IsComplexAnim = true;
                        }
                        if (!Global.IsComplexAnim)
                        {
                            // Simple fall: drop to 3.54 above m_init_y, taking FallingTime plus
                            // 0.01 per unit of height. At a height of 50 that is FallingTime + 0.5
                            // seconds. The camera drops at the same speed for the same time.
                            float speed = transform.position.y - (m_init_y + 3.54f);
                            m_time = Global.FallingTime + (0.1f) * (m_height / 10f);
                            Global.FallSpeed = speed / m_time;
                            Singleton<CameraManager>.Instance.play(Vector2.down * Global.FallSpeed, m_time);
                        }
                        //开始复杂动画 高度
                        else
                        {
                            //摄像机底线高度
                            float minh = Singleton<CameraManager>.Instance.GameCamera.transform.position.y - Singleton<CameraManager>.Instance.att_height - 3.5f;
                            //主角高度 差
                            float fall = transform.position.y - minh;
                            //计算速度
                            m_time = 0.8f;
                            Global.FallSpeed = fall / m_time;
                            Singleton<TimerManager>.Instance.AddTimer(m_time, false, 0, delegate(object[] paramss) {
                                float speed = Singleton<CameraManager>.Instance.GameCamera.transform.position.y - m_init_y;
                                float rtime = 0.2f;
                                Singleton<CameraManager>.Instance.play(Vector2.down * (speed / rtime), rtime);
                                Singleton<TimerManager>.Instance.AddTimer(rtime, false, 0, delegate(object[] paramsss) {
                                    float minh2 = Singleton<CameraManager>.Instance.GameCamera.transform.position.y + Singleton<CameraManager>.Instance.att_height + 3.5f;
                                    transform.position = new Vector3(transform.position.x, minh2, transform.position.z);
                                    setState(EPlayerState.e_death2);
                                });
                            });
                        }
                        break;
                    }
                case EPlayerState.e_death2:
                    {
                        // Reactivation is needed because the complex fall deactivated the object,
                        // which also stopped Update. The player then falls to the same line as the
                        // simple fall, 3.54 above m_init_y, in 0.75 seconds.
                        transform.gameObject.SetActive(true);
                        float speed = transform.position.y - (m_init_y + 3.54f);
                        m_time = 0.75f;
                        Global.FallSpeed = speed / m_time;
                        break;
                    }
                case EPlayerState.e_death_idle:
                    {
                        if(m_suspension == 1)
                        {
                            Helper.playSpineAnimation(m_animation, "e_die_L", false);
                        }
                        else
                        {
                            Helper.playSpineAnimation(m_animation, "e_die_R", false);
                        }
                        // The fall-death settlement opens 0.867 seconds after the die animation
                        // starts, with the coins, level index and score.
                        Singleton<TimerManager>.Instance.AddTimer(0.867f, false, 0, delegate(object[] param1)
                        {
                            Window<WndSettlement>.Instance.settlement(ESettlementType.e_FallDead, m_coin, Singleton<LevelManager>.Instance.att_level.att_pro.att_index, m_score);
                        });
                        Helper.PlayAudio("diaoluo", 3);
                        break;
                    }
                case EPlayerState.e_complete:
                    {
                        // Update opens the victory settlement once these 1.833 seconds have
                        // elapsed.
                        m_time = 1.833f;
                        if(m_suspension == 1)
                        {
                            Helper.playSpineAnimation(m_animation, "e_complete_L", false);
                        }
                        else
                        {
                            Helper.playSpineAnimation(m_animation, "e_complete_R", false);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Starts the take-off. It works only after a fresh-start init, because only that path
        /// creates the shadow.
        /// </summary>
        public void takeOff()
        {
            if (m_shadow != null)
            {
                setState(EPlayerState.e_take_off);
            }
        }

        /// <summary>
        /// Handles a press. The teaching hint is hidden even in auto mode. From idle it starts the
        /// wind-up; during a catch or straighten it only buffers a continue, which Update consumes
        /// when that state ends. In any other state it does nothing.
        /// </summary>
        public void startTurning()
        {
            if(Singleton<PlayerDataManager>.Instance.att_is_teach)
            {
                Window<WndTeach>.Instance.teachHide();
            }
            if (m_is_auto)
            {
                return;
            }
            if(m_state == EPlayerState.e_idle)
            {
                setState(EPlayerState.e_idle_to_rotate);
                Helper.PlayAudio("xuli", 3);
            }
            else if(m_state == EPlayerState.e_fixed)
            {
                if(!m_is_complete)
                {
                    m_continue_fast = true;
                }
            }
            else if(m_state == EPlayerState.e_fixed_to_idle)
            {
                if (!m_is_complete)
                {
                    m_continue_slow = true;
                }
            }
        }

        /// <summary>
        /// Completes a catch. The whole body is translated so the catching hand lands exactly on
        /// the stone centre, then the new height, the top-stone check and e_fixed follow. Height
        /// rises only when the stone is at least as high as m_height: from 10 to 12.5 adds 2.5 to
        /// Global.heightNum.
        /// </summary>
        private void _endTurning(Vector2 stonePos, Vector2 handPos, Map m, int i, bool isperfect)
        {
            Vector2 v = stonePos - handPos;
            transform.position += new Vector3(v.x, v.y, 0f);

            m_next_stone = m.m_stone[i];
            float nh = m_next_stone.transform.position.y;
            if(nh >= m_height)
            {
                Global.heightNum += (nh - m_height);
                m_height = nh;
                if (Window<WndHud>.Exist)
                {
                    Window<WndHud>.Instance.setHeightProgress(m_height, Singleton<LevelManager>.Instance.att_init_height, Singleton<LevelManager>.Instance.att_end_height);
                }
            }

            bool iscomplete = false;
            List<Stone> stons = Singleton<LevelManager>.Instance.att_level.att_top_stones;
            for (int j = 0; j < stons.Count; ++j)
            {
                if (stons[j] == m_next_stone)
                {
                    iscomplete = true;
                    break;
                }
            }

            if (iscomplete)
            {
                setState(EPlayerState.e_fixed, true, isperfect);
            }
            else
            {
                setState(EPlayerState.e_fixed, false, isperfect);
            }
        }

        /// <summary>
        /// Handles a release. In teaching mode it hides the hint and unpauses before the auto
        /// check. It clears both buffered continues, and a release during either wind-up is a
        /// death. During a swing it tests the free hand (the right when hanging left, the left
        /// otherwise) against every holdable stone, and a miss is a death.
        /// </summary>
        public void endTurning()
        {
            if(Singleton<PlayerDataManager>.Instance.att_is_teach)
            {
                Window<WndTeach>.Instance.teachHide();
                Global.PauseGame = false;
            }
            if (m_is_auto)
            {
                return;
            }
            m_continue_fast = false;
            m_continue_slow = false;
            if(m_state == EPlayerState.e_idle_to_rotate)
            {
                death();
            }
            else if(m_state == EPlayerState.e_fixed_to_rotate)
            {
                death();
            }
            else if(m_state == EPlayerState.e_rotate)
            {
                Vector2 cpos;
                if(m_suspension == 1)
                {
                    cpos = new Vector2(m_rightHand.transform.position.x, m_rightHand.transform.position.y);
                }
                else
                {
                    cpos = new Vector2(m_leftHand.transform.position.x, m_leftHand.transform.position.y);
                }
                Dictionary<string, Map> maps = Singleton<LevelManager>.Instance.att_level.att_maps;
                // Maps and stones are visited in order and the first hit returns. Each stone is
                // checked against the perfect radius, then the good radius, then the Helper.Circle
                // test. A good hit on an earlier stone therefore wins over a perfect hit on a
                // later one.
                foreach (KeyValuePair<string, Map> item in maps)
                {
                    Map m = item.Value;
                    for (int i = 0; i < m.m_stone.Count; ++i)
                    {
                        if (m.m_stone[i].att_is_hold)
                        {
                            Vector2 pos = new Vector2(m.m_stone[i].transform.position.x, m.m_stone[i].transform.position.y);
                            float sqrMagnitude = (pos - cpos).sqrMagnitude;
                            if (sqrMagnitude <= m.m_stone[i].m_p_radius * m.m_stone[i].m_p_radius)
                            {
                                Singleton<UEffectManager>.Instance.PlayEffectInWorld("Fx/tex_perfect_boom", true, new Vector3(m.m_stone[i].transform.position.x, m.m_stone[i].transform.position.y, 501f), false, 0f, true);
                                ++Global.perfectNum;
                                _endTurning(pos, cpos, m, i, true);
                                if(Singleton<PlayerDataManager>.Instance.att_is_teach)
                                {
                                    Window<WndTeach>.Instance.teachShow(Vector3.zero);
                                }
                                return;
                            }
                            else if (sqrMagnitude <= m.m_stone[i].m_g_radius * m.m_stone[i].m_g_radius)
                            {
                                _endTurning(pos, cpos, m, i, false);
                                if (Singleton<PlayerDataManager>.Instance.att_is_teach)
                                {
                                    Window<WndTeach>.Instance.teachShow(Vector3.zero);
                                }
                                return;
                            }
                            else
                            {
                                // Last chance: a circle of radius 0.1 around the hand and the
                                // stone's good circle go to Helper.Circle, and a true result
                                // counts as a non-perfect catch.
                                CircleArea bc = new CircleArea();
                                bc.o = m.m_stone[i].transform.position;
                                bc.r = m.m_stone[i].m_g_radius;
                                CircleArea bt = new CircleArea();
                                bt.o = cpos;
                                bt.r = 0.1f;
                                if (Helper.Circle(bt, bc))
                                {
                                    _endTurning(pos, cpos, m, i, false);
                                    if (Singleton<PlayerDataManager>.Instance.att_is_teach)
                                    {
                                        Window<WndTeach>.Instance.teachShow(Vector3.zero);
                                    }
                                    return;
                                }
                            }
                        }
                    }
                }
                death();
            }
        }

        /// <summary>
        /// Enters the fall and resets the teaching step to 1 and the pause flag, so the tutorial
        /// restarts from its first step.
        /// </summary>
        public void death()
        {
            setState(EPlayerState.e_death);
            Helper.PlayAudio("sihou", 3);
            Global.TeachStep = 1;
            Global.PauseGame = false;
        }

        void Start()
        {

        }

        /// <summary>
        /// Counts down the timed states and chooses each state's successor. It also spins the body
        /// during e_rotate and e_fixed_to_idle and moves it during the death falls.
        /// </summary>
        void Update()
        {
            switch (m_state)
            {
                case EPlayerState.e_take_off:
                    {

                        m_time -= Time.deltaTime;
                        if(m_time <= 0f)
                        {
                            m_time = 0f;
                            setState(EPlayerState.e_take_offing);
                        }
                        break;
                    }
                case EPlayerState.e_take_offing:
                    {
                        
                        m_time -= Time.deltaTime;
                        if(m_time <= 0f)
                        {
                            m_time = 0f;
                            // In auto mode, the next swing is queued 0.933 seconds after landing
                            // in idle.
                            if (m_is_auto)
                            {
                                setState(EPlayerState.e_idle);
                                Singleton<TimerManager>.Instance.AddTimer(0.933f, false, 0, delegate(object[] param) {
                                    setState(EPlayerState.e_idle_to_rotate);
                                });
                            }
                            else
                            {
                                setState(EPlayerState.e_idle);
                            }
                            
                            if (Singleton<PlayerDataManager>.Instance.att_is_teach)
                            {
                                // The teaching hint is placed one unit up and one unit out toward
                                // the hanging side.
                                Vector3 pos = transform.position;
                                if (m_suspension == 1)
                                {
                                    pos += new Vector3(1f, 1f);
                                }
                                else
                                {
                                    pos += new Vector3(-1f, 1f);
                                }
                                Window<WndTeach>.Instance.teachShow(pos);
                            }
                        }
                        break;
                    }
                case EPlayerState.e_idle_to_rotate:
                    {
                        m_time -= Time.deltaTime;
                        if(m_time <= 0f)
                        {
                            m_time = 0f;
                            if (m_is_auto)
                            {
                                setState(EPlayerState.e_rotate);
                            }
                            else if (Singleton<LevelManager>.Instance.att_is_input)
                            {
                                setState(EPlayerState.e_rotate);
                            }
                        }
                        break;
                    }
                case EPlayerState.e_rotate:
                    {
                        // While paused the body stops mid-swing, and no catch scan runs.
                        if (!Global.PauseGame)
                        {
                            transform.RotateAround(m_rotate_point, Vector3.back, m_rotate_speed * Time.deltaTime);

                            // Auto catches only within a stone's perfect radius and skips stones
                            // it has already caught. With no such stone in reach, the body keeps
                            // spinning.
                            if (m_is_auto)
                            {
                                Vector2 cpos;
                                if (m_suspension == 1)
                                {
                                    cpos = new Vector2(m_rightHand.transform.position.x, m_rightHand.transform.position.y);
                                }
                                else
                                {
                                    cpos = new Vector2(m_leftHand.transform.position.x, m_leftHand.transform.position.y);
                                }
                                Dictionary<string, Map> maps = Singleton<LevelManager>.Instance.att_level.att_maps;
                                foreach (KeyValuePair<string, Map> item in maps)
                                {
                                    Map m = item.Value;
                                    for (int i = 0; i < m.m_stone.Count; ++i)
                                    {
                                        if (m.m_stone[i].att_is_hold)
                                        {
                                            if (m_have_stons.Contains(m.m_stone[i]))
                                            {
                                                continue;
                                            }
                                            Vector2 pos = new Vector2(m.m_stone[i].transform.position.x, m.m_stone[i].transform.position.y);
                                            float sqrMagnitude = (pos - cpos).sqrMagnitude;
                                            if (sqrMagnitude <= m.m_stone[i].m_p_radius * m.m_stone[i].m_p_radius)
                                            {
                                                Singleton<UEffectManager>.Instance.PlayEffectInWorld("Fx/tex_perfect_boom", true, new Vector3(m.m_stone[i].transform.position.x, m.m_stone[i].transform.position.y, 501f), false, 0f, true);
                                                ++Global.perfectNum;
                                                _endTurning(pos, cpos, m, i, true);
                                                m_have_stons.Add(m.m_stone[i]);
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                            else if(Singleton<PlayerDataManager>.Instance.att_is_teach)
                            {
                                // During teaching step 2, when the free hand enters a perfect
                                // radius, the game only shows the hint at that stone; the catch
                                // still needs a release through endTurning.
                                if (Global.TeachStep == 2)
                                {
                                    Vector2 cpos;
                                    if (m_suspension == 1)
                                    {
                                        cpos = new Vector2(m_rightHand.transform.position.x, m_rightHand.transform.position.y);
                                    }
                                    else
                                    {
                                        cpos = new Vector2(m_leftHand.transform.position.x, m_leftHand.transform.position.y);
                                    }
                                    Dictionary<string, Map> maps = Singleton<LevelManager>.Instance.att_level.att_maps;
                                    foreach (KeyValuePair<string, Map> item in maps)
                                    {
                                        Map m = item.Value;
                                        for (int i = 0; i < m.m_stone.Count; ++i)
                                        {
                                            if (m.m_stone[i].att_is_hold)
                                            {
                                                if (m_have_stons.Contains(m.m_stone[i]))
                                                {
                                                    continue;
                                                }
                                                Vector2 pos = new Vector2(m.m_stone[i].transform.position.x, m.m_stone[i].transform.position.y);
                                                float sqrMagnitude = (pos - cpos).sqrMagnitude;
                                                if (sqrMagnitude <= m.m_stone[i].m_p_radius * m.m_stone[i].m_p_radius)
                                                {
                                                    Vector3 tpos = transform.position;
                                                    if (m_suspension == 1)
                                                    {
                                                        tpos += new Vector3(1f, 1f);
                                                    }
                                                    else
                                                    {
                                                        tpos += new Vector3(-1f, 1f);
                                                    }
                                                    Window<WndTeach>.Instance.teachShow(tpos, m.m_stone[i]);
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            
                        }
                        break;
                    }
                case EPlayerState.e_fixed:
                    {
                        // The m_time > 0 guard makes the transition fire once. A buffered fast
                        // press chains directly into another swing; otherwise the body
                        // straightens.
                        if(m_time > 0f)
                        {
                            m_time -= Time.deltaTime;
                            if(m_time <= 0f)
                            {
                                m_time = 0f;
                                if (m_continue_fast)
                                {
                                    m_continue_fast = false;
                                    Helper.PlayAudio("xuli", 3);
                                    setState(EPlayerState.e_fixed_to_rotate);
                                }
                                else
                                {
                                    setState(EPlayerState.e_fixed_to_idle);
                                }
                            }
                        }
                        break;
                    }
                case EPlayerState.e_fixed_to_rotate:
                    {
                        if (m_time > 0f)
                        {
                            m_time -= Time.deltaTime;
                            if (m_time <= 0f)
                            {
                                m_time = 0f;
                                setState(EPlayerState.e_rotate);
                            }
                        }
                        break;
                    }
                case EPlayerState.e_fixed_to_idle:
                    {
                        if(m_time > 0f)
                        {
                            // The turn is applied before the countdown, so the final frame still
                            // turns.
                            transform.RotateAround(m_rotate_point, Vector3.back, m_rotate_speed * Time.deltaTime);
                            m_time -= Time.deltaTime;
                            if(m_time <= 0f)
                            {
                                m_time = 0f;
                                // Successor priority: completion, then auto mode, then a buffered
                                // slow press, then plain idle.
                                if (m_is_complete)
                                {
                                    setState(EPlayerState.e_complete);
                                }
                                else if (m_is_auto)
                                {
                                    setState(EPlayerState.e_idle);
                                    Singleton<TimerManager>.Instance.AddTimer(0.933f, false, 0, delegate(object[] param) {
                                        setState(EPlayerState.e_idle_to_rotate);
                                    });
                                }
                                else if (m_continue_slow)
                                {
                                    m_continue_slow = false;
                                    Helper.PlayAudio("xuli", 3);
                                    setState(EPlayerState.e_idle_to_rotate);
                                }
                                else
                                {
                                    setState(EPlayerState.e_idle);
                                }
                            }
                        }
                        break;
                    }
                case EPlayerState.e_death:
                    {
                        // Simple fall ends in e_death_idle. The complex fall only deactivates the
                        // object here, and the timers set in setState continue the sequence.
                        if (!Global.IsComplexAnim)
                        {
                            if (m_time > 0f)
                            {
                                transform.position -= new Vector3(0f, Global.FallSpeed * Time.deltaTime, 0f);
                                m_time -= Time.deltaTime;
                                if(m_time <= 0f)
                                {
                                    m_time = 0f;
                                    setState(EPlayerState.e_death_idle);
                                }
                            }
                        }
                        else
                        {
                            if(m_time > 0f)
                            {
                                transform.position -= new Vector3(0f, Global.FallSpeed * Time.deltaTime, 0f);
                                m_time -= Time.deltaTime;
                                if(m_time <= 0f)
                                {
                                    m_time = 0f;
                                    transform.gameObject.SetActive(false);
                                }
                            }
                        }
                        break;
                    }
                case EPlayerState.e_death2:
                    {
                        if (m_time > 0f)
                        {
                            transform.position -= new Vector3(0f, Global.FallSpeed * Time.deltaTime, 0f);
                            m_time -= Time.deltaTime;
                            if (m_time <= 0f)
                            {
                                m_time = 0f;
                                setState(EPlayerState.e_death_idle);
                            }
                        }
                        break;
                    }
                case EPlayerState.e_complete:
                    {
                        // Once the complete animation's time has elapsed, the victory settlement
                        // opens with the coins, level index and score.
                        if(m_time > 0f)
                        {
                            m_time -= Time.deltaTime;
                            if(m_time <= 0f)
                            {
                                m_time = 0f;
                                Window<WndSettlement>.Instance.settlement(ESettlementType.e_SingleVictory, m_coin, Singleton<LevelManager>.Instance.att_level.att_pro.att_index, m_score);
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Runs after Update each frame: it copies the hand bone positions to the markers read by
        /// pivots and catch tests, and expires the combo.
        /// </summary>
        void LateUpdate()
        {
            m_leftHand.transform.localPosition = new Vector3(m_bone_leftHand.WorldX, m_bone_leftHand.WorldY, 0f);
            m_rightHand.transform.localPosition = new Vector3(m_bone_rightHand.WorldX, m_bone_rightHand.WorldY, 0f);

            // When the ComboTime window lapses with no new catch, the chain resets to -1 and the
            // HUD is updated.
            if(m_combo_time > 0f)
            {
                m_combo_time -= Time.deltaTime;
                if(m_combo_time <= 0f)
                {
                    m_combo_time = 0f;
                    m_combo = -1;
                    Window<WndHud>.Instance.setCombo(m_combo);
                }
            }
        }
    }
}
