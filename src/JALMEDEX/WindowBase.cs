/*
 * Builds a lookup of UI controls for a window prefab and routes their events to overridable
 * handlers. Init loads and instantiates the prefab, then runs ControlAll, RegisterUIEvent and
 * RegisterAnimationEvent, in that order, before parenting the window. ControlAll files each child
 * by the text up to the first underscore of its name into one typed dictionary per prefix in
 * mControlAll, and the Get methods read those dictionaries. RegisterUIEvent wires each filed
 * control to the virtual On handlers, and OnDispose undoes that wiring, destroys the instance and
 * empties mControlAll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
namespace JALMEDEX
{
    public abstract class WindowBase : XObject
    {
        /// <summary>
        /// Factory signature for msControlList, so that each prefix gets a new, empty, strongly
        /// typed dictionary behind the non-generic IDictionary.
        /// </summary>
        private delegate IDictionary ControlListDelegate();

        /// <summary>
        /// Prefixes that become the keys of mControlAll. They pair by index with msControlList, so
        /// both arrays must keep the same order, and this one must be at least as long, because
        /// BuildControlList takes its count from msControlList.
        /// </summary>
        private static string[] msControlType = {
        "Image_"
        , "IImage_"
        , "Text_"
        , "Button_"
        , "Toggle_"
        , "Slider_"
        , "Scrollbar_"
        , "Input_"
        , "ScrollView_"
        , "Node_"
        , "Grid_"
        , "Spine_"
        };

        /// <summary>
        /// One dictionary factory per prefix, in msControlType order. The entries for "Image_" and
        /// "IImage_" both make Image maps; RegisterUIEvent gives pointer handlers only to the
        /// "IImage_" ones.
        /// </summary>
        private static ControlListDelegate[] msControlList = {
        delegate() { return new Dictionary<string, Image>(); }
        , delegate() { return new Dictionary<string, Image>(); }
        , delegate() { return new Dictionary<string, Text>(); }
        , delegate() { return new Dictionary<string, Button>(); }
        , delegate() { return new Dictionary<string, Toggle>(); }
        , delegate() { return new Dictionary<string, Slider>(); }
        , delegate() { return new Dictionary<string, Scrollbar>(); }
        , delegate() { return new Dictionary<string, InputField>(); }
        , delegate() { return new Dictionary<string, ScrollRect>(); }
        , delegate() { return new Dictionary<string, RectTransform>(); }
        , delegate() { return new Dictionary<string, GridLayoutGroup>(); }
        , delegate() { return new Dictionary<string, SkeletonGraphic>(); }
        };

        protected GameObject mPrefab;
        protected GameObject mWndObject;
        /// <summary>
        /// Maps each prefix to a Dictionary&lt;string, T&gt; of components keyed by GameObject
        /// name; the casts in the Get methods and RegisterUIEvent rely on T matching msControlList.
        /// </summary>
        public Dictionary<string, IDictionary> mControlAll;

        protected Animator mAnim;
        protected Canvas mCanvas;
        /// <summary>
        /// Control names kept for subclasses; the list holds "Button_" names and one "Toggle_"
        /// name.
        /// </summary>
        protected List<String> m_ButtonText_NeedMove = new List<string>(){
            "Button_singleplay",
            "Button_onlineplay",
            "Button_setting",
            "Button_skin",
            "Button_grade",
            "Button_task",
            "Button_ranking",
            "Button_Home",
            "Button_Again",
            "Button_Continue",
            "Button_Return",
            "Toggle_Icon1",
            "Button_Inuse",
            "Button_Select",
            "Button_Level_Item",
            "Button_SkinBtn",
            "Button_OK",
            "Button_FallDeadContinue",
            "Button_SingleVictoryContinue"
        };

        /// <summary>
        /// Only allocates the outer map; the per-prefix dictionaries are added later by ControlAll
        /// through BuildControlList.
        /// </summary>
        protected WindowBase()
        {
            mControlAll = new Dictionary<string, IDictionary>();
        }

        public abstract string PrefabName
        {
            get;
        }

        public GameObject WndObject
        {
            get { return mWndObject; }
        }

        public Animator Anim
        {
            get { return mAnim; }
        }

        /// <summary>
        /// Adds a fresh dictionary under every prefix. Dictionary.Add throws if a prefix is already
        /// present, so it runs once per fill, which OnDispose allows again by clearing mControlAll.
        /// </summary>
        static void BuildControlList(WindowBase wnd)
        {
            for (int i = 0, imax = msControlList.Length; i < imax; ++i)
            {
                wnd.mControlAll.Add(msControlType[i], msControlList[i]());
            }
        }

        /// <summary>
        /// Refuses a second open while mWndObject is set, logging an error instead. After the
        /// guard, the order is fixed: controls are collected, events are wired and only then is the
        /// window attached to parent.
        /// </summary>
        protected void Init(GameObject parent, string rename, bool isWnd)
        {
            if (mWndObject != null)
            {
                Singleton<LogManager>.Instance.Log("Window:" + PrefabName + " The window already opened!!!", LogManager.ELogType.ELT_Error);
                return;
            }

            // The prefab is found by the subclass's PrefabName through ResourceManager; the clone,
            // not the prefab, is what the window owns and later destroys.
            mPrefab = Singleton<ResourceManager>.Instance.LoadGameObject(PrefabName) as GameObject;
            mWndObject = GameObject.Instantiate(mPrefab);
            mWndObject.layer = LayerMask.NameToLayer("UI");

            // A null or empty rename keeps the clone's default name.
            if (!string.IsNullOrEmpty(rename))
            {
                mWndObject.name = rename;
            }

            mAnim = mWndObject.GetComponent<Animator>();

            // ControlAll must run before RegisterUIEvent, which only walks the dictionaries
            // ControlAll fills; RegisterAnimationEvent needs the mAnim read just above.
            ControlAll();
            RegisterUIEvent();
            RegisterAnimationEvent();

            // A full window is fitted to its parent: with both offsets zero its edges sit on its
            // anchors, so a stretch-anchored prefab fills the parent exactly.
            if (isWnd)
            {
                RectTransform rect = mWndObject.GetComponent<RectTransform>();
                rect.SetParent(parent.transform);
                rect.localScale = Vector3.one;
                rect.offsetMax = Vector2.zero;
                rect.offsetMin = Vector2.zero;
                rect.anchoredPosition3D = Vector3.zero;
            }
            else
            {
                // Other UI is attached with worldPositionStays false, keeping the prefab's local
                // layout and only resetting scale to one.
                RectTransform rect = mWndObject.GetComponent<RectTransform>();
                rect.SetParent(parent.transform, false);
                rect.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Handlers are unregistered before the object is destroyed, while the mapped components
        /// are still reachable. Clearing mControlAll lets a later ControlAll rebuild the prefix
        /// dictionaries without a duplicate-key failure.
        /// </summary>
        protected override void OnDispose()
        {
            if (mWndObject != null)
            {
                UnregisterUIEvent();

                if (mWndObject != null)
                {
                    GameObject.Destroy(mWndObject);
                }
            }
     

            mPrefab = null;
            mControlAll.Clear();
        }

        /// <summary>
        /// Files one child's component of type T under its GameObject name in the prefix's
        /// dictionary. A child whose lookup gives null is skipped with an error log. Two children
        /// with the same name and prefix make Dictionary.Add throw, which ends the whole scan.
        /// </summary>
        void _ControlAll<T>(Transform go, string prefix, string type)
        {
            T com = go.gameObject.GetComponent<T>();
            if (com == null)
            {
                Singleton<LogManager>.Instance.Log(go.name + " has not the component of " + type, LogManager.ELogType.ELT_Error);

                return;
            }

            Dictionary<string, T> map = (Dictionary<string, T>)mControlAll[prefix];
            map.Add(go.name, com);
        }

        /// <summary>
        /// GetComponentsInChildren with no argument skips inactive objects and returns the root
        /// first, then descendants depth-first, so controls on objects inactive at Init are never
        /// filed.
        /// </summary>
        protected void ControlAll()
        {
            BuildControlList(this);

            Transform[] all = mWndObject.GetComponentsInChildren<Transform>();

            // all[1] is the first descendant in that order; its Canvas, if any, becomes mCanvas,
            // and only when the hierarchy has at least three active transforms.
            if (all.Length > 2)
            {
                mCanvas = all[1].GetComponent<Canvas>();
            }

            for (int i = 0, imax = all.Length; i < imax; ++i)
            {
                // The prefix runs through the first underscore: "Button_Level_Item" has its first
                // '_' at 6, so index is 7 and the prefix is "Button_". A name without '_' gives
                // IndexOf -1, index 0 and an empty prefix, which matches no case and is ignored.
                int index = all[i].name.IndexOf('_') + 1;
                string prefix = all[i].name.Substring(0, index);
                switch (prefix)
                {
                    case "Image_":
                        _ControlAll<Image>(all[i], "Image_", "Image");
                        break;
                    case "IImage_":
                        _ControlAll<Image>(all[i], "IImage_", "Image");
                        break;
                    case "Text_":
                        _ControlAll<Text>(all[i], "Text_", "Text");
                        break;
                    case "Button_":
                        _ControlAll<Button>(all[i], "Button_", "Button");
                        break;
                    case "Toggle_":
                        _ControlAll<Toggle>(all[i], "Toggle_", "Toggle");
                        break;
                    case "Slider_":
                        _ControlAll<Slider>(all[i], "Slider_", "Slider");
                        break;
                    case "Scrollbar_":
                        _ControlAll<Scrollbar>(all[i], "Scrollbar_", "Scrollbar");
                        break;
                    case "Input_":
                        _ControlAll<InputField>(all[i], "Input_", "InputField");
                        break;
                    case "ScrollView_":
                        _ControlAll<ScrollRect>(all[i], "ScrollView_", "ScrollRect");
                        break;
                    case "Node_":
                        _ControlAll<RectTransform>(all[i], "Node_", "RectTransform");
                        break;
                    case "Grid_":
                        _ControlAll<GridLayoutGroup>(all[i], "Grid_", "GridLayoutGroup");
                        break;
                    case "Spine_":
                        _ControlAll<SkeletonGraphic>(all[i], "Spine_", "SkeletonGraphic");
                        break;
                }
            }

        }

        /// <summary>
        /// Each Get method returns null for an unknown name, because TryGetValue leaves com at its
        /// default. Called before ControlAll, or after OnDispose has cleared mControlAll, the
        /// indexer throws KeyNotFoundException.
        /// </summary>
        public Image GetImage(string name)
        {
            var dict = ((Dictionary<string, Image>)mControlAll["Image_"]);

            Image com = null;
            dict.TryGetValue(name, out com);
            return com;
        }

        /// <summary>
        /// Reads the "IImage_" map, the images that RegisterUIEvent makes respond to pointer enter,
        /// exit and click.
        /// </summary>
        public Image GetIImage(string name)
        {
            var dict = ((Dictionary<string, Image>)mControlAll["IImage_"]);

            Image com = null;
            dict.TryGetValue(name, out com);
            return com;
        }

        public Text GetText(string name)
        {
            var dict = ((Dictionary<string, Text>)mControlAll["Text_"]);

            Text com = null;
            dict.TryGetValue(name, out com);
            return com;
        }

        public Button GetButton(string name)
        {
            var dict = ((Dictionary<string, Button>)mControlAll["Button_"]);

            Button com = null;
            dict.TryGetValue(name, out com);
            return com;
        }

        public Toggle GetToggle(string name)
        {
            var dict = ((Dictionary<string, Toggle>)mControlAll["Toggle_"]);

            Toggle com = null;
            dict.TryGetValue(name, out com);
            return com;
        }

        public Slider GetSlider(string name)
        {
            var dict = ((Dictionary<string, Slider>)mControlAll["Slider_"]);

            Slider com = null;
            dict.TryGetValue(name, out com);
            return com;
        }

        public Scrollbar GetScrollbar(string name)
        {
            var dict = ((Dictionary<string, Scrollbar>)mControlAll["Scrollbar_"]);

            Scrollbar com = null;
            dict.TryGetValue(name, out com);
            return com;
        }

        public InputField GetInput(string name)
        {
            var dict = ((Dictionary<string, InputField>)mControlAll["Input_"]);

            InputField com = null;
            dict.TryGetValue(name, out com);
            return com;
        }

        public ScrollRect GetScrollRect(string name)
        {
            var dict = ((Dictionary<string, ScrollRect>)mControlAll["ScrollView_"]);

            ScrollRect com = null;
            dict.TryGetValue(name, out com);
            return com;
        }

        /// <summary>
        /// "Node_" children are stored only as their RectTransform, for layout or for finding child
        /// objects.
        /// </summary>
        public RectTransform GetNode(string name)
        {
            var dict = ((Dictionary<string, RectTransform>)mControlAll["Node_"]);

            RectTransform com = null;
            dict.TryGetValue(name, out com);
            return com;
        }

        public GridLayoutGroup GetGrid(string name)
        {
            var dict = ((Dictionary<string, GridLayoutGroup>)mControlAll["Grid_"]);

            GridLayoutGroup com = null;
            dict.TryGetValue(name, out com);
            return com;
        }

        public SkeletonGraphic GetSpine(string name)
        {
            var dict = ((Dictionary<string, SkeletonGraphic>)mControlAll["Spine_"]);

            SkeletonGraphic com = null;
            dict.TryGetValue(name, out com);
            return com;
        }

        /// <summary>
        /// Empty by default. A subclass overrides the handlers it needs and identifies the source
        /// by the GameObject passed in. OnClicked receives both button clicks and "IImage_" clicks.
        /// </summary>
        protected virtual void OnClicked(GameObject go)
        {
        }

        /// <summary>
        /// The bool comes from WindowEventListener's button handlers, which are wired to pointer
        /// down and pointer up in RegisterUIEvent.
        /// </summary>
        protected virtual void OnPressed(GameObject go, bool state)
        {
        }

        protected virtual void OnEnter(GameObject go)
        {
        }

        protected virtual void OnExit(GameObject go)
        {
        }

        protected virtual void OnToggle(GameObject go, bool value)
        {
        }

        protected virtual void OnSlider(GameObject go, float value)
        {
        }

        protected virtual void OnScrollbar(GameObject go, float value)
        {
        }

        protected virtual void OnInputSubmit(GameObject go, string value)
        {
        }

        /// <summary>
        /// isStart is true when a Spine track starts and false when it completes; see
        /// UISpineAniStart and UISpineAniComplete.
        /// </summary>
        protected virtual void OnSpineCallback(Spine.Animation animation, bool isStart)
        {

        }

        /// <summary>
        /// Receives a clip's name from the end-of-clip events that RegisterAnimationEvent adds
        /// through AniEventListener.
        /// </summary>
        protected virtual void OnAniCompleted(string name)
        {
        }

        /// <summary>
        /// Appends one entry for type to the trigger. Only the five pointer types below get the
        /// callback; any other type still adds an entry, but with no listener.
        /// </summary>
        void _RegisterEventTrigger(EventTrigger eventTri, EventTriggerType type, UnityEngine.Events.UnityAction<BaseEventData> callback)
        {
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = type;

            switch (type)
            {
                case EventTriggerType.PointerEnter:
                    entry.callback.AddListener(callback);
                    break;
                case EventTriggerType.PointerExit:
                    entry.callback.AddListener(callback);
                    break;
                case EventTriggerType.PointerClick:
                    entry.callback.AddListener(callback);
                    break;
                case EventTriggerType.PointerDown:
                    entry.callback.AddListener(callback);
                    break;
                case EventTriggerType.PointerUp:
                    entry.callback.AddListener(callback);
                    break;
            }

            eventTri.triggers.Add(entry);
        }

        /// <summary>
        /// Each section is skipped when its prefix is absent from mControlAll. Normally all are
        /// present after ControlAll, so empty maps simply do nothing. Calling this twice appends a
        /// second set of trigger entries and value listeners.
        /// </summary>
        protected void RegisterUIEvent()
        {
            if (mControlAll.ContainsKey("Button_"))
            {
                Dictionary<string, Button> map = (Dictionary<string, Button>)mControlAll["Button_"];
                var ori = map.GetEnumerator();
                while (ori.MoveNext())
                {
                    // Buttons get an EventTrigger added when they lack one. Each one gets down, up
                    // and click entries that call the listener, which forwards to OnPressed and
                    // OnClicked.
                    EventTrigger trigger = ori.Current.Value.gameObject.GetComponent<EventTrigger>();
                    if (trigger == null)
                    {
                        trigger = ori.Current.Value.gameObject.AddComponent<EventTrigger>();
                    }

                    WindowEventListener listener = WindowEventListener.Get(trigger.gameObject);
                    listener.onButtonPrassed = OnPressed;

                    listener.onButtonClicked = OnClicked;

                    _RegisterEventTrigger(trigger, EventTriggerType.PointerDown, listener.UIButtonDown);
                    _RegisterEventTrigger(trigger, EventTriggerType.PointerUp, listener.UIButtonUp);
                    _RegisterEventTrigger(trigger, EventTriggerType.PointerClick, listener.UIButtonClick);
                }
            }

            if (mControlAll.ContainsKey("IImage_"))
            {
                Dictionary<string, Image> map = (Dictionary<string, Image>)mControlAll["IImage_"];
                var ori = map.GetEnumerator();
                while (ori.MoveNext())
                {
                    // "IImage_" images are plain Images, so the EventTrigger is what makes them
                    // respond. Enter, exit and click are forwarded to OnEnter, OnExit and
                    // OnClicked.
                    EventTrigger trigger = ori.Current.Value.gameObject.GetComponent<EventTrigger>();
                    if (trigger == null)
                    {
                        trigger = ori.Current.Value.gameObject.AddComponent<EventTrigger>();
                    }

                    WindowEventListener listener = WindowEventListener.Get(trigger.gameObject);
                    listener.onImageEntered = OnEnter;
                    listener.onImageExited = OnExit;
                    listener.onImageClicked = OnClicked;

                    _RegisterEventTrigger(trigger, EventTriggerType.PointerEnter, listener.UIImageEnter);
                    _RegisterEventTrigger(trigger, EventTriggerType.PointerExit, listener.UIImageExit);
                    _RegisterEventTrigger(trigger, EventTriggerType.PointerClick, listener.UIImageClick);
                }
            }

            // Toggles, sliders, scrollbars and inputs use their own UnityEvents, not an
            // EventTrigger. Inputs report on onEndEdit, so OnInputSubmit fires whenever editing
            // ends, not only on a submit key.
            if (mControlAll.ContainsKey("Toggle_"))
            {
                Dictionary<string, Toggle> map = (Dictionary<string, Toggle>)mControlAll["Toggle_"];
                foreach (KeyValuePair<string, Toggle> tuple in map)
                {
                    Toggle com = tuple.Value;

                    WindowEventListener listener = WindowEventListener.Get(com.gameObject);
                    listener.onTogglePressed = OnToggle;

                    com.onValueChanged.AddListener(listener.UITogglePressed);
                }
            }

            if (mControlAll.ContainsKey("Slider_"))
            {
                Dictionary<string, Slider> map = (Dictionary<string, Slider>)mControlAll["Slider_"];
                foreach (KeyValuePair<string, Slider> tuple in map)
                {
                    Slider com = tuple.Value;

                    WindowEventListener listener = WindowEventListener.Get(com.gameObject);
                    listener.onSliderChanged = OnSlider;

                    com.onValueChanged.AddListener(listener.UISliderChange);
                }
            }

            if (mControlAll.ContainsKey("Scrollbar_"))
            {
                Dictionary<string, Scrollbar> map = (Dictionary<string, Scrollbar>)mControlAll["Scrollbar_"];
                foreach (KeyValuePair<string, Scrollbar> tuple in map)
                {
                    Scrollbar com = tuple.Value;

                    WindowEventListener listener = WindowEventListener.Get(com.gameObject);
                    listener.onScrollbarChanged = OnScrollbar;

                    com.onValueChanged.AddListener(listener.UIScrollbarChange);
                }
            }

            if (mControlAll.ContainsKey("Input_"))
            {
                Dictionary<string, InputField> map = (Dictionary<string, InputField>)mControlAll["Input_"];
                foreach (KeyValuePair<string, InputField> tuple in map)
                {
                    InputField com = tuple.Value;

                    WindowEventListener listener = WindowEventListener.Get(com.gameObject);
                    listener.onInputSubmited = OnInputSubmit;

                    com.onEndEdit.AddListener(listener.UIInputSubmit);
                }
            }

            // Subscribes this window to Spine's AnimationState Start and Complete. Those events
            // hand a TrackEntry to the UISpine methods, which forward to OnSpineCallback.
            if (mControlAll.ContainsKey("Spine_"))
            {
                Dictionary<string, SkeletonGraphic> map = (Dictionary<string, SkeletonGraphic>)mControlAll["Spine_"];
                foreach (KeyValuePair<string, SkeletonGraphic> tuple in map)
                {
                    Spine.AnimationState state = tuple.Value.AnimationState;
                    state.Start += UISpineAniStart;
                    state.Complete += UISpineAniComplete;
                }
            }
        }

        /// <summary>
        /// Trigger lists are cleared wholesale, removing any entries the prefab already had.
        /// GetComponent&lt;EventTrigger&gt; is assumed to find the trigger that RegisterUIEvent
        /// attached to every button and "IImage_" image.
        /// </summary>
        protected void UnregisterUIEvent()
        {
            if (mControlAll.ContainsKey("IImage_"))
            {
                Dictionary<string, Image> map = (Dictionary<string, Image>)mControlAll["IImage_"];
                foreach (KeyValuePair<string, Image> tuple in map)
                {
                    EventTrigger trigger = tuple.Value.gameObject.GetComponent<EventTrigger>();
                    trigger.triggers.Clear();
                }
            }

            if (mControlAll.ContainsKey("Button_"))
            {
                Dictionary<string, Button> map = (Dictionary<string, Button>)mControlAll["Button_"];
                foreach (KeyValuePair<string, Button> tuple in map)
                {
                    EventTrigger trigger = tuple.Value.gameObject.GetComponent<EventTrigger>();
                    trigger.triggers.Clear();
                }
            }

            if (mControlAll.ContainsKey("Toggle_"))
            {
                Dictionary<string, Toggle> map = (Dictionary<string, Toggle>)mControlAll["Toggle_"];
                foreach (KeyValuePair<string, Toggle> tuple in map)
                {
                    // RemoveAllListeners drops only listeners added from code, so persistent ones
                    // set up on the prefab in the editor stay attached.
                    Toggle com = tuple.Value;
                    com.onValueChanged.RemoveAllListeners();
                }
            }

            if (mControlAll.ContainsKey("Slider_"))
            {
                Dictionary<string, Slider> map = (Dictionary<string, Slider>)mControlAll["Slider_"];
                foreach (KeyValuePair<string, Slider> tuple in map)
                {
                    Slider com = tuple.Value;
                    com.onValueChanged.RemoveAllListeners();
                }
            }

            if (mControlAll.ContainsKey("Scrollbar_"))
            {
                Dictionary<string, Scrollbar> map = (Dictionary<string, Scrollbar>)mControlAll["Scrollbar_"];
                foreach (KeyValuePair<string, Scrollbar> tuple in map)
                {
                    Scrollbar com = tuple.Value;
                    com.onValueChanged.RemoveAllListeners();
                }
            }

            if (mControlAll.ContainsKey("Input_"))
            {
                Dictionary<string, InputField> map = (Dictionary<string, InputField>)mControlAll["Input_"];
                foreach (KeyValuePair<string, InputField> tuple in map)
                {
                    InputField com = tuple.Value;
                    com.onEndEdit.RemoveAllListeners();

                }
            }

            // ClearTracks stops every animation on the skeleton; it does not remove the Start and
            // Complete subscriptions added in RegisterUIEvent.
            if (mControlAll.ContainsKey("Spine_"))
            {
                Dictionary<string, SkeletonGraphic> map = (Dictionary<string, SkeletonGraphic>)mControlAll["Spine_"];
                foreach (KeyValuePair<string, SkeletonGraphic> tuple in map)
                {
                    Spine.AnimationState state = tuple.Value.AnimationState;
                    state.ClearTracks();
                }
            }
        }

        /// <summary>
        /// Adds a completion event at the end of each controller clip that has no events of its
        /// own. At the clip's length, Unity calls a method named "AniPlayCompleted" on the
        /// animator's object and passes the clip name. AniEventListener's onCompleted is set to
        /// OnAniCompleted, so OnAniCompleted receives that name. A clip that already has any event,
        /// including one added by an earlier open of the window, gets none, so it never reports
        /// completion this way.
        /// </summary>
        private void RegisterAnimationEvent()
        {
            if (mAnim == null)
            {
                return;
            }

            AniEventListener listener = AniEventListener.Get(mWndObject);
            listener.onCompleted = OnAniCompleted;
            RuntimeAnimatorController controller = mAnim.runtimeAnimatorController;
            AnimationClip[] clips = controller.animationClips;
            for (int i = 0; i < clips.Length; i++)
            {
                if (clips[i].events.Length == 0)
                {
                    AnimationEvent evt = new AnimationEvent();
                    // Timing the event at clips[i].length places it on the final frame; a
                    // 1.5-second clip fires it at time 1.5.
                    evt.time = clips[i].length;
                    evt.stringParameter = clips[i].name;
                    evt.functionName = "AniPlayCompleted";
                    clips[i].AddEvent(evt);
                }
            }
        }

        /// <summary>
        /// Start handler for every "Spine_" skeleton; passes the started animation with isStart
        /// true.
        /// </summary>
        public void UISpineAniStart(TrackEntry trackEntry)
        {
            OnSpineCallback(trackEntry.Animation, true);
        }

        /// <summary>
        /// Complete handler; Spine raises it each time an animation finishes a loop, and
        /// OnSpineCallback gets isStart false.
        /// </summary>
        public void UISpineAniComplete(TrackEntry trackEntry)
        {
            OnSpineCallback(trackEntry.Animation, false);
        }
    }
}
