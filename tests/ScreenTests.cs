/*
 * Plays the game's screens through PlayRunner, a scripted player that runs text commands such as
 * wait, tap, type, key, show, network and java and returns everything the game printed. The
 * helpers split that output into the blocks printed by each "show" and count text in them. Saved
 * state is read back from PrefsText as JSON, and SetPrefs seeds it before a run. A later Run on
 * the same runner starts from the prefs the earlier run saved, so a test can check what survives a
 * restart.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The screens, each played through the start program as a player would: what the screens
    /// show, what the phone and the speakers get, what is saved.
    /// </summary>
    public class ScreenTests
    {
        // Home after the daily task window that opens at start has been closed.
        static readonly string[] Home = { "wait 2.5", "tap Button_OK", "wait 0.6" };
        // The four start tasks (ids 0-3 of DATA_TASK), all finished but not claimed.
        const string AllFinished = "0/1/0#1/10/0#2/1/0#3/3/0";
        /// <summary>
        /// Invariant culture gives the "MM/dd/yyyy HH:mm:ss" form, the same form as the fixed past
        /// date used in DailyTasks. Stamping tasks with it marks them as already dealt today.
        /// </summary>
        static string Today => DateTime.Now.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Prepends the Home steps, so the given commands start on the home screen after the task
        /// window has closed.
        /// </summary>
        static string FromHome(PlayRunner run, params string[] commands) => run.Run(Home.Concat(commands).ToArray());

        // What each "show" printed, in order.
        static List<string> Shows(string output) =>
            ("\n" + output).Split("\n> ").Where(part => part.StartsWith("show")).ToList();

        /// <summary>
        /// Counts non-overlapping matches from how much text Replace removes: "abab" with "ab"
        /// gives (4 - 0) / 2 = 2. The what argument must not be empty.
        /// </summary>
        static int Count(string text, string what) => (text.Length - text.Replace(what, "").Length) / what.Length;

        /// <summary>
        /// Reads a data table from the build output folder and returns its "Property" element,
        /// which the callers treat as an array of rows.
        /// </summary>
        static JsonElement Table(string name) =>
            JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "GameData", name + ".json"))).RootElement.GetProperty("Property");

        [Fact]
        public void Start()
        {
            PlayRunner run = new PlayRunner();
            string output = run.Run("wait 2.5", "show");
            // IndexOf gives -1 for a call that was never made. Comparing the positions with their
            // sorted copy checks that the SDK calls came in this order.
            int[] calls = new[] { "initSdk()", ".initPer()", ".Privacy_Dialog(", ".init(" }.Select(c => output.IndexOf(c)).ToArray();
            Assert.True(calls.All(i => i >= 0) && calls.SequenceEqual(calls.OrderBy(i => i)), output);
            string home = Shows(output)[0];
            string id = UnityEngine.SystemInfo.deviceUniqueIdentifier;
            // Math.Min keeps Substring in range when the device id is shorter than five
            // characters.
            Assert.Contains("Input_Name [input]: \"Pl_" + id.Substring(0, Math.Min(5, id.Length)) + "\"", home);
            Assert.Contains("Text_coinCount: \"0\"", home);
            Assert.Contains("[window] WndTask(Clone)", home);

            PlayRunner claimed = new PlayRunner();
            // Every task carries 1 in its last field and the list is stamped today, so the task
            // window stays shut. The coin count shows with a thousands separator.
            claimed.SetPrefs(("Data_Task_List", "0/1/1#1/10/1#2/1/1#3/3/1"), ("Data_Task_Time", Today), ("Data_Player_Coin", "1234"));
            home = Shows(claimed.Run("wait 2.5", "show"))[0];
            Assert.Contains("Text_coinCount: \"1,234\"", home);
            Assert.DoesNotContain("WndTask", home);
        }

        [Fact]
        public void Rename()
        {
            PlayRunner run = new PlayRunner();
            Assert.Contains("Input_Name [input]: \"Bob\"", Shows(run.Run("wait 1.5", "type Input_Name Bob", "type Input_Name", "show"))[0]);
            // The second Run starts again from the saved prefs, so the typed name must have been
            // stored.
            Assert.Contains("Input_Name [input]: \"Bob\"", Shows(run.Run("wait 1.5", "show"))[0]);
        }

        [Fact]
        public void Settings()
        {
            PlayRunner run = new PlayRunner();
            // The first show comes straight after Return, while the settings window is still up.
            // The second comes 0.4 seconds later, when it has closed.
            List<string> shows = Shows(run.Run("wait 1.5", "tap Button_setting", "tap Toggle_music", "tap Toggle_sound",
                "tap Button_Return", "show", "wait 0.4", "show"));
            Assert.Contains("Toggle_music [toggle]: off", shows[0]);
            Assert.Contains("Toggle_sound [toggle]: off", shows[0]);
            Assert.DoesNotContain("WndSetting", shows[1]);
            Assert.Contains("\"SettingMusic\": 0", run.PrefsText);
            Assert.Contains("\"SettingSound\": 0", run.PrefsText);

            // After a restart the coin flight of a finished task is heard muted.
            run.SetPrefs(("Data_Task_List", AllFinished), ("Data_Task_Time", Today));
            string output = run.Run("wait 4");
            Assert.Contains("[audio] jinbishouji (muted)", output);
            // The trailing newline matches only unmuted plays, since a muted play is followed by "
            // (muted)".
            Assert.DoesNotContain("[audio] jinbishouji\n", output);
        }

        [Fact]
        public void LevelSelect()
        {
            int levels = Table("DATA_LEVEL").GetArrayLength();
            // A fresh save is used, so only SelectLevel0 can be tapped. The tap on SelectLevel1
            // and the tap on the last item are refused.
            string output = FromHome(new PlayRunner(), "tap Button_singleplay", "show",
                "tap SelectLevel1/Button_Level_Item", "tap SelectLevel" + levels + "/Button_Level_Item",
                "tap SelectLevel0/Button_Level_Item", "wait 1.4", "show", "wait 1.5", "show");
            List<string> shows = Shows(output);
            // Items run from SelectLevel0 to SelectLevel{levels}, so a table of 10 levels gives 11
            // buttons.
            Assert.Equal(levels + 1, Count(shows[0], "Button_Level_Item [button]"));
            Assert.Contains("no active object SelectLevel1/Button_Level_Item to tap", output);
            Assert.Contains("no active object SelectLevel" + levels + "/Button_Level_Item to tap", output);
            Assert.Contains("[window] WndLoading(Clone)", shows[1]);
            Assert.Contains("[window] WndHud(Clone)", shows[2]);
            Assert.DoesNotContain("WndHome", shows[2]);
            Assert.DoesNotContain("WndLoading", shows[2]);
        }

        [Fact]
        public void DailyTasks()
        {
            PlayRunner run = new PlayRunner();
            run.SetPrefs(("Data_Task_List", "0/1/0#1/0/0#2/0/0#3/0/0"), ("Data_Task_Time", Today));
            // At 2.5 seconds the task shows 1/1 but the coin flight has not landed. Two seconds
            // later the 10 coins are added, then the task window is reopened.
            string output = run.Run("wait 2.5", "show", "wait 2", "show", "tap Button_OK", "wait 0.4", "tap Button_task", "wait 1.5", "show");
            List<string> shows = Shows(output);
            Assert.Contains("Text_coinCount: \"0\"", shows[0]);
            Assert.Contains("Text_Progress1: \"1/1\"", shows[0]);
            Assert.Contains("[audio] jinbishouji", output);
            Assert.Contains("Text_coinCount: \"10\"", shows[1]);
            Assert.Equal(4, Count(shows[2], "Text_taskdesc"));
            Assert.Contains("\"Data_Player_Coin\": \"10\"", run.PrefsText);
            // Claiming sets the last field of task 0 from 0 to 1. The other tasks are left as they
            // were.
            Assert.Contains("\"Data_Task_List\": \"0/1/1#1/0/0#2/0/0#3/0/0\"", run.PrefsText);

            // A later day: the claimed task is replaced from 04:00 on, the others keep their progress.
            run.SetPrefs(("Data_Task_Time", "01/01/2020 10:00:00"), ("Data_Player_CurLevel", 2));
            // The task time is moved back to a past day, and a short run lets the start code check
            // it.
            run.Run("wait 0.1");
            string tasks = JsonDocument.Parse(run.PrefsText).RootElement.GetProperty("Data_Task_List").GetString();
            // The result depends on the wall clock. From 04:00 the claimed slot is dealt again as
            // id 0, 4, 5 or 6 with fresh fields. Before 04:00 the list is kept with task 0 still
            // claimed.
            Assert.Matches(DateTime.Now.Hour >= 4 ? "^[0456]/0/0#1/0/0#2/0/0#3/0/0$" : "^0/1/1#", tasks);
        }

        [Fact]
        public void Skins()
        {
            // Skins in DATA_SKIN order: 0 default, 1 coins (200), 2 ads (3), 3 level (2).
            PlayRunner run = new PlayRunner();
            run.SetPrefs(("Data_Player_Coin", "250"));
            // With 250 coins, buying skin 1 for 200 leaves 50. Selecting skin 0 again moves the
            // in-use label back to it. One ad step shows (1/3), and the level-locked skin opens
            // level select.
            List<string> shows = Shows(FromHome(run, "tap Button_skin", "wait 1.2", "show",
                "tap ItemSkinBtn1/Button_SkinBtn", "show", "tap Button_Select", "show",
                "tap ItemSkinBtn0/Button_SkinBtn", "show", "tap Button_Select", "show",
                "tap ItemSkinBtn2/Button_SkinBtn", "tap Button_Select", "show",
                "tap ItemSkinBtn3/Button_SkinBtn", "tap Button_Select", "wait 1.5", "show"));
            Assert.Contains("Text_NeedMove: \"使用中\"", shows[0]);
            Assert.Contains("Text_Coin: \"200\"", shows[1]);
            Assert.Contains("Text_coinCount: \"50\"", shows[2]);
            Assert.Contains("Text_NeedMove: \"使用中\"", shows[2]);
            Assert.Contains("Text_NeedMove: \"选择\"", shows[3]);
            Assert.Contains("Text_NeedMove: \"使用中\"", shows[4]);
            Assert.Contains("Text_Ads: \"(1/3)\"", shows[5]);
            Assert.Contains("[window] WndSelectLevel(Clone)", shows[6]);
            Assert.DoesNotContain("WndSkin", shows[6]);
            Assert.Contains("qishi/1", run.PrefsText);
            Assert.Contains("\"Data_Skin_Current\": \"yuanshiren\"", run.PrefsText);

            // Too few coins: the purchase goes to level select to earn them.
            PlayRunner poor = new PlayRunner();
            // A fresh save has 0 coins, so the 200-coin purchase opens level select, and no coins
            // are taken and nothing is saved for that skin.
            string show = Shows(FromHome(poor, "tap Button_skin", "wait 1.2", "tap ItemSkinBtn1/Button_SkinBtn",
                "tap Button_Select", "wait 1.5", "show"))[0];
            Assert.Contains("[window] WndSelectLevel(Clone)", show);
            Assert.Contains("Text_coinCount: \"0\"", show);
            Assert.DoesNotContain("qishi/1", poor.PrefsText);
        }

        [Fact]
        public void Reset()
        {
            PlayRunner run = new PlayRunner();
            // Escape clears every "Data_" key from the saved prefs but leaves the screen as it
            // was. The name only falls back to the "Pl_" default on the next run.
            string show = Shows(run.Run("wait 1.5", "type Input_Name Bob", "key Escape", "show"))[0];
            Assert.Contains("Input_Name [input]: \"Bob\"", show);
            Assert.DoesNotContain("Data_", run.PrefsText);
            Assert.Contains("Input_Name [input]: \"Pl_", Shows(run.Run("wait 1.5", "show"))[0]);
        }

        [Fact]
        public void HomeExtras()
        {
            // Grade is tapped once with the network off, which shows a message, and once with it
            // on, which shows none. The customer-service and exit buttons reach Java. After the
            // "java ExtGame" callback the home screen is still shown.
            string output = FromHome(new PlayRunner(), "tap Button_onlineplay", "show", "tap Button_Return",
                "network off", "tap Button_grade", "show", "tap Button_Return", "network on", "tap Button_grade", "show",
                "tap Button_Kefu", "tap Button_Exit", "show", "java ExtGame", "wait 0.1", "show");
            List<string> shows = Shows(output);
            Assert.Contains("[window] WndOnlineMode(Clone)", shows[0]);
            Assert.DoesNotContain("WndOnlineMode", shows[1]);
            Assert.Contains("Text_Msg: \"网络不可用\"", shows[1]);
            Assert.DoesNotContain("WndMsg", shows[2]);
            Assert.Contains("[java] com.u3d.dramenex.unityAndroid.Views.Unity1Android.ContactUs()", output);
            Assert.Contains("[java] com.example.vivo.UnityAndroid.Exit(", output);
            Assert.Contains("[window] WndHome(Clone)", shows[3]);
            // Exactly four shows were issued, so no other output block was taken for one.
            Assert.Equal(4, shows.Count);
        }

        [Fact]
        public void TapEffect()
        {
            List<string> shows = Shows(FromHome(new PlayRunner(), "tap Button_setting", "wait 0.4", "show",
                "tap Toggle_music", "show", "wait 0.2", "show"));
            // A tap effect is still there 0.4 seconds after its tap but gone 0.6 seconds after it.
            // That is why the counts go 1, 2, 1.
            Assert.Equal(1, Count(shows[0], "[window] click_fang da(Clone)"));
            Assert.Equal(2, Count(shows[1], "[window] click_fang da(Clone)"));
            Assert.Equal(1, Count(shows[2], "[window] click_fang da(Clone)"));
        }

        [Fact]
        public void Audio()
        {
            // Four coin flights end on the same frame; only three of one sound play at once.
            PlayRunner run = new PlayRunner();
            run.SetPrefs(("Data_Task_List", AllFinished), ("Data_Task_Time", Today));
            string output = run.Run("wait 4");
            // All four finished tasks pay out on the same frame, yet only three unmuted plays of
            // the sound are logged.
            Assert.Equal(3, Count(output, "[audio] jinbishouji\n"));
            // The four start rewards come to 80 coins.
            Assert.Contains("\"Data_Player_Coin\": \"80\"", run.PrefsText);
        }

        [Fact]
        public void LocalisedLabels()
        {
            PlayRunner run = new PlayRunner();
            List<string> shows = Shows(run.Run("wait 1.5", "show", "tap Button_setting", "show"));
            int language = JsonDocument.Parse(run.PrefsText).RootElement.GetProperty("SettingLanguage").GetInt32();
            // Looks up the row whose string ID matches and reads the EN column when the saved
            // language is 1, otherwise the CN column.
            Func<string, string> text = id => Table("DATA_TEXT").EnumerateArray().First(row => row.GetProperty("ID").GetString() == id)
                .GetProperty(language == 1 ? "EN" : "CN").GetString();
            Assert.Contains("Label: \"" + text("1") + "\"", shows[0]);
            Assert.Contains("Title: \"" + text("3") + "\"", shows[1]);
            Assert.Contains("Labelmusic: \"" + text("18") + "\"", shows[1]);
        }

        [Fact]
        public void LoadingAndFrameCounter()
        {
            // At 1.1 seconds no window is up yet. At 1.4 seconds home has opened. By 2.4 seconds
            // the frame counter label reads 60.
            List<string> shows = Shows(new PlayRunner().Run("wait 1.1", "show", "wait 0.3", "show", "wait 1", "show"));
            Assert.DoesNotContain("[window]", shows[0]);
            Assert.Contains("[window] WndHome(Clone)", shows[1]);
            Assert.Contains("[label] FPS: 60", shows[2]);
        }
    }
}
