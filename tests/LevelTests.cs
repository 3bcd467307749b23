/*
 * Plays whole levels through the start program. Start writes the save prefs and returns the
 * opening commands, and TakeOff and Grab append press, hold and release steps to that same list.
 * Each test runs the list once, or twice on one PlayRunner, so that the second run sees what the
 * first run saved. The asserts read the "show" dumps in the printed output and the saved prefs
 * text.
 */
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Playing the levels from the start program, with the hold times that reach each next stone
    /// at a perfect grab.
    /// </summary>
    public class LevelTests
    {
        /// <summary>
        /// Holds are in seconds, each a whole number of 60ths (0.9333 is 56/60, 1.1 is 66/60);
        /// these seven grabs finish level 1.
        /// </summary>
        private static readonly double[] Level1 = { 0.9333, 0.9333, 1.1, 1.1, 0.85, 0.85, 1.1833 };
        /// <summary>
        /// The first two grabs of level 2, both 61/60 s.
        /// </summary>
        private static readonly double[] Level2 = { 1.0167, 1.0167 };

        // Starts the game at the given level with the tutorial done (unless asked for), closes the
        // task window and starts that level from level select.
        private static List<string> Start(PlayRunner play, int level = 1, bool tutorial = false)
        {
            // Written before the run, so the game opens at this level without the levels below it
            // being played.
            play.SetPrefs(("Data_Player_CurLevel", level));
            if (!tutorial)
            {
                // TutorialSteps shows the game saving this same 0 once the tutorial ends; leaving
                // it unset is what starts the tutorial.
                play.SetPrefs(("Data_Teach", 0));
            }
            // Level buttons count from zero, so level 2 taps "SelectLevel1/Button_Level_Item". The
            // first 2.5 s covers the launch and the last 2 s the level's opening.
            return new List<string> { "wait 2.5", "tap Button_OK", "wait 1", "tap Button_singleplay", "wait 1",
                "tap SelectLevel" + (level - 1) + "/Button_Level_Item", "wait 2" };
        }

        private static void TakeOff(List<string> s)
        {
            // A 0.1 s press launches from the ground, and 1.5 s lets the climber reach the first
            // stone before the next press.
            s.AddRange(new[] { "press", "wait 0.1", "release", "wait 1.5" });
        }

        private static void Grab(List<string> s, params double[] holds)
        {
            foreach (double hold in holds)
            {
                // After each hold, 1 s lets the release and the catch settle.
                s.AddRange(new[] { "press", "wait " + hold, "release", "wait 1" });
            }
        }

        [Fact]
        public void SwingGrabsScoreAndMiss()
        {
            PlayRunner play = new PlayRunner();
            List<string> s = Start(play);
            TakeOff(s);
            Grab(s, 0.9333);         // perfect: base 1 x 4
            s.Add("show");
            Grab(s, 1.0);            // good, four frames late: base 2 x combo 1
            s.Add("show");
            // A 0.3 s hold reaches no stone, so the climber falls and the settlement keeps the
            // score of 6 from the two grabs.
            s.AddRange(new[] { "press", "wait 0.3", "release", "wait 1.5", "show" });
            string output = play.Run(s.ToArray());

            Assert.Contains("Text_Score: \"4\"", output);
            Assert.Contains("Text_Score: \"6\"", output);
            Assert.Contains("Scrollbar_Progress2 [scrollbar]: 0.278", output);
            Assert.Contains("Text_FallDeadScore: \"得分: 6\"", output);
        }

        [Fact]
        public void CoinLimitedAndImmediateStones()
        {
            // Level 2: the coin stone pays, the limited-time stone drops the climber after 3 s;
            // on the next try both are spent.
            PlayRunner play = new PlayRunner();
            List<string> s = Start(play, 2);
            TakeOff(s);
            Grab(s, Level2);
            Grab(s, 1.1);
            // "wait 5" lets the limited-time stone's 3 s run out, so the fall settlement appears.
            s.AddRange(new[] { "show", "wait 5", "show", "tap Button_FallDeadContinue", "wait 2" });
            TakeOff(s);
            Grab(s, Level2);
            Grab(s, 1.1);
            s.AddRange(new[] { "wait 1", "show" });
            string output = play.Run(s.ToArray());

            // tries[0] is the first attempt and tries[1] the attempt after Continue.
            string[] tries = output.Split("tap Button_FallDeadContinue");
            // The settlement coin line must not appear before the 5 s wait, only in the show after
            // it.
            Assert.DoesNotContain("Text_FallDeadCoin", tries[0].Substring(0, tries[0].LastIndexOf("> wait 5")));
            Assert.Contains("Text_FallDeadCoin: \"+1\"", tries[0]);
            Assert.Contains("Text_FallDeadCoin: \"+0\"", tries[1]);
            // The spent stones are saved in the prefs, so the second try finds them spent as well.
            Assert.Contains("Data_Stone_Archives\": \"Empty,L2_A/2/3#L2_A/5/1,Empty\"", play.PrefsText);

            // Level 3: the immediate stone drops the climber at once.
            play = new PlayRunner();
            s = Start(play, 3);
            TakeOff(s);
            Grab(s, 0.85, 1.35);
            // The 1.2333 s hold reaches the immediate stone, and 2.5 s covers the drop and the
            // settlement.
            s.AddRange(new[] { "press", "wait 1.2333", "release", "wait 2.5", "show" });
            output = play.Run(s.ToArray());
            Assert.Contains("Title: \"掉下去了\"", output);
            Assert.Contains("L3_A/5/2", play.PrefsText);
        }

        [Fact]
        public void CheckpointStoredResumedAndCleared()
        {
            PlayRunner play = new PlayRunner();
            List<string> s = Start(play);
            TakeOff(s);
            // Four perfect grabs and then a 0.3 s miss, after which the saved level-1 entry holds
            // the checkpoint.
            Grab(s, Level1[0], Level1[1], Level1[2], Level1[3]);
            s.AddRange(new[] { "press", "wait 0.3", "release", "wait 2", "tap Button_FallDeadContinue", "wait 2", "show", "quit" });
            string output = play.Run(s.ToArray());
            Assert.Contains("\"1#0#L1_A#4#1,", play.PrefsText);
            // Only the last show counts: it comes after Continue has put the climber back at the
            // checkpoint.
            Assert.Contains("Scrollbar_Progress2 [scrollbar]: 0.594", output.Substring(output.LastIndexOf("> show")));

            // Same PlayRunner, so the checkpoint is still saved. There is no TakeOff because the
            // run resumes on the stone already reached, and the last three holds finish the level.
            s = Start(play);
            Grab(s, Level1[4], Level1[5], Level1[6]);
            s.AddRange(new[] { "wait 3", "show" });
            output = play.Run(s.ToArray());
            Assert.Contains("Text_SingleVictoryCoin", output);
            // Winning rewrites the level-1 entry and drops the stored checkpoint.
            Assert.Contains("\"1#-1##-1#0,", play.PrefsText);
        }

        [Fact]
        public void FallSettlementButtons()
        {
            PlayRunner play = new PlayRunner();
            List<string> s = Start(play);
            // A takeoff, a 0.3 s miss, then 2 s for the settlement to open.
            string[] fall = { "press", "wait 0.1", "release", "wait 1.5", "press", "wait 0.3", "release", "wait 2" };
            s.AddRange(fall);
            s.AddRange(new[] { "show", "tap Button_FallDeadContinue", "wait 2", "show" });
            s.AddRange(fall);
            // The Home tap is given its window path. Back home, Button_OK closes the task window
            // as Start does, and the bare Button_Level_Item tap re-enters a level.
            s.AddRange(new[] { "tap WndSettlement(Clone)/Button_Home", "wait 2", "show", "tap Button_OK", "tap Button_singleplay", "wait 1", "tap Button_Level_Item", "wait 2" });
            s.AddRange(fall);
            s.AddRange(new[] { "tap Button_FallDeadNothanks", "wait 2", "show" });
            // shows[0] is everything before the first show, so shows[1] is the first fall
            // settlement.
            string[] shows = play.Run(s.ToArray()).Split("> show");

            Assert.Contains("Text_FallDeadCoin", shows[1]);
            Assert.Contains("WndHud", shows[2]);
            Assert.DoesNotContain("[window] WndSettlement", shows[2]);
            Assert.Contains("WndHome", shows[3]);
            Assert.DoesNotContain("[window] WndHud", shows[3]);
            Assert.Contains("WndHome", shows[4]);
            Assert.Contains("WndSelectLevel", shows[4]);
        }

        [Fact]
        public void WinUnlocksAndContinues()
        {
            PlayRunner play = new PlayRunner();
            List<string> s = Start(play);
            TakeOff(s);
            Grab(s, Level1);
            // 3 s lets the victory window open after the last of the seven holds.
            s.AddRange(new[] { "wait 3", "show", "tap Button_SingleVictoryContinue", "wait 2.5" });
            TakeOff(s);
            Grab(s, Level2[0]);
            // After Continue, level 2 starts, and its first grab puts progress at 0.091.
            s.Add("show");
            string[] shows = play.Run(s.ToArray()).Split("> show");

            Assert.Contains("Text_SingleVictoryScore: \"得分: 100\"", shows[1]);
            Assert.Contains("Scrollbar_Progress2 [scrollbar]: 0.091", shows[2]);
            Assert.Contains("\"Data_Player_CurLevel\": 2", play.PrefsText);
            // Reaching level 2 unlocks wushi, as PlayerDataManagerTests checks in process.
            Assert.Contains("wushi/1", play.PrefsText);
        }

        [Fact]
        public void TaskProgressFromARun()
        {
            PlayRunner play = new PlayRunner();
            List<string> s = Start(play);
            TakeOff(s);
            Grab(s, Level1[0], Level1[1], Level1[2]);
            // 5 s after Home gives the task window time to open on the home screen.
            s.AddRange(new[] { "press", "wait 0.3", "release", "wait 2", "tap WndSettlement(Clone)/Button_Home", "wait 5", "show" });
            string output = play.Run(s.ToArray());

            // The run finishes three of the four tasks (one round, 10 m, one coin) and counts a
            // combo of 2; back home the task window opens and pays 10 + 20 + 20 on top of the coin.
            Assert.Contains("Text_Progress1: \"2/3\"", output.Substring(output.LastIndexOf("> show")));
            Assert.Contains("\"Data_Player_Coin\": \"51\"", play.PrefsText);
        }

        [Fact]
        public void TutorialSteps()
        {
            PlayRunner play = new PlayRunner();
            // Passing true leaves Data_Teach unset, so the tutorial runs.
            List<string> s = Start(play, 1, true);
            TakeOff(s);
            // A 2 s hold, longer than any hold in Level1, still ends in the perfect-grab score of
            // 4 seen in shows[3].
            s.AddRange(new[] { "show", "press", "wait 2", "show", "release", "wait 1", "show" });
            // From here on the usual hold times apply, starting with the second stone.
            Grab(s, Level1[1]);
            s.Add("show");
            Grab(s, Level1[2]);
            s.Add("show");
            string[] shows = play.Run(s.ToArray()).Split("> show");

            Assert.Contains("按住屏幕开始旋转", shows[1]);
            Assert.Contains("松开手抓住石头", shows[2]);
            Assert.Contains("Text_Score: \"4\"", shows[3]);
            Assert.Contains("完美抓取得分乘四", shows[3]);
            Assert.Contains("有的石头会碎，快点离开", shows[4]);
            Assert.Contains("教学完成", shows[5]);
            // Finishing the tutorial saves Data_Teach as 0.
            Assert.Contains("\"Data_Teach\": 0", play.PrefsText);
        }

        [Fact]
        public void AutoPlay()
        {
            PlayRunner play = new PlayRunner();
            List<string> s = Start(play);
            // Index 3 puts "key A" after the launch, the task-window tap and one second, just
            // before Button_singleplay, so auto play is on before the level starts.
            s.Insert(3, "key A");
            TakeOff(s);
            // After 24 s with no input, auto play must have won the level with no fall settlement.
            s.AddRange(new[] { "wait 24", "show" });
            string output = play.Run(s.ToArray());

            Assert.Contains("打开自动", output);
            Assert.Contains("Text_SingleVictoryScore", output);
            Assert.DoesNotContain("Text_FallDeadScore", output);
        }
    }
}
