/*
 * Startup component that keeps a single persistent instance. Once resources are ready, it starts
 * the asynchronous load of the "main" scene, initializes the managers and opens the UI windows.
 * Update pumps the async loader every frame until onSceneLoadFinished sets m_is_finished. That
 * callback then ensures a GameManager component exists, re-creates the Android bridge object and
 * shows the home window. Two one-second timers, one hiding LogPanel and one running
 * Helper.GameStartOpenTask, finish the sequence.
 */
using UnityEngine;

namespace JALMEDEX
{
    // 游戏启动单元
    public sealed class GameLancher : MonoBehaviour {

        #region 单例
        public static GameLancher Instance { get; private set; }
        #endregion

        public GameObject LogPanel;
        private bool m_is_finished;   // 是否完成加载
        private GameObject m_game_mng; // 游戏管理器
        private bool m_isShowComeBack;
        private AndroidJavaObject m_java;
        private AndroidJavaObject m_java_vivo;

        public bool att_is_finished{
            get { return m_is_finished; }
        }

        private void Awake()
        {
            // A second launcher, for example from reloading the start scene, destroys itself so
            // that only the first instance survives.
            if (Instance != null)
            {
                Debug.LogWarning("GameLancher Instance != null");
                Destroy(gameObject);
                return;
            }
            Instance = this;
            // Only the first instance registers and persists; later copies log a warning and are
            // destroyed before their Start.
            Application.targetFrameRate = 60;
            DontDestroyOnLoad(this);
        }

        // 初始化脚本
        void Start () {
            // Creates an Android Java object and calls its initSdk method before any other setup.
            m_java_vivo = new AndroidJavaObject("com.example.vivo.UnityAndroid");
            Debug.Log("ppxsdk-----initSDK");
            m_java_vivo.Call("initSdk");

            // 游戏未完成预加载
            m_is_finished = false;

            // 获得全局游戏管理器
            m_game_mng = GameObject.FindWithTag("GameManager");
            // The tagged GameManager object is kept across scene loads, because
            // onSceneLoadFinished later adds a component to it.
            DontDestroyOnLoad(m_game_mng);

            // Scene loading, manager init and window creation only run once ResourceManager
            // reports it is ready.
            Singleton<ResourceManager>.Instance.PrepareSystem(()=>
            {
                // 开始异步读取场景
                Singleton<HelperAsynLoading>.Instance.LoadSceneAsyn("main",onSceneLoadFinished,Global.LoadingTime);
                // 初始化系统管理器
                initManager();
                // 实例化UI窗口
                initUiPre();
            });

            // 设置系统语言
            Singleton<PlayerDataManager>.Instance.SetSettingLanguage(0);
        }

        void Update () {
            // After loading finishes, Update stops ticking HelperAsynLoading.
            if(m_is_finished)
            {
                return;
            }
            Singleton<HelperAsynLoading>.Instance.Update(Time.deltaTime);
        }

        // 初始化系统管理器
        private void initManager()
        {
            // Order matters: CameraManager.Init reads UIManager's back root, so UIManager is
            // initialized before it.
            Singleton<FpsManager>.Instance.Init();
            Singleton<LogManager>.Instance.Init();
            Singleton<UIManager>.Instance.Init();
            Singleton<AudioManager>.Instance.Init();
            Singleton<CameraManager>.Instance.Init();
            Singleton<PropertyManager>.Instance.Init();
            Singleton<PlayerDataManager>.Instance.Init();
        }

        // 实例化UI窗口
        private void initUiPre()
        {
            // This object is kept in m_java so its privacy-dialog call can be made, and it is
            // disposed in onSceneLoadFinished.
            m_java = new AndroidJavaObject("com.u3d.dramenex.unityAndroid.Views.Unity1Android");
            Debug.Log("ppxsdk-----init");
            m_java.Call("initPer");

            // 初始化窗口
            Window<WndHome>.Instance.Open(EUIcanvas.e_ui_canvas_front, false);
            // Every window is created up front with false passed to Open; only WndHome is shown
            // later, in onSceneLoadFinished.
            Window<WndHud>.Instance.Open(EUIcanvas.e_ui_canvas_front, false);
            Window<WndSettlement>.Instance.Open(EUIcanvas.e_ui_canvas_front, false);
            Window<WndSetting>.Instance.Open(EUIcanvas.e_ui_canvas_front, false);
            Window<WndSkin>.Instance.Open(EUIcanvas.e_ui_canvas_front, false);
            Window<WndSelectLevel>.Instance.Open(EUIcanvas.e_ui_canvas_front, false);
            Window<WndOnlineMode>.Instance.Open(EUIcanvas.e_ui_canvas_front, false);
            Window<WndTask>.Instance.Open(EUIcanvas.e_ui_canvas_front, false);
            Window<WndTeach>.Instance.Open(EUIcanvas.e_ui_canvas_front, false);
            // Message and loading windows go on the overall canvas, apart from the front-canvas
            // game windows.
            Window<WndMsg>.Instance.Open(EUIcanvas.e_ui_canvas_overall, false);
            Window<WndLoading>.Instance.Open(EUIcanvas.e_ui_canvas_overall, false);
            // The callback object is handed to the Java side together with the dialog request.
            var callback = new PrivacyCallBack();
            m_java.Call("Privacy_Dialog", callback);
        }

        // 异步加载回调
        private void onSceneLoadFinished()
        {   
            // LogPanel is hidden one timer unit after the scene has loaded, not immediately.
            Singleton<TimerManager>.Instance.AddTimer(1,false,0, (param)=>{
                LogPanel.SetActive(false);
            });         
            // 加载完成runing调用
            m_is_finished = true;

            GameManager Game = m_game_mng.GetComponent<GameManager>();
            // Adds GameManager only if the persistent object lacks it, so it is never added twice.
            if(Game == null)
            {
                m_game_mng.AddComponent<GameManager>();
            }

            // Releases the object created in initUiPre and calls init on a new instance.
            m_java.Dispose();
            m_java = new AndroidJavaObject("com.u3d.dramenex.unityAndroid.Views.Unity1Android");
            var callback = new ImgCallBack();
            // The JSON string and an ImgCallBack are passed to the new Java object's init method.
            m_java.Call("init", "{\"AdId\":\"YOUR_AD_ID\", \"Ad_Type\":002, \"Ad_Location\":1}", callback);
            // 开启主界面
            Window<WndHome>.Instance.Show();
            
            // 检查游戏开始后任务的开启情况
            Singleton<TimerManager>.Instance.AddTimer(1,false,0,(param)=>{
                // Task checks are deferred by the same one-unit timer as hiding LogPanel.
                Helper.GameStartOpenTask();
            });
        }
    }
}
