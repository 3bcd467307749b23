/*
 * Drives the game without a screen. Main builds the launcher objects in code, then reads commands
 * from standard input one line at a time. Run turns each command into simulated input, messages or
 * frames of 1/60 s. Tap, TypeText and Show walk the active object tree through ActiveObjects and
 * Collect, and spawn keeps its instances in s_spawned so Show can print them. Reading stops at end
 * of input or once Engine reports that the game has quit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using JALMEDEX;
using drarebex;
using Spine.Unity;

/// <summary>
/// The start: builds in code what the launcher scene holds in Unity, then runs frames of 1/60 s
/// and reads one command a line from standard input (see README).
/// </summary>
public static class Program
{
    /// <summary>
    /// Every command advances time in steps of this size, and wait turns its seconds into a count
    /// of these steps.
    /// </summary>
    private const float FrameTime = 1f / 60f;

    // What `spawn` made, shown by `show`.
    private static readonly List<GameObject> s_spawned = new List<GameObject>();

    public static void Main()
    {
        // The invariant culture makes float.Parse in wait and the "0.##" formats in Place use a
        // dot as the decimal separator whatever the machine's locale.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        // UTF-8 output keeps non-ASCII text from labels and input fields readable in the printed
        // lines.
        Console.OutputEncoding = Encoding.UTF8;
        BuildLauncherScene();

        string line;
        // The quit check comes first, so no further line is read once a command such as quit has
        // ended the game.
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with '#' are skipped without echo, so command scripts
            // can carry their own comments.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            // Each command is echoed with a "> " prefix before its own output, so the log shows
            // which command printed what.
            Console.WriteLine("> " + line);
            Run(line);
        }
        // Input ran out without a quit command, so the game is ended the same way the quit command
        // does it, with Application.Quit and one frame.
        if (!Engine.HasQuit)
        {
            Application.Quit();
            Engine.RunFrame(FrameTime);
        }
    }

    // The launcher scene: GameLancher with its LogPanel, the GameManager object, the sprites and the ads.
    private static void BuildLauncherScene()
    {
        GameObject manager = new GameObject("GameManager");
        manager.tag = "GameManager";

        GameObject sprites = new GameObject("SpriteManager");
        SpriteManager sm = sprites.AddComponent<SpriteManager>();
        // Sized to what the data indexes: background ids of DATA_LEVEL, skin icons, digits.
        Fill(sm.m_bgBottom_spList, "bgBottom", 3);
        Fill(sm.m_bgTop_spList, "bgTop", 4);
        Fill(sm.m_levelIcon_spList, "levelIcon", 4);
        Fill(sm.m_levelClickIcon_spList, "levelClickIcon", 4);
        Fill(sm.m_roleIcon_spList, "roleIcon", 4);
        Fill(sm.m_roleClickIcon_spList, "roleClickIcon", 4);
        Fill(sm.m_skin_btnList1, "skinBtn1", 3);
        Fill(sm.m_skin_btnList2, "skinBtn2", 3);
        Fill(sm.m_combo_spList, "combo", 10);
        sm.m_shadow = new Sprite("shadow");
        sm.m_coin1 = new Sprite("coin1");
        sm.m_coin2 = new Sprite("coin2");
        sm.m_lockLevelSp = new Sprite("lockLevel");
        sm.m_skin_sel1 = new Sprite("skinSel1");
        sm.m_skin_sel2 = new Sprite("skinSel2");
        sm.m_skin_use1 = new Sprite("skinUse1");
        sm.m_skin_use2 = new Sprite("skinUse2");
        sm.m_skin_buy1 = new Sprite("skinBuy1");
        sm.m_skin_buy2 = new Sprite("skinBuy2");
        sm.m_task_receive = new Sprite("taskReceive");
        sm.m_task_uncollected = new Sprite("taskUncollected");

        GameObject ads = new GameObject("AdMng");
        ads.AddComponent<AdMng>();
        ads.AddComponent<AdLauncher>();
        // The ad networks, stand-ins named as in AdConfig, in the order they are tried.
        foreach (string network in new[] { "Fb", "Google", "U3d" })
        {
            AdMng.Instence.appendAdInst(AdNetwork.Create(network));
        }

        GameObject lancher = new GameObject("GameLancher");
        GameObject logPanel = new GameObject("LogPanel");
        logPanel.transform.SetParent(lancher.transform, false);
        lancher.AddComponent<GameLancher>().LogPanel = logPanel;
    }

    /// <summary>
    /// Adds count sprites named by the prefix and the index, so Fill(list, "combo", 10) appends
    /// combo0 through combo9. Level reads the background lists by the level's ids, so those ids
    /// must stay below these counts.
    /// </summary>
    private static void Fill(List<Sprite> list, string name, int count)
    {
        for (int i = 0; i < count; ++i)
        {
            list.Add(new Sprite(name + i));
        }
    }

    /// <summary>
    /// Runs up to count frames but stops early once the game has quit, so a long wait does not keep
    /// ticking a stopped engine.
    /// </summary>
    private static void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.HasQuit; ++i)
        {
            Engine.RunFrame(FrameTime);
        }
    }

    private static void Run(string line)
    {
        // Empty entries are dropped so repeated spaces don't make blank arguments. The line was
        // trimmed and is not empty, so parts[0] always exists.
        string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // rest is everything after the first space, trimmed, with inner spaces kept; "wait 0.5"
        // gives "0.5".
        string rest = parts.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : "";
        switch (parts[0])
        {
            case "wait":
                // Seconds are rounded to whole frames: "wait 0.5" is 0.5 / (1/60) = 30 frames, and
                // "wait 0.01" is 0.6, which rounds up to 1 frame.
                Frames((int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / FrameTime));
                break;
            case "tap":
                Tap(rest);
                break;
            case "type":
                // The field name is the first argument and the text is the rest of the line after
                // it, spaces kept: "type Name hello world" gives field Name and text "hello
                // world".
                TypeText(parts[1], parts.Length > 2 ? rest.Substring(parts[1].Length).Trim() : "");
                break;
            case "press":
                // press holds button 0 at the screen centre and release lets it go, each followed
                // by one frame. Unlike tap, they only change the button state and send no UI
                // pointer events.
                Engine.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
                Engine.SetMouseButton(0, true);
                Frames(1);
                break;
            case "release":
                Engine.SetMouseButton(0, false);
                Frames(1);
                break;
            case "key":
                // Key names parse case-insensitively against KeyCode, so "key escape" gives
                // KeyCode.Escape.
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                Frames(1);
                break;
            case "send":
                Send(parts);
                break;
            case "spawn":
                // The path is relative to a Resources folder.
                GameObject prefab = Resources.Load(rest) as GameObject;
                if (prefab == null)
                {
                    Console.WriteLine("no prefab " + rest);
                    break;
                }
                s_spawned.Add(UnityEngine.Object.Instantiate(prefab));
                break;
            case "java":
                Java(parts);
                break;
            case "ads":
                // Only the exact form "ads fill on" turns fill on; any other arguments, including
                // none, turn it off.
                AdNetwork.Fill = parts.Length > 2 && parts[1] == "fill" && parts[2] == "on";
                break;
            case "ad":
                EPlayResult result;
                // The argument gets the "e_" prefix and matches case-insensitively, so "ad
                // Complete" is looked up as e_Complete against EPlayResult.
                if (!Enum.TryParse("e_" + rest, true, out result))
                {
                    Console.WriteLine("ad ends as complete, skip or problem");
                }
                else if (!AdNetwork.End(result))
                {
                    Console.WriteLine("no ad is showing");
                }
                break;
            case "network":
                // "network off" makes the internet unreachable; any other word restores a local
                // network connection.
                Engine.InternetReachability = parts[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                break;
            case "show":
                Show();
                break;
            case "quit":
                // One frame runs after Application.Quit, the same as on the end-of-input path in
                // Main.
                Application.Quit();
                Frames(1);
                break;
            default:
                Console.WriteLine("unknown command " + parts[0]);
                break;
        }
    }

    // Active objects depth first, roots in creation order, so a later one is drawn on top.
    private static List<GameObject> ActiveObjects()
    {
        List<GameObject> all = new List<GameObject>();
        foreach (GameObject root in Engine.Roots())
        {
            Collect(root.transform, all);
        }
        return all;
    }

    /// <summary>
    /// An inactive object is skipped together with its whole subtree, because its children are
    /// never visited. Active children are added in child order after their parent.
    /// </summary>
    private static void Collect(Transform t, List<GameObject> all)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        all.Add(t.gameObject);
        for (int i = 0; i < t.childCount; ++i)
        {
            Collect(t.GetChild(i), all);
        }
    }

    private static void Tap(string name)
    {
        // "A/B" names B under an object named A, for controls that share a name.
        GameObject target = null;
        // The loop keeps the last match rather than the first, so among controls with the same
        // name the one drawn on top is tapped. Only objects with a Graphic that takes raycasts
        // count.
        foreach (GameObject go in ActiveObjects())
        {
            Graphic graphic = go.GetComponent<Graphic>();
            if (Named(go, name) && graphic != null && graphic.raycastTarget)
            {
                target = go;
            }
        }
        if (target == null)
        {
            Console.WriteLine("no active object " + name + " to tap");
            return;
        }

        // The screen point comes from the front UI camera; without that camera the tap lands at
        // the screen origin.
        Camera cam = Singleton<UIManager>.Instance.UICamera_Front;
        Vector3 screen = cam != null ? cam.WorldToScreenPoint(target.transform.position) : Vector3.zero;
        PointerEventData data = new PointerEventData();
        data.position = screen;
        Engine.SetMousePosition(screen);
        Engine.SetMouseButton(0, true);
        // Pointer-down runs while the button is held for one frame, then pointer-up and click
        // follow the release, and a second frame lets handlers react. ExecuteHierarchy sends each
        // event to the nearest object up the parent chain that handles it, so tapping a label
        // inside a button reaches the button.
        ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
        Frames(1);
        Engine.SetMouseButton(0, false);
        ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
        Frames(1);
    }

    /// <summary>
    /// The last name must be the object's own name, and each earlier name may match any ancestor
    /// above the previous match, not only the direct parent. For "Panel/Ok", an object Ok inside
    /// Dialog inside Panel matches: Ok matches itself, then the search climbs from Dialog up to
    /// Panel.
    /// </summary>
    private static bool Named(GameObject go, string path)
    {
        string[] names = path.Split('/');
        Transform t = go.transform;
        for (int i = names.Length - 1; i >= 0; --i)
        {
            // The condition i < names.Length - 1 stops the last name from climbing, so only the
            // earlier names search upward.
            while (t != null && t.name != names[i] && i < names.Length - 1)
            {
                t = t.parent;
            }
            if (t == null || t.name != names[i])
            {
                return false;
            }
            t = t.parent;
        }
        return true;
    }

    private static void TypeText(string name, string text)
    {
        foreach (GameObject go in ActiveObjects())
        {
            InputField field = go.GetComponent<InputField>();
            if (go.name == name && field != null)
            {
                // Only the first active field with exactly this name gets the text through
                // EndEdit. "A/B" paths are not matched here.
                field.EndEdit(text);
                return;
            }
        }
        Console.WriteLine("no input field " + name);
    }

    private static void Send(string[] parts)
    {
        // GameObject.Find returns only active objects. The "(Clone)" fallback reaches instances
        // whose name Instantiate suffixed, such as those made by spawn.
        GameObject go = GameObject.Find(parts[1]) ?? GameObject.Find(parts[1] + "(Clone)");
        if (go == null)
        {
            Console.WriteLine("no active object " + parts[1]);
            return;
        }
        // An optional fourth word is passed as the single string argument; with three words the
        // message gets null.
        go.SendMessage(parts[2], parts.Length > 3 ? parts[3] : null);
    }

    private static void Java(string[] parts)
    {
        // The proxy is looked up by method name, and every remaining word becomes a string
        // argument, so "java onResult ok 3" calls onResult with "ok" and "3".
        AndroidJavaProxy proxy = Engine.LastProxyWith(parts[1]);
        if (proxy == null)
        {
            Console.WriteLine("no proxy answers " + parts[1]);
            return;
        }
        object[] args = new object[parts.Length - 2];
        Array.Copy(parts, 2, args, 0, args.Length);
        proxy.Invoke(parts[1], args);
    }

    // Every active window on the canvases with what it shows, then the GUI labels.
    private static void Show()
    {
        UIManager ui = Singleton<UIManager>.Instance;
        // Windows are the direct children of the back, front and overall canvases, taken in that
        // order. An inactive window is skipped with all its contents.
        foreach (GameObject canvas in new[] { ui.UIRoot_Back, ui.UIRoot_Front, ui.UIRoot_Overall })
        {
            if (canvas == null)
            {
                continue;
            }
            for (int i = 0; i < canvas.transform.childCount; ++i)
            {
                Transform wnd = canvas.transform.GetChild(i);
                if (!wnd.gameObject.activeSelf)
                {
                    continue;
                }
                Console.WriteLine("[window] " + wnd.name);
                List<GameObject> all = new List<GameObject>();
                Collect(wnd, all);
                foreach (GameObject go in all)
                {
                    // Objects that Describe does not recognise give null and are not printed.
                    string item = Describe(go);
                    if (item != null)
                    {
                        Console.WriteLine("  " + item);
                    }
                }
            }
        }
        foreach (GameObject root in s_spawned)
        {
            if (root == null || !root.activeSelf)
            {
                continue;
            }
            Console.WriteLine("[spawned] " + root.name);
            List<GameObject> all = new List<GameObject>();
            Collect(root.transform, all);
            foreach (GameObject go in all)
            {
                // Spawned objects fall back to Place, so world objects with no UI component still
                // print their position and animation.
                string item = Describe(go) ?? Place(go);
                if (item != null)
                {
                    Console.WriteLine("  " + item);
                }
            }
        }
        foreach (string label in Engine.GuiLabels)
        {
            Console.WriteLine("[label] " + label);
        }
    }

    // A world object's place and its Spine animation (track 0) with the time reached in it.
    private static string Place(GameObject go)
    {
        // UI objects with a RectTransform give null, so only world objects report a position.
        if (go.transform is RectTransform)
        {
            return null;
        }
        Vector3 p = go.transform.position;
        // Coordinates print with up to two decimals, so 1.256 prints as 1.26 and 2.0 as 2.
        string item = go.name + " at (" + p.x.ToString("0.##") + ", " + p.y.ToString("0.##") + ")";
        SkeletonAnimation spine = go.GetComponent<SkeletonAnimation>();
        Spine.TrackEntry entry = spine != null ? spine.state.GetCurrent(0) : null;
        if (entry != null)
        {
            // Only track 0 is read, and a negative time scale adds "backward".
            item += " playing " + entry.Animation.name + " at " + entry.AnimationTime.ToString("0.##") + " s" + (entry.TimeScale < 0 ? " backward" : "");
        }
        return item;
    }

    /// <summary>
    /// The checks run in order and the first match wins: a non-empty Text, then InputField, Toggle,
    /// Slider, Scrollbar and Button. A Text with empty text falls through to the later checks, and
    /// an object with both a Button and a non-empty Text prints as text.
    /// </summary>
    private static string Describe(GameObject go)
    {
        Text text = go.GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(text.text))
        {
            return go.name + ": \"" + text.text + "\"";
        }
        InputField input = go.GetComponent<InputField>();
        if (input != null)
        {
            return go.name + " [input]: \"" + input.text + "\"";
        }
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null)
        {
            return go.name + " [toggle]: " + (toggle.isOn ? "on" : "off");
        }
        Slider slider = go.GetComponent<Slider>();
        if (slider != null)
        {
            // Values print with up to three decimals in invariant format, so 0.12345 prints as
            // 0.123.
            return go.name + " [slider]: " + slider.value.ToString("0.###", CultureInfo.InvariantCulture);
        }
        Scrollbar bar = go.GetComponent<Scrollbar>();
        if (bar != null)
        {
            return go.name + " [scrollbar]: " + bar.value.ToString("0.###", CultureInfo.InvariantCulture);
        }
        Button button = go.GetComponent<Button>();
        if (button != null)
        {
            return go.name + " [button]";
        }
        return null;
    }
}
