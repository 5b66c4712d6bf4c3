/*
 * Checks the single rules beneath the end-to-end jobs, mostly by calling Flow, Coins, Score, Data
 * and components found in the scene directly instead of typing input. Revive, powerup and
 * publisher cases still click buttons or set billing and ads answers before acting. Each test
 * starts from Boot, Menu or Play, or seeds Random itself, and reads results from prefs, live data
 * and the shared Log. Static events outlive a test, so the flow test removes the handlers it adds
 * before returning.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObroVik;
using RenvoBex;
using TabTale.Plugins.PSDK;
using UnityEngine;
using Xunit;
using static Harness;
using GameState = ObroVik.TTGameFlow.GameState;

/// <summary>The rules, branches and error paths that the jobs rest on, grouped by part.</summary>
public class RuleTests
{
    [Fact]
    public void Flow_TransitionsSetTheStateAndRaiseTheirEvents()
    {
        Menu();
        var events = new List<string>();
        // The handlers are kept in variables so the same delegates can be removed at the end.
        System.Action start = () => events.Add("start"), lose = () => events.Add("lose"), switchStart = () => events.Add("switch");
        TTGameFlow.OnRunStart += start;
        TTGameFlow.OnRunLose += lose;
        TTGameFlow.OnRunStartSwitchLevel += switchStart;
        // Escape in the menu leaves the state at Menu.
        Type("escape");
        Assert.Equal(GameState.Menu, Flow.State);
        Flow.EnterRun();
        Assert.Equal(GameState.Play, Flow.State);
        // StartSwitchLevel is called twice, yet the event list holds "switch" only once, so a
        // second call while already switching does not raise the event again.
        Flow.StartSwitchLevel();
        Flow.StartSwitchLevel();
        Assert.Equal(GameState.SwichLevel, Flow.State);
        Flow.EndSwitchLevel();
        // skipEndSequence lets EndRun finish without its end sequence. The event order shows
        // start, then a single switch, then lose.
        Data.flowData.skipEndSequence = true;
        Flow.EndRun();
        Assert.Equal(new[] { "start", "switch", "lose" }, events);
        TTGameFlow.OnRunStart -= start;
        TTGameFlow.OnRunLose -= lose;
        TTGameFlow.OnRunStartSwitchLevel -= switchStart;
    }

    [Fact]
    public void Currency_PayAffordAndUnknownNames()
    {
        Menu();
        // Paying more than the 120 owned fails and leaves the amount unchanged, while paying
        // exactly 120 succeeds and leaves 0.
        Assert.False(Coins.Pay(121));
        Assert.Equal(120, Coins.HowMuch());
        Assert.True(Coins.CanAfford(120));
        Assert.True(Coins.Pay(120));
        Assert.Equal(0, Coins.HowMuch());
        // For an unknown currency name, Pay and Earn return false and HowMuch returns -1.
        Assert.False(Coins.Pay("Gems", 1));
        Assert.False(Coins.Earn("Gems", 1));
        Assert.Equal(-1, Coins.HowMuch("Gems"));
    }

    [Fact]
    public void Score_BestAndAccumulatedPerLevelAndTheReviveThreshold()
    {
        Play();
        // With no score and no best, the threshold is not met.
        Assert.False(Score.IsAboveReviveThreshold(0, 0.4f));
        Score.GiveScore(10);
        // StartGame begins a new game score, so best stays 10 while the accumulated total keeps
        // both parts, 10 + 4 = 14.
        Score.StartGame();
        Score.GiveScore(4);
        Assert.Equal(10, Score.BestScore);
        Assert.Equal(14, TTPlayerPrefs.GetInt("Level1_AccumulatedScore"));
        // These calls are made with a current score of 4 and a best of 10. Raising the first
        // argument from 3 to 5, or the fraction from 0.4 to 0.5 (0.5 × 10 = 5), turns the answer
        // false.
        Assert.True(Score.IsAboveReviveThreshold(3, 0.4f));
        Assert.False(Score.IsAboveReviveThreshold(5, 0.4f));
        Assert.False(Score.IsAboveReviveThreshold(3, 0.5f));
        // Moving to level 2 keeps 14 as PreviousScore and shows level 2's best as 0. An unknown
        // level's accumulated score is -1.
        Score.SetLevel(2);
        Assert.Equal(14, Score.PreviousScore);
        Assert.Equal(0, Score.BestScore);
        Assert.Equal(-1, Score.GetLevelAccumulatedScore(7));
    }

    [Fact]
    public void Levels_AdvanceToTheFinalLevelWhichGrowsHarderUntilExit()
    {
        Play();
        var levels = Data.levelsData.levels;
        var final = Find<TTLevelManager>().finalLevel;
        // Giving each level's scoreToPass steps through levels 0 and 1 to the finalLevel object
        // itself.
        Score.GiveScore(levels[0].scoreToPass);
        Assert.Same(levels[1], Data.currentLevel);
        Score.GiveScore(levels[1].scoreToPass);
        Assert.Same(final, Data.currentLevel);
        int toPass = final.scoreToPass;
        float gap = final.timeBetweenWavesMax;
        // Passing the final level raises its target: with toPass 20 the new scoreToPass is 20 +
        // ceil(22) = 42. The maximum wave gap shrinks to 95 percent and time scale becomes 1.1.
        Score.GiveScore(toPass);
        Assert.Equal(toPass + Mathf.CeilToInt(toPass * 1.1f), final.scoreToPass);
        Assert.Equal(gap * 0.95f, final.timeBetweenWavesMax, 3);
        Assert.Equal(1.1f, Time.timeScale, 3);
        // ExitRun puts the level back to 0, resets the final target to level 1's scoreToPass and
        // sets time scale back to 1.
        Flow.ExitRun();
        Assert.Same(levels[0], Data.currentLevel);
        Assert.Equal(levels[1].scoreToPass, final.scoreToPass);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Statistics_TheSixComparisons()
    {
        var cases = new[]
        {
            ScriptableCondition.Condition.EQ, ScriptableCondition.Condition.NE, ScriptableCondition.Condition.LT,
            ScriptableCondition.Condition.LTE, ScriptableCondition.Condition.GT, ScriptableCondition.Condition.GTE,
        };
        // Each comparison is made against 10 with inputs 9, 10 and 11, read as input op 10. For
        // example, LT is true only for 9.
        var results = cases.Select(c => new ScriptableCondition { condition = c, value = 10 })
            .Select(c => new[] { c.CheckCond(9), c.CheckCond(10), c.CheckCond(11) }).ToArray();
        Assert.Equal(new[] { false, true, false }, results[0]);
        Assert.Equal(new[] { true, false, true }, results[1]);
        Assert.Equal(new[] { true, false, false }, results[2]);
        Assert.Equal(new[] { true, true, false }, results[3]);
        Assert.Equal(new[] { false, false, true }, results[4]);
        Assert.Equal(new[] { false, true, true }, results[5]);
    }

    [Fact]
    public void Statistics_InARowCountsResetAndAnAchievementIsReportedOnce()
    {
        Play();
        var stats = Find<TTStatisticsManager>();
        // Two kills, a reset and two more kills do not make three in a row. One more kill does,
        // which saves the achievement as reported, while the accumulated stat counts all five
        // kills.
        stats.ReportEvent("KillAnyShielder", 2);
        stats.ReportResetEventInRow("KillAnyShielder");
        stats.ReportEvent("KillAnyShielder", 2);
        Assert.False(TTPlayerPrefs.GetBool("Achiv_ReportedThreeShieldersInRow"));
        stats.ReportEvent("KillAnyShielder", 1);
        Assert.True(TTPlayerPrefs.GetBool("Achiv_ReportedThreeShieldersInRow"));
        Assert.Equal(5, TTPlayerPrefs.GetInt("Stat_Accumulated_KillAnyShielder"));
        // Three more kills after the report still leave ThreeShieldersInRow as the only entry in
        // the list.
        stats.ReportEvent("KillAnyShielder", 3);
        Find<PublishingService>().ShowAchievements();
        Assert.Contains("achievements [ThreeShieldersInRow]", Log.ToString());
    }

    [Fact]
    public void Skins_SelectAndPurchaseRefusals()
    {
        Menu();
        var skins = Find<TTSkinsManager>();
        // Viking is previewed but can be neither selected nor bought, and no coins are spent.
        skins.DisplaySkin("Viking");
        Assert.False(skins.SelectSkin());
        Assert.False(skins.PurchaseSkin());
        Assert.Equal(120, Coins.HowMuch());
        // Ninja5 cannot be bought either, and the selected skin stays Ninja5.
        skins.DisplaySkin("Ninja5");
        Assert.False(skins.PurchaseSkin());
        Assert.Equal("Ninja5", skins.selectedSkinData.skinName);
    }

    [Fact]
    public void Debug_ConversionStepsWatchersAndSetups()
    {
        Menu();
        var debug = Find<TTDebugManager>();
        var data = Data.currentGeneralData;
        int watched = 0;
        // A non-number, an empty string and an unknown name are each refused with an Error line.
        // They leave maxHealth at 100 and do not fire the watcher.
        debug.RequestWatchParam("maxHealth", () => watched++);
        debug.SetParam("maxHealth", "abc");
        debug.SetParam("maxHealth", string.Empty);
        debug.SetParam("noSuchParam", "1");
        Assert.Equal(100, data.maxHealth);
        Assert.Contains("Error:", Log.ToString());
        // A valid string is parsed as 50.5 and fires the watcher exactly once.
        debug.SetParam("maxHealth", "50.5");
        Assert.Equal(50.5f, data.maxHealth);
        Assert.Equal(1, watched);
        // After Increase, reviveCounterSeconds is 6; after Decrease on the bool invincibleMode, it
        // reads true.
        debug.IncreaseParam("reviveCounterSeconds");
        debug.DecreaseParam("invincibleMode");
        Assert.Equal(6, data.reviveCounterSeconds);
        Assert.True(data.invincibleMode);
        // Loading a name that was never saved leaves the live data unchanged.
        debug.Load("neverSaved");
        Assert.Equal(50.5f, data.maxHealth);
    }

    [Fact]
    public void Random_WeightedSelectionFollowsTheWeights()
    {
        // Seed 7 makes the 4000 draws repeatable. Weight 0 is never picked, and weight 3 of a
        // total of 4 should land near 0.75, within 0.7 to 0.8.
        UnityEngine.Random.InitState(7);
        var items = new[] { "never", "one", "three" };
        var weights = new Dictionary<string, int> { { "never", 0 }, { "one", 1 }, { "three", 3 } };
        var picks = Enumerable.Range(0, 4000).Select(i => items.SelectOneWeighted(s => weights[s])).ToList();
        Assert.DoesNotContain("never", picks);
        Assert.InRange(picks.Count(p => p == "three") / 4000f, 0.7f, 0.8f);
        // Drawing 3 of 3 items must return each item exactly once, in any order.
        var drawn = items.SelectRandom(3).ToList();
        Assert.Equal(items.OrderBy(s => s), drawn.OrderBy(s => s));
    }

    [Fact]
    public void Publisher_NoAdsStateAndThePurchaseAnswer()
    {
        Menu();
        var service = Find<PublishingService>();
        var granted = new List<string>();
        service.OnPurchaseSuccess += granted.Add;
        // With PaidAnswer unset, a purchase and a restore grant nothing.
        service.PurchaseItem("item");
        service.RestorePurchases();
        Assert.Empty(granted);
        Assert.True(service.AreAdsEnabled());
        // After ads are disabled, ShowSceneTransition calls back before returning, with no
        // interstitial logged.
        service.DisableAdsPermanently();
        bool done = false;
        service.ShowSceneTransition(() => done = true);
        Assert.True(done);
        Assert.DoesNotContain("interstitial", Log.ToString());
        // Setting PaidAnswer to true lets the same purchase raise OnPurchaseSuccess with the item
        // name.
        PSDKMgr.Instance.GetBilling().PaidAnswer = true;
        service.PurchaseItem("item");
        Assert.Equal(new[] { "item" }, granted);
    }

    [Fact]
    public void Boot_AFailedSetupLogsAnErrorAndLoadsNothing()
    {
        Boot();
        // FailSetup is set after a normal boot, then the boot scene is loaded again and one frame
        // is run. The failure must log its error and leave no game manager.
        PSDKMgr.Instance.FailSetup = true;
        Engine.LoadScene(Scenes.Boot);
        Engine.Frame();
        Assert.Contains("Error: PSDK failed to initialize.", Log.ToString());
        Assert.Null(GameObject.Find(TTags.TTGameManager));
    }

    [Fact]
    public void Revive_BelowTheThresholdExitsAtOnceAndAFailedVideoExits()
    {
        Play();
        // Losing with no score goes straight to Menu without the lose dialog.
        Type("click DebugButton", "click DebugLoseButton");
        Assert.Equal(GameState.Menu, Flow.State);
        Assert.False(Hud.loseDialog.activeSelf);
        // After a restart, three points make losing open the dialog. An unfilled rewarded video
        // then ends the run on the game over HUD.
        Type("click RestartButton", "click DebugGiveScoreButton", "click DebugGiveScoreButton", "click DebugGiveScoreButton", "click DebugLoseButton");
        Assert.True(Hud.loseDialog.activeSelf);
        PSDKMgr.Instance.GetAds().RewardedNotFilled = true;
        Type("click DebugButton", "click WatchVideoButton");
        Assert.Equal(GameState.Menu, Flow.State);
        Assert.True(Hud.gameoverHud.activeSelf);
    }

    [Fact]
    public void Revive_TheCountdownRunningOutExitsTheRun()
    {
        Play();
        Type("click DebugButton", "click DebugGiveScoreButton", "click DebugGiveScoreButton", "click DebugGiveScoreButton", "click DebugLoseButton");
        Assert.Equal(GameState.LoseDialog, Flow.State);
        // With no click, the countdown of reviveCounterSeconds runs out and ends the run; one
        // extra second is allowed.
        Assert.True(Until(() => Flow.State == GameState.Menu, Data.currentGeneralData.reviveCounterSeconds + 1));
        Assert.True(Hud.gameoverHud.activeSelf);
    }

    [Fact]
    public void Damage_AnExtraLifeRestoresHealthAndInvincibilityIgnoresHits()
    {
        Menu();
        // The extra life bought before Play shows its indicator. A hit at 10 health uses it up,
        // restores maxHealth and keeps Play.
        Type("click PowerupsButton", "click PurchaseExtraLifeButton", "click PlayButton");
        Until(() => Flow.State == GameState.Play, 2);
        Assert.True(Find<PM>().extraLifeIndicator.activeSelf);
        Player.Health = 10;
        HitSpinnerWith(Explosion);
        Assert.Equal(GameState.Play, Flow.State);
        Assert.Equal(Data.currentGeneralData.maxHealth, Player.Health);
        Assert.False(Find<PM>().extraLifeIndicator.activeSelf);
        // With invincibleMode set, a further hit leaves health at its maximum.
        Data.currentGeneralData.invincibleMode = true;
        HitSpinnerWith(Explosion);
        Assert.Equal(Data.currentGeneralData.maxHealth, Player.Health);
    }

    [Fact]
    public void Loot_DoubleCoinsDoubleWhatIsCollected()
    {
        Menu();
        Type("click PowerupsButton", "click PurchaseDoubleCoinsButton", "click PlayButton");
        Until(() => Flow.State == GameState.Play, 2);
        // A coin from a wave's reward generator is spawned from the pool and activated with 2.
        // With double coins bought, flying it to the HUD adds 4 within the collect time plus 0.2
        // and turns the holder off.
        var coin = WavePrefab<EnemyCollideBehaviour>().rewardGeneratorPrefab.coinPrefab;
        var holder = SimplePool.Spawn(coin, new Vector3(0, 3, 0), Quaternion.identity).GetComponent<RewardHolder>();
        holder.Activate(2);
        int before = Coins.HowMuch();
        holder.FlyToHUD(Vector3.zero);
        Engine.Run(Data.currentGeneralData.rewardCollectAnimationTime + 0.2f);
        Assert.Equal(before + 4, Coins.HowMuch());
        Assert.False(holder.gameObject.activeSelf);
    }

    [Fact]
    public void Projectiles_ASpearLeavesThroughAWallAndABombExplodes()
    {
        Play();
        var spear = SimplePool.Spawn(WavePrefab<SpearBehaviour>().spearPrefab, new Vector3(3, 4, 0), Quaternion.identity);
        var thrown = spear.GetComponent<ThrownSpearBehaviour>();
        // Both speed limits are set to 0.2 to fix the spear's speed. It must go inactive only
        // after passing above Player.maxY.
        thrown.maxSpearSpeed = thrown.minSpearSpeed = 0.2f;
        thrown.ThrowSpear();
        Assert.True(Until(() => !spear.activeSelf, 3));
        Assert.True(spear.transform.position.y > Player.maxY);
        var bomb = SimplePool.Spawn(WavePrefab<BombBehaviour>().bombPrefab, new Vector3(-3, 4, 0), Quaternion.identity);
        var thrownBomb = bomb.GetComponent<ThrownBombBehaviour>();
        // The bomb gets a low maximum speed and must go inactive within its thrown time, plus its
        // timer, plus one. It ends at speed 0 with one Explosion counted.
        thrownBomb.maxBombSpeed = 0.1f;
        thrownBomb.ThrowBomb();
        Assert.True(Until(() => !bomb.activeSelf, thrownBomb.BombThrownTime + thrownBomb.bombTimer + 1));
        Assert.Equal(0, thrownBomb.currentBombSpeed);
        Assert.Equal(1, TTPlayerPrefs.GetInt("Stat_Accumulated_Explosion"));
    }

    [Fact]
    public void Enemies_ABunkerCyclesItsShield()
    {
        Play();
        var bunker = SimplePool.Spawn(WavePrefab<BunkerBehaviour>().gameObject, new Vector3(3, 4, 0), Quaternion.identity).GetComponent<BunkerBehaviour>();
        // The bunker's shield must turn on, off and on again, each within 3.
        Assert.True(Until(() => bunker.shieldObject.activeSelf, 3));
        Assert.True(Until(() => !bunker.shieldObject.activeSelf, 3));
        Assert.True(Until(() => bunker.shieldObject.activeSelf, 3));
    }

    [Fact]
    public void Achievements_AnOutOfRunAchievementIsReportedAtRunEndAndRemembered()
    {
        Play();
        // Reaching 100 points does not report Total100 during the run; EndRun reports it and saves
        // the flag.
        Score.GiveScore(100);
        Assert.False(TTPlayerPrefs.GetBool("IsAchivReported_Total100"));
        Flow.EndRun();
        Assert.True(TTPlayerPrefs.GetBool("IsAchivReported_Total100"));
    }

    [Fact]
    public void Events_DestroyedBehavioursLeaveTheStaticEvents()
    {
        Menu();
        // Destroying these objects and running one frame lets Unity carry out the deferred
        // destroys.
        var gone = new List<Object>(Object.FindObjectsOfType<SkinHolder>()) { Find<TTLevelManager>(), Hud, Find<EnemyManager>() };
        gone.ForEach(Object.Destroy);
        Engine.Frame();
        // Reflection reads every static delegate field of the game assembly's non-generic types.
        // No invocation target may be a destroyed object, so each one must have left every static
        // event.
        var handlers = typeof(TTBehaviour).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Select(f => f.GetValue(null) as System.Delegate).Where(d => d != null)
            .SelectMany(d => d.GetInvocationList());
        Assert.DoesNotContain(handlers, h => gone.Any(g => ReferenceEquals(g, h.Target)));
    }
}
