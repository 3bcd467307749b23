/*
 * Drives the game's singleton managers from Unity's callbacks and handles a few global inputs.
 * Awake publishes the static Instance, initializes the game state manager and enters the play
 * state. Each frame it ticks the message, timer, state, audio and FPS managers with the frame
 * delta, and forwards the fixed and late updates to the state manager. OnDestroy tears the
 * managers down, unloads resources and clears Instance. Escape resets player data, A toggles auto
 * mode, and a short left click spawns a click effect on the UI that a timer removes after half a
 * second.
 */
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 整个游戏的入口
    /// </summary>
    public sealed class GameManager : MonoBehaviour
    {
        private static GameManager mInstance;
        /// <summary>
        /// Null before Awake runs and again after OnDestroy.
        /// </summary>
        public static GameManager Instance
        {
            get
            {
                return mInstance;
            }
        }

        // Use this for initialization
        void Awake()
        {
            // Assigned before the state manager is initialized, so anything reached from Init or
            // ChangeState already sees a non-null Instance.
            mInstance = this;

            Singleton<GameStateManager>.Instance.Init();
            Singleton<GameStateManager>.Instance.ChangeState(EGameStateType.EGST_Play);
        }

        void OnDestroy()
        {
            // Managers are destroyed first and resources are unloaded last.
            Singleton<TimerManager>.Instance.Destroy();
            Singleton<MsgManager>.Instance.Destroy();
            Singleton<AudioManager>.Instance.Destroy();
            Singleton<UEffectManager>.Instance.Destroy();
            Singleton<GameStateManager>.Instance.Destroy();
            Singleton<ObjectPoolManager>.Instance.Destroy();
            Singleton<PropertyManager>.Instance.Destroy();//释放属性表
            Singleton<PlayerDataManager>.Instance.Destroy();//释放玩家存档
            Singleton<ResourceManager>.Instance.UnLoad();

            mInstance = null;
        }

        void FixedUpdate()
        {
            Singleton<GameStateManager>.Instance.FixedUpdate(Time.fixedDeltaTime);
        }

        /// <summary>
        /// Seconds the left mouse button has been held in the current press.
        /// </summary>
        private float m_press_time = 0;

        void Update()
        {
            // Message and timer managers tick before the state manager, all with the same
            // deltaTime.
            Singleton<MsgManager>.Instance.Update(Time.deltaTime);
            Singleton<TimerManager>.Instance.Update(Time.deltaTime);
            Singleton<GameStateManager>.Instance.Update(Time.deltaTime);
            Singleton<AudioManager>.Instance.Update(Time.deltaTime);

            Singleton<FpsManager>.Instance.Update(Time.deltaTime);

            // Escape and A are checked with else-if, so only one of them acts in a frame, and
            // Escape wins.
            if (Input.GetKeyDown(KeyCode.Escape))
            {

                Singleton<PlayerDataManager>.Instance.Reset();
            }
            else if (Input.GetKeyDown(KeyCode.A))
            {
                // Either way the flag is mirrored onto the level's player when one exists, and the
                // player's att_have_stons is cleared.
                if (Global.IsAuto == false)
                {
                    Global.IsAuto = true;
                    if (Singleton<LevelManager>.Instance != null && Singleton<LevelManager>.Instance.att_player != null)
                    {
                        Singleton<LevelManager>.Instance.att_player.att_is_auto = true;
                        Singleton<LevelManager>.Instance.att_player.att_have_stons.Clear();
                    }
                    Debug.Log("打开自动");
                }
                else
                {
                    Global.IsAuto = false;
                    if (Singleton<LevelManager>.Instance != null && Singleton<LevelManager>.Instance.att_player != null)
                    {
                        Singleton<LevelManager>.Instance.att_player.att_is_auto = false;
                        Singleton<LevelManager>.Instance.att_player.att_have_stons.Clear();
                    }
                    Debug.Log("关闭自动");
                }
            }


            // The press frame zeroes the timer, held frames add deltaTime, and the release frame
            // decides. A 0.3 s hold spawns the effect, while a 0.6 s hold does not.
            if (Input.GetMouseButtonDown(0)) m_press_time = 0;
            else if (Input.GetMouseButton(0)) m_press_time += Time.deltaTime;
            else if (Input.GetMouseButtonUp(0))
            {
                if (m_press_time <= 0.5f)
                {
                    m_press_time = 0;
                    // The screen point goes to world space through the main camera, then to a
                    // local point under the overall UI root through the front UI camera.
                    Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    Vector3 p = Helper.WorldPointToUILocalPoint(worldPos, Singleton<UIManager>.Instance.UIRoot_Overall.GetComponent<RectTransform>(), Singleton<UIManager>.Instance.UICamera_Front);
                    GameObject obj = Resources.Load("Fx/click_fang da") as GameObject;
                    GameObject lizi = Instantiate(obj);
                    lizi.transform.parent = Singleton<UIManager>.Instance.UIRoot_Overall.transform;
                    lizi.transform.localPosition = p;
                    lizi.transform.localScale = Vector3.one;
                    // A one-shot 0.5 s timer destroys this effect instance, which the lambda
                    // captures.
                    Singleton<TimerManager>.Instance.AddTimer(0.5f, false, 0, param => Destroy(lizi), new object[0]);
                }
            }



        }

        // Late Update
        void LateUpdate()
        {
            Singleton<GameStateManager>.Instance.LateUpdate(Time.deltaTime);
        }

        private void OnGUI()
        {
            Singleton<FpsManager>.Instance.OnGUI();
            Singleton<LogManager>.Instance.OnGUI();
        }

        /// <summary>
        /// For restart
        /// </summary>
        public void Reset()
        {
            // Only timers, audio and object pools are torn down, unlike OnDestroy. State, message
            // and data managers survive a restart.
            Singleton<TimerManager>.Instance.Destroy();
            Singleton<AudioManager>.Instance.Destroy();
            Singleton<ObjectPoolManager>.Instance.Destroy();
        }

        /// <summary>
        /// For quit!!!
        /// </summary>
        public void GameOver()
        {
            // Destroying the object leads to OnDestroy, so teardown runs before quitting.
            // Application.Quit has no effect in the editor.
            Destroy(gameObject);
            Application.Quit();
        }
    }

}
