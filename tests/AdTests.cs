/*
 * Checks the ads, the phone callbacks, the animation rigs and the effects in two ways. AdTests
 * drives the start program through PlayRunner and reads its printed output, cutting it per command
 * with Parts and per spawned object with Spawned. AdTurnsTests and UEffectManagerTests build
 * AdTurns and UEffectManager in process and step the engine themselves. RecordingStage is the
 * network that AdTurns rotates through: every stage logs its fetches and plays into one shared
 * list, so the order across networks can be asserted, and it keeps the play callback so that a
 * test decides when and how a play ends.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using drarebex;
using JALMEDEX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The ads, the phone callbacks and the animation and tween rigs, played through the start
    /// program.
    /// </summary>
    public class AdTests
    {
        // The part of the output each command printed, in order (the commands themselves first).
        static List<string> Parts(string output) => ("\n" + output).Split("\n> ").Skip(1).ToList();

        // What the last "show" says about one spawned object.
        static string Spawned(string show, string name) =>
            Regex.Match(show, @"\[spawned\] " + Regex.Escape(name) + @"\(Clone\)\n((?:  .*\n)*)").Groups[1].Value;

        /// <summary>
        /// Each index into parts is a command's place in this script: 0 is "wait 17", 13 the first
        /// "ad problem", 15 the first "show", 23 the second "ad problem", 27 the "ad complete" sent
        /// after the network went off, and 28 the last "show".
        /// </summary>
        [Fact]
        public void AdsRotateRetryAndPlayFromTheTestScreen()
        {
            string screen = "send TestMyAds ";
            List<string> parts = Parts(new PlayRunner().Run("wait 17", "wait 1", "spawn Test/TestMyAds", "network off",
                screen + "OnClickPlayAdsCanStop", "network on", "ads fill on", screen + "OnClickGetAdsCanStop",
                screen + "OnClickPlayAdsCanStop", "ad complete", screen + "OnClickPlayAdsCanStop", "ad skip",
                screen + "OnClickPlayAdsCanStop", "ad problem", "ad complete", "show", screen + "clearDebugLog",
                screen + "OnClickGetAdsCanNotStop", screen + "OnClickPlayAdsCanNotStop", "ad complete",
                screen + "OnClickPlayAdsCanNotStop", "ad skip", screen + "OnClickPlayAdsCanNotStop", "ad problem",
                "ad skip", "network off", screen + "OnClickPlayAdsCanNotStop", "ad complete", "show"));
            // Fetches come 1.5 s apart, so six tries run from 0.0 to 7.5. The retry ten seconds
            // after the last one lands at 17.5, which is why it appears in the output of "wait 1"
            // (17 to 18 s) and not in the output of "wait 17".
            foreach (string kind in new[] { "interstitial", "rewarded" })
            {
                // Two rounds through the three networks, then nothing until ten seconds later.
                string[] tried = Regex.Matches(parts[0], @"\[ad\] (\w+) fetches " + kind + " at ([0-9.]+)")
                    .Select(m => m.Groups[1].Value + "@" + m.Groups[2].Value).ToArray();
                Assert.Equal(new[] { "Fb@0.0", "Google@1.5", "U3d@3.0", "Fb@4.5", "Google@6.0", "U3d@7.5" }, tried);
                Assert.Contains("fetches " + kind + " at 17.5 s", parts[1]);
            }
            // A problem plays the next fetched ad at once; offline, the only answer is no network.
            Assert.Contains("shows interstitial ad", parts[13]);
            // The second "ad problem" hits a rewarded play, so the replacement play is a rewarded
            // ad.
            Assert.Contains("shows rewarded ad", parts[23]);
            // This "ad complete" comes after "network off", when no play could start.
            Assert.Contains("no ad is showing", parts[27]);
            // The first four log lines record the interstitial plays in the order they ran, with
            // the offline attempt first; the skipped play logs the same text as the completion
            // before it.
            Assert.Contains("Text_log1: \"没有网络\"\n  Text_log2: \"插屏广告播放完成\"\n  Text_log3: \"插屏广告播放完成\"\n"
                + "  Text_log4: \"插屏广告播放异常\"\n", Spawned(parts[15], "TestMyAds"));
            // clearDebugLog restarts the log, and EndsWith pins the offline attempt as the last
            // rewarded entry.
            Assert.EndsWith("Text_log1: \"激励广告播放完成\"\n  Text_log2: \"激励广告播放跳过\"\n  Text_log3: \"激励广告播放异常\"\n"
                + "  Text_log4: \"没有网络\"\n", Spawned(parts[28], "TestMyAds"));
        }

        [Fact]
        public void PhoneCallbacksReachTheirHandlers()
        {
            // "wait 2.5" lets the launch finish before each "java" command hands its callback the
            // given arguments.
            string output = new PlayRunner().Run("wait 2.5", "java iKnow", "java FullAdvEventIsSuccess 1 true",
                "java BannerAdvEventIsSuccess 2 false", "java CpAdvEventIsSuccess 3 true");
            Assert.Contains("隐私声明我知道了回调", output);
            // The id and the flag are joined with no separator, and the flag prints as .NET bool
            // text, so "1 true" becomes "1True".
            Assert.Contains("全屏回调 callback onSuccess---------: 1True", output);
            Assert.Contains("横幅回调 callback onSuccess---------: 2False", output);
            Assert.Contains("插屏回调 callback onSuccess---------: 3True", output);
        }

        [Fact]
        public void RigsReactToTheirKeys()
        {
            string[] rigs = { "TestPlaySpine", "TestPlaySpine2", "TestPlaySpine3", "TestPlayerArm", "TestPlayerRo", "TestCoinPlay", "CoinPlay" };
            // parts[0] is "wait 2.5", parts 1 to 7 are the seven spawns, and parts[8] is "key Q".
            List<string> parts = Parts(new PlayRunner().Run(new[] { "wait 2.5" }.Concat(rigs.Select(r => "spawn Test/" + r))
                .Concat(new[] { "key Q", "show", "key W", "key A", "show", "wait 2.1", "show", "key S", "key E", "show" }).ToArray()));
            // Only the "show" entries are kept: shows[0] follows Q, shows[1] follows W and A,
            // shows[2] follows the 2.1 s wait, and shows[3] follows S and E.
            string[] shows = parts.Where(p => p.StartsWith("show")).ToArray();
            // Splitting into lines makes the match exact: a whole printed line must be e_fixed_R.
            Assert.Contains("e_fixed_R", parts[8].Split('\n'));
            Assert.Contains("playing e_fixed_to_fall_L", Spawned(shows[0], "TestPlaySpine3"));
            Assert.Contains("playing e_fixed_to_idle_L at 0", Spawned(shows[1], "TestPlaySpine"));
            // TestPlaySpine restarts the clip at 0, while TestPlaySpine2 starts it 0.2 s in.
            Assert.Contains("playing e_fixed_to_idle_L at 0.2", Spawned(shows[1], "TestPlaySpine2"));
            Assert.Contains("playing e_fixed_to_fall_R", Spawned(shows[1], "TestPlaySpine3"));
            Assert.Contains("playing e_rotate_L", Spawned(shows[1], "TestPlayerArm"));
            // The tweened coin reaches its target, the Bezier coin the HUD coin icon, the role turns.
            Assert.Contains("Coin at (3, 5)", Spawned(shows[2], "TestCoinPlay"));
            // Takes the first "(x, y, z)" triple printed anywhere as the HUD coin icon's position,
            // drops group 0 (the whole match), and reprints x and y with "0.##" to match the "Coin
            // at" text; for example "-3.250" becomes "-3.25".
            string[] icon = Regex.Match(string.Join("", parts), @"\((-?[0-9.]+), (-?[0-9.]+), [0-9.-]+\)").Groups.Values.Skip(1)
                .Select(g => float.Parse(g.Value, CultureInfo.InvariantCulture).ToString("0.##", CultureInfo.InvariantCulture)).ToArray();
            Assert.Contains("Coin at (" + icon[0] + ", " + icon[1] + ")", Spawned(shows[2], "CoinPlay"));
            // About 2.15 s at 15 degrees a second round the point 3.9 above it.
            Assert.Matches(@"Role at \(2\.0\d, 0\.[56]\d?\)", Spawned(shows[2], "TestPlayerRo"));
            // By shows[3] the clip is playing backward from about 0.5 s.
            Assert.Matches(@"playing e_fixed_to_idle_L at 0\.5\d s backward", Spawned(shows[3], "TestPlaySpine"));
            Assert.Contains("playing e_die", Spawned(shows[3], "TestPlaySpine3"));
            Assert.Contains("playing e_rotate_R", Spawned(shows[3], "TestPlayerArm"));
        }
    }

    // A network that records what it is asked and answers at once.
    sealed class RecordingStage : AdStage
    {
        /// <summary>
        /// Fill decides whether each getAd reports a loaded ad.
        /// </summary>
        public string Name;
        /// <summary>
        /// Held is what isPlayable returns. Each fetch sets it from Fill and each play clears it,
        /// so one fetch allows one play.
        /// </summary>
        public bool Fill, Held;
        /// <summary>
        /// The same list is given to every stage, so it holds the call order across all networks.
        /// </summary>
        public List<string> Calls;
        /// <summary>
        /// Holds the callback from the latest playAd; a test calls it to end that play with a
        /// chosen result.
        /// </summary>
        public DlgPlayAd Playing;

        public override string getStageName() => Name;
        public override bool init() => true;
        public override bool isPlayable(EAdType adType) => Held;

        /// <summary>
        /// Answers synchronously inside the call, so AdTurns gets the result before getAd returns;
        /// isNeedPlay is passed back unchanged.
        /// </summary>
        public override void getAd(EAdType adType, DlgGetAd getAdCallback, bool isNeedPlay)
        {
            Calls.Add(Name);
            Held = Fill;
            getAdCallback(Fill, isNeedPlay);
        }

        public override void playAd(EAdType adType, DlgPlayAd playAdCallback)
        {
            Calls.Add("play " + Name);
            Held = false;
            Playing = playAdCallback;
        }
    }

    public class AdTurnsTests : EngineTest
    {
        readonly List<string> m_calls = new List<string>();

        /// <summary>
        /// AdTurns tries the stages in the order given here.
        /// </summary>
        AdTurns Turns(params RecordingStage[] stages)
        {
            AdTurns turns = new GameObject("turns").AddComponent<AdTurns>();
            turns.init(EAdType.e_canStopAble);
            turns.reflushStageList(stages.Select(s => (AdStage)s).ToList());
            return turns;
        }

        RecordingStage Stage(string name, bool fill)
        {
            RecordingStage stage = new GameObject(name).AddComponent<RecordingStage>();
            stage.Name = name;
            stage.Fill = fill;
            stage.Calls = m_calls;
            return stage;
        }

        /// <summary>
        /// Runs at 60 frames a second, rounded: 1.6 s is 96 frames and 10 s is 600.
        /// </summary>
        static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds * 60); ++i)
            {
                Engine.RunFrame(1 / 60f);
            }
        }

        [Fact]
        public void FailuresRotateThenFailFinallyAfterTwoRounds()
        {
            int finals = 0;
            Turns(Stage("A", false), Stage("B", false), Stage("C", false)).startGetAd(false, null, () => ++finals);
            // At 1.6 s only A (at 0 s) and B (at 1.5 s) have been asked; C is due at 3.0 s.
            Run(1.6f);
            Assert.Equal(new[] { "A", "B" }, m_calls);
            // By 11.6 s both rounds are done, the last fetch at 7.5 s, and the retry ten seconds
            // after that is not due yet.
            Run(10f);
            Assert.Equal(new[] { "A", "B", "C", "A", "B", "C" }, m_calls);
            // The final-failure callback, the third argument above, runs once for both rounds, not
            // once per failing network.
            Assert.Equal(1, finals);
        }

        [Fact]
        public void ProblemFetchesFromTheFirstAndPlaysAtOnce()
        {
            RecordingStage b = Stage("B", true);
            AdTurns turns = Turns(Stage("A", false), b);
            turns.startGetAd();
            Run(1.6f);
            // B filled on its fetch at 1.5 s, so an ad is held.
            Assert.True(turns.isPlayable());
            List<EPlayResult> results = new List<EPlayResult>();
            turns.playAd(results.Add);
            // A problem makes AdTurns fetch again starting from A, not from B. Because this fetch
            // is meant to play, B's fill plays at once, with no further playAd.
            b.Playing(EPlayResult.e_problem);
            Run(1.6f);
            Assert.Equal(new[] { "A", "B", "play B", "A", "B", "play B" }, m_calls);
            b.Playing(EPlayResult.e_complete);
            // The one callback given to playAd receives both results: the problem, then the
            // completion of the replacement play.
            Assert.Equal(new[] { EPlayResult.e_problem, EPlayResult.e_complete }, results);
        }
    }

    public class UEffectManagerTests : EngineTest
    {
        const string Fx = "Fx/tex_perfect_boom";   // one particle system of 1 s

        static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds * 60); ++i)
            {
                Engine.RunFrame(1 / 60f);
            }
        }

        [Fact]
        public void LoadedEffectIsDestroyedWhenItsLifetimeEnds()
        {
            UEffect effect = new UEffectManager().PlayEffectInWorld(Fx, false, Vector3.zero, false);
            // 0.9 s (54 frames) is short of the 1 s lifetime; 0.2 s more brings the total to 1.1
            // s, past it.
            Run(0.9f);
            Assert.True(effect != null);
            Run(0.2f);
            // Compared with == because a destroyed object equals null even while the reference is
            // kept.
            Assert.True(effect == null);
        }

        [Fact]
        public void PooledEffectGoesBackToItsPool()
        {
            // Empties the shared pool manager, so this path's pool starts empty and the final
            // Spawn can only hand back this effect's object.
            Singleton<ObjectPoolManager>.Instance.Destroy();
            UEffect effect = new UEffectManager().PlayEffectInWorld(Fx, true, Vector3.zero, false);
            Run(0.9f);
            Assert.True(effect.gameObject.activeSelf);
            Run(0.2f);
            // A pooled effect is deactivated at the end of its lifetime, not destroyed, so the
            // reference stays non-null.
            Assert.True(effect != null && !effect.gameObject.activeSelf);
            Assert.Same(effect.gameObject, Singleton<ObjectPoolManager>.Instance.GetPool(Fx).Spawn(true));
        }

        [Fact]
        public void EffectRemovedEarlyLeavesItsPooledObjectToTheNextUse()
        {
            Singleton<ObjectPoolManager>.Instance.Destroy();
            // Clears the shared timers so that timers left from other tests don't fire on the
            // Update calls below.
            Singleton<TimerManager>.Instance.Destroy();
            UEffectManager effects = new UEffectManager();
            GameObject unit = new GameObject("unit");
            UEffect first = effects.PlayEffectInUnit(Fx, true, unit, true, Vector3.one, 0.5f);
            // Removing the effect early returns its object to the pool before its 0.5 s timer is
            // due.
            effects.DestroyEffect(first);
            UEffect second = effects.PlayEffectInUnit(Fx, true, unit, true, Vector3.one, 2f);
            // The second request reuses the pooled object, so both calls return the same UEffect.
            Assert.Same(first, second);
            // Only the timers advance here. At 1 s the first effect's 0.5 s timer has passed, yet
            // the reused object is still active, so that timer no longer acts on it.
            Singleton<TimerManager>.Instance.Update(1f);
            Assert.True(second.gameObject.activeSelf);
            // At 2 s the second effect's own lifetime ends.
            Singleton<TimerManager>.Instance.Update(1f);
            Assert.False(second.gameObject.activeSelf);
        }
    }
}
