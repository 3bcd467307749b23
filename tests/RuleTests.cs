/*
 * Runs game classes inside the test process rather than through the start program. Every test
 * class derives from EngineTest, whose constructor points saves at a per-process folder, resets
 * the engine and loads the property tables once. The "engine" collection runs these tests one
 * after another, since they share the engine and its singletons. The tests cover timers, the
 * message bus, Helper's JSON, geometry and formatting, prefab screens, player-data rules and level
 * tables, mostly by calling one method and checking the numbers it yields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JALMEDEX;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// In-process tests share the engine stand-in, so they run one at a time on a fresh engine.
    /// </summary>
    [CollectionDefinition("engine", DisableParallelization = true)]
    public class EngineCollection
    {
    }

    [Collection("engine")]
    public abstract class EngineTest
    {
        /// <summary>
        /// Static, so the tables load for the first test built in the process, and later tests read
        /// the same PropertyManager instance without loading them again.
        /// </summary>
        private static bool s_tablesLoaded;

        protected EngineTest()
        {
            // The folder is keyed by process id, so saves made here stay apart from PlayRunner's
            // folders and from other test processes.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH",
                Path.Combine(Path.GetTempPath(), "climber-tests-" + Environment.ProcessId));
            // Reset before each test so that objects and frames from the previous test don't carry
            // over.
            Engine.Reset();
            if (!s_tablesLoaded)
            {
                Singleton<PropertyManager>.Instance.Init();
                s_tablesLoaded = true;
            }
        }
    }

    public class TimerManagerTests : EngineTest
    {
        [Fact]
        public void OneShotFiresOnceWithItsArguments()
        {
            // A new TimerManager, not the singleton, so no other timers run here.
            TimerManager timers = new TimerManager();
            List<object> got = new List<object>();
            // The trailing arguments reach the callback through its array, so "arg" arrives as
            // param[0].
            timers.AddTimer(1f, false, 0, param => got.Add(param[0]), "arg");
            timers.Update(0.5f);
            Assert.Empty(got);
            // 0.5 plus 0.5 reaches the 1 s delay; the 5 s update that follows must not fire it
            // again.
            timers.Update(0.5f);
            timers.Update(5f);
            Assert.Equal(new object[] { "arg" }, got);
        }

        [Fact]
        public void LoopFiresItsCountThenStops()
        {
            TimerManager timers = new TimerManager();
            int fired = 0;
            // A looping timer with count 3: of six 1 s updates, only the first three fire it.
            timers.AddTimer(1f, true, 3, param => ++fired);
            for (int i = 0; i < 6; ++i)
            {
                timers.Update(1f);
            }
            Assert.Equal(3, fired);
        }

        [Fact]
        public void TimerAddedFromCallbackStartsOnTheNextUpdate()
        {
            TimerManager timers = new TimerManager();
            int inner = 0;
            // The inner timer is added while the outer one fires during the first update.
            timers.AddTimer(1f, false, 0, param => timers.AddTimer(1f, false, 0, p => ++inner));
            timers.Update(1f);
            // The update that added the inner timer doesn't advance it, so it fires only on the
            // second 1 s update.
            Assert.Equal(0, inner);
            timers.Update(1f);
            Assert.Equal(1, inner);
        }
    }

    public class MsgManagerTests : EngineTest
    {
        [Fact]
        public void SendPostAndUnregister()
        {
            MsgManager bus = new MsgManager();
            List<object> got = new List<object>();
            // The int arg comes back boxed, so the lists are compared as objects.
            DelegateMsgHandler handler = msg => got.Add(msg.GetArg("n"));
            bus.Register("hit", handler);

            Message now = new Message("hit");
            now.AddArg("n", 1);
            bus.SendMessage(now);
            Assert.Equal(new object[] { 1 }, got);

            Message later = new Message("hit");
            later.AddArg("n", 2);
            // PostMessage queues the message; nothing arrives until Update, and Update(0f) is
            // enough to deliver it.
            bus.PostMessage(later);
            Assert.Single(got);
            bus.Update(0f);
            Assert.Equal(new object[] { 1, 2 }, got);

            bus.Unregister("hit", handler);
            // After Unregister, sending the same message again adds nothing.
            bus.SendMessage(now);
            Assert.Equal(2, got.Count);
        }
    }

    public class HelperTests : EngineTest
    {
        [Fact]
        public void JsonWritersAreReadBackByTheReaders()
        {
            JsonWriter writer = new JsonWriter();
            writer.WriteObjectStart();
            Helper.WriterJsonValue(ref writer, "v", new Vector3(1.5f, -2f, 3f));
            // A null string is written and read back as null, not as empty text.
            Helper.WriterJsonValue(ref writer, "s", (string)null);
            Helper.WriterJsonValue(ref writer, "i", 42);
            Helper.WriterJsonValue(ref writer, "l", new List<string> { "a", "b" });
            Helper.WriterJsonValue(ref writer, "vl", new List<Vector3> { new Vector3(1, 2, 3), new Vector3(4, 5, 6) });
            // Channels are compared to 3 decimals because colours travel on the 0 to 255 scale
            // shown in the next test.
            Helper.WriterJsonValue(ref writer, "c", new Color(1f, 0.2f, 0f, 0.5f));
            writer.WriteObjectEnd();

            JsonData jd = JsonMapper.ToObject(writer.ToString());
            Assert.Equal(new Vector3(1.5f, -2f, 3f), Helper.GetVector3ByJson(jd["v"]));
            Assert.Null(Helper.GetStringByJson(jd["s"]));
            Assert.Equal(42, Helper.GetIntByJson(jd["i"]));
            Assert.Equal(new List<string> { "a", "b" }, Helper.GetListStringByJson(jd["l"]));
            Assert.Equal(new Vector3(4, 5, 6), Helper.GetListVector3ByJson(jd["vl"])[1]);
            Color c = Helper.GetColorByJson(jd["c"]);
            Assert.Equal(0.2f, c.g, 3);
            Assert.Equal(0.5f, c.a, 3);
        }

        [Fact]
        public void ColourChannelsAreReadOn255Scale()
        {
            // 255 / 255 gives 1 and 51 / 255 gives 0.2.
            JsonData jd = JsonMapper.ToObject("{\"c\":[{\"r\":255,\"g\":0,\"b\":51,\"a\":255}]}");
            Color c = Helper.GetColorByJson(jd["c"]);
            Assert.Equal(1f, c.r, 3);
            Assert.Equal(0.2f, c.b, 3);
        }

        [Fact]
        public void Geometry()
        {
            // A quadratic Bezier at t = 0.5 weights its points 0.25, 0.5 and 0.25: x = 0.5 + 0.5 =
            // 1 and y = 0.5 × 2 = 1.
            Assert.Equal(new Vector3(1f, 1f, 0f), Helper.BezierCurve(Vector3.zero, new Vector3(1f, 2f, 0f), new Vector3(2f, 0f, 0f), 0.5f));

            float x = 0f, y = 0f;
            // The diagonals of the 2 by 2 square cross at (1, 1), which comes back through the ref
            // arguments.
            Assert.True(Helper.getLineIntersection(0, 0, 2, 2, 0, 2, 2, 0, ref x, ref y));
            Assert.Equal(1f, x, 4);
            Assert.Equal(1f, y, 4);
            // Parallel lines never meet.
            Assert.False(Helper.getLineIntersection(0, 0, 2, 0, 0, 1, 2, 1, ref x, ref y));
            // The lines y = x and y = 3 − x meet at (1.5, 1.5), beyond the ends of both segments,
            // so only meetings within the segments count.
            Assert.False(Helper.getLineIntersection(0, 0, 1, 1, 3, 0, 2, 1, ref x, ref y));

            CircleArea a = new CircleArea { o = Vector2.zero, r = 2f };
            // The centres are 5 apart and the radii add to 2 + 3 = 5; touching is not an overlap,
            // but at 4.9 apart it is.
            Assert.False(Helper.Circle(a, new CircleArea { o = new Vector2(5f, 0f), r = 3f }));
            Assert.True(Helper.Circle(a, new CircleArea { o = new Vector2(4.9f, 0f), r = 3f }));

            MeshFilter filter = new GameObject("m").AddComponent<MeshFilter>();
            // Two triangles tile a 3 by 4 rectangle, an area of 12, and doubling the x scale
            // doubles it to 24.
            filter.mesh = new Mesh { vertices = new[] { Vector3.zero, new Vector3(3f, 0f, 0f), new Vector3(0f, 4f, 0f), new Vector3(3f, 4f, 0f) }, triangles = new[] { 0, 1, 2, 1, 3, 2 } };
            Assert.Equal(12f, Helper.CalculateSumArea(filter, Vector3.one), 3);
            Assert.Equal(24f, Helper.CalculateSumArea(filter, new Vector3(2f, 1f, 1f)), 3);
        }

        [Fact]
        public void QuicksortSortsInPlace()
        {
            int[] a = { 5, 3, 9, 3, -1, 0, 7 };
            // The bounds are inclusive indexes; duplicates and negatives sort too.
            Helper.Quicksort(a, 0, a.Length - 1);
            Assert.Equal(new[] { -1, 0, 3, 3, 5, 7, 9 }, a);
        }

        [Fact]
        public void TimeFormat()
        {
            Text text = new GameObject("t").AddComponent<Text>();
            // 3725 s is 1 h, 2 min and 5 s, each part padded to two digits.
            Helper.showTimeFormat(text, 3725f);
            Assert.Equal("01:02:05", text.text);
            Helper.showTimeFormat(text, 0f);
            Assert.Equal("00:00:00", text.text);
        }
    }

    public class ScreenRuleTests : EngineTest
    {
        private static GameObject Spawn(string path)
        {
            return UnityEngine.Object.Instantiate(Resources.Load(path) as GameObject);
        }

        [Fact]
        public void SecondLauncherIsDestroyedBeforeItStarts()
        {
            // The first launcher is added while active and then deactivated, so it holds
            // GameLancher.Instance but never starts.
            GameObject first = new GameObject("GameLancher");
            first.AddComponent<GameLancher>();
            first.SetActive(false);
            GameObject second = new GameObject("GameLancher");
            second.AddComponent<GameLancher>();
            // Console output is captured to check what the frame prints, and restored in finally
            // so that later tests print normally.
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                Engine.RunFrame(1 / 60f);
            }
            finally
            {
                Console.SetOut(console);
            }
            // The second launcher is gone after one frame, and nothing it could have started
            // printed initSdk.
            Assert.True(second == null);
            Assert.DoesNotContain("initSdk", log.ToString());
            Assert.Same(first.GetComponent<GameLancher>(), GameLancher.Instance);
        }

        [Fact]
        public void ItemKeepsItsLayoutPlaceUnderAMovedParent()
        {
            GameObject wnd = Spawn("UI/WndTask");
            // Moving the window must not move the item, which stays at zero local position inside
            // its content node.
            wnd.transform.position = new Vector3(40f, 500f, 0f);
            Item_Task item = new Item_Task(null, wnd.transform.Find("ItemTaskContent").gameObject, "ItemTask0", 0, new TaskData());
            Assert.Equal(Vector3.zero, item.WndObject.transform.localPosition);
        }

        [Fact]
        public void HomeStartSwapsTheIdleBackgroundForTheStartOne()
        {
            // The shared player data is set up before the home window is made.
            Singleton<PlayerDataManager>.Instance.Init();
            GameObject home = Spawn("UI/WndHome");
            RectTransform idle = (RectTransform)home.transform.Find("Node_Bg1");
            RectTransform start = (RectTransform)home.transform.Find("Node_Bg2");
            WndHomeRolePlay play = home.AddComponent<WndHomeRolePlay>();
            play.init(idle, start, home.transform.Find("Spine_Role").GetComponent<Spine.Unity.SkeletonGraphic>(),
                home.transform.Find("Image_Shadow").GetComponent<Image>());
            // 66 frames at 1/60 s is 1.1 s after the play starts.
            play.play("1");
            for (int i = 0; i < 66; ++i)
            {
                Engine.RunFrame(1 / 60f);
            }
            Assert.False(idle.gameObject.activeSelf);
            Assert.True(start.gameObject.activeSelf);
        }
    }

    public class PlayerDataManagerTests : EngineTest
    {
        private static PlayerDataManager NewPlayer()
        {
            PlayerDataManager data = new PlayerDataManager();
            data.Init();
            return data;
        }

        private static SkinProData Skin(PlayerDataManager data, string id)
        {
            // Find returns null for an unknown id.
            return data.att_skin_list.Find(s => s.m_id == id);
        }

        [Fact]
        public void CoinFormattingThresholds()
        {
            PlayerDataManager data = NewPlayer();
            // Values up to 999,999 print in full with separators. Above that they are cut, not
            // rounded, to thousands, millions or billions: 1,234,567 gives 1,234K.
            Assert.Equal("0", data.coinRate(0));
            Assert.Equal("999,999", data.coinRate(999999));
            Assert.Equal("1,234K", data.coinRate(1234567));
            Assert.Equal("1,234M", data.coinRate(1234567890));
            Assert.Equal("1,234B", data.coinRate(1234567890123));
        }

        [Fact]
        public void TaskProgressPerType()
        {
            PlayerDataManager data = NewPlayer();
            // At level 1 exactly four tasks unlock: climb count (addup), height, coins and combo (single best).
            Dictionary<TaskType, TaskData> tasks = new Dictionary<TaskType, TaskData>();
            foreach (TaskData td in data.att_taskData_list)
            {
                tasks.Add(Singleton<PropertyManager>.Instance.att_taskPros[td.m_id].att_type, td);
            }

            // Two single runs: the height rises from 4 to 30 and is capped at 10.
            data.completeTaskSingleMode(4, 0, 10, 2, 1);
            data.completeTaskSingleMode(30, 1, 10, 1, 1);

            Assert.Equal(1, tasks[TaskType.e_addup_climb_num].m_num);      // both capped at their targets
            Assert.Equal(10, tasks[TaskType.e_single_height_num].m_num);
            Assert.Equal(1, tasks[TaskType.e_single_coin_num].m_num);
            Assert.Equal(2, tasks[TaskType.e_single_combo_num].m_num);     // best run, not the last

            TaskData climb = tasks[TaskType.e_addup_climb_num];
            // Claiming the climb task's reward marks it claimed and pays 10 coins to the new
            // player's zero balance.
            data.getTaskReward(climb);
            Assert.True(climb.m_is_action);
            Assert.Equal(10, data.att_player_coin);
        }

        [Fact]
        public void SkinUnlockByCoinsAdsAndLevel()
        {
            PlayerDataManager data = NewPlayer();
            // yuanshiren starts unlocked.
            Assert.Equal(1, Skin(data, "yuanshiren").m_unlock);

            data.addCoin(150);
            // 150 coins are not enough. At 250 the unlock succeeds and leaves 50, so qishi costs
            // 200.
            data.unLockSkinCoin(Skin(data, "qishi"));
            Assert.Equal(0, Skin(data, "qishi").m_unlock);
            data.addCoin(100);
            data.unLockSkinCoin(Skin(data, "qishi"));
            Assert.Equal(1, Skin(data, "qishi").m_unlock);
            Assert.Equal(50, data.att_player_coin);

            // haidao needs three ads: two don't unlock it and the third does.
            data.addAds(2);
            data.unLockSkinAds();
            Assert.Equal(0, Skin(data, "haidao").m_unlock);
            data.addAds(1);
            data.unLockSkinAds();
            Assert.Equal(1, Skin(data, "haidao").m_unlock);

            // wushi stays locked until the current level is 2.
            data.unLockSkinLevel();
            Assert.Equal(0, Skin(data, "wushi").m_unlock);
            data.setCurLevel(2);
            data.unLockSkinLevel();
            Assert.Equal(1, Skin(data, "wushi").m_unlock);

            data.useSkin(Skin(data, "wushi"));
            Assert.Equal("wushi", data.att_cur_skin);
        }
    }

    public class TableTests : EngineTest
    {
        [Fact]
        public void LevelGridIsExpandedThroughTheBlockTable()
        {
            List<BlockPro> blocks = Singleton<PropertyManager>.Instance.att_blockPros;
            // A level row in table JSON; Grid "5,0" names block rows by index.
            string row = "{\"Id\":\"9\",\"Index\":9,\"Name\":\"n\",\"Describe\":\"d\",\"Grid\":\"5,0\"," +
                "\"BirthPlaces\":\"L3_A#1#1\",\"BgColor\":[{\"r\":0,\"g\":0,\"b\":255,\"a\":255}]," +
                "\"BgBottomId\":1,\"BgBottom\":[{\"x\":0,\"y\":-5,\"z\":900}],\"BgTopId\":2,\"BgTop\":[{\"x\":0,\"y\":20,\"z\":900}]," +
                "\"FinalPlaces\":\"L1_A#2,L1_A#3\",\"RoleOffsetY\":2.5,\"TackOffHeight\":1.7,\"TackOffPower\":1," +
                "\"Decorate\":\"DecorateLevel_001\",\"SaveHeight\":[{\"0\":15,\"1\":30}]}";
            LevelPro level = new LevelPro();
            level.Deserialize(JsonMapper.ToObject(row));

            // The grid expands block 5 and then block 0: each block's comma list gives rows and
            // each '#' part gives one cell name.
            List<string> expected = new List<string>();
            expected.AddRange(blocks[5].att_block.Split(','));
            expected.AddRange(blocks[0].att_block.Split(','));
            Assert.Equal(expected.Count, level.att_grids.Count);
            for (int i = 0; i < expected.Count; ++i)
            {
                Assert.Equal(expected[i].Split('#'), level.att_grids[i].ConvertAll(m => m.m_name).ToArray());
            }
            // From "L3_A#1#1" the position reads 1, and the second final place, "L1_A#3", has num
            // 3.
            Assert.Equal(1, level.att_sbirthPlaces[0].m_position);
            Assert.Equal(3, level.att_sFinalPlaces[1].m_num);
            // SaveHeight's object values become the list 15, 30.
            Assert.Equal(new List<float> { 15f, 30f }, level.att_saveHeight);
            // A blue channel of 255 reads as 1.
            Assert.Equal(1f, level.att_bg_color.b, 3);
        }
    }
}
