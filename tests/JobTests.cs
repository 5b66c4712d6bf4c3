/*
 * Drives the game end to end through the Harness helpers. Each test starts from Boot, Menu or
 * Play, feeds typed input such as clicks, drags, touches and escapes, and advances time with Until
 * or Engine.Run. It then checks the flow state, HUD objects and text, saved TTPlayerPrefs and the
 * shared Log text. State such as the Log, prefs, static HUD colours and Time.timeScale is shared,
 * so every test begins from one of those helpers. Until checks a condition for up to the given
 * time and returns whether it became true, so most timed waits are wrapped in Assert.True.
 */
using System.Linq;
using ObroVik;
using RenvoBex;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Harness;
using GameState = ObroVik.TTGameFlow.GameState;

/// <summary>One test a job of shared/JOBS.md, started as a person starts it.</summary>
public class JobTests
{
    [Fact]
    public void BootSetsUpTheSdkAndLoadsGame2()
    {
        // After Boot the SDK's success line must be in the Log and billing must report itself
        // initialised. The game manager object must exist, and a null GameInitializer means no
        // object with that component remains.
        Boot();
        Assert.Contains("PSDK initialized successfully.", Log.ToString());
        Assert.True(PSDKMgr.Instance.GetBilling().IsInitialised());
        Assert.NotNull(GameObject.Find(TTags.TTGameManager));
        Assert.Null(Find<TabTale.Spinner.GameInitializer>());
    }

    [Fact]
    public void VoteSavesTheSideAndShowsTheMenu()
    {
        Boot();
        // On a fresh boot the vote panel is open and the vote music is playing.
        Assert.True(Visible("VotePanel"));
        Assert.Equal("VoteMusic", Find<TTAudioManager>().audioSource.clip.name);
        Type("click VoteForLaurelButton");
        // Voting Laurel saves VoteForYanny as false. The default of true makes the check fail if
        // the key was never written.
        Assert.False(TTPlayerPrefs.GetBool("VoteForYanny", true));
        // The vote also sets the static HUD colours: the chosen side becomes the player colour and
        // the other side becomes the enemy colour.
        Assert.Equal(Hud.LaurelColor, TTHudManager.playerColor);
        Assert.Equal(Hud.YannyColor, TTHudManager.enemyColor);
        Assert.True(Visible("LaurelTitle") && Visible("LaurelStar") && !Visible("YannyTitle") && Visible("MainPanel"));
        Assert.Equal("MenuMusic", Find<TTAudioManager>().audioSource.clip.name);
        // Only the spinner object of the chosen side is active.
        Assert.True(Find<SpinAbility>().laurelGO.activeSelf);
        Assert.False(Find<SpinAbility>().yannyGO.activeSelf);
    }

    [Fact]
    public void PlayEntersARunWithTheFirstRunWave()
    {
        Menu();
        // The spinner's menu scale is recorded before Play so the run can be checked for a smaller
        // spinner.
        float menuSize = Player.spinner.transform.localScale.x;
        Type("click PlayButton");
        // Play does not switch state at once. The state is still Menu right after the click and
        // only reaches Play later, within 2.
        Assert.Equal(GameState.Menu, Flow.State);
        Assert.True(Until(() => Flow.State == GameState.Play, 2));
        Assert.True(Player.spinner.transform.localScale.x < menuSize);
        Assert.True(Hud.gameHud.activeSelf && !Hud.menuHud.activeSelf);
        Assert.Equal("Score: 0", Hud.scoreText.text);
        // A first run starts at level 0 with the special first-run wave and clears IsFirstRun.
        // Again, the default true makes a missing key fail.
        Assert.Same(Data.levelsData.levels[0], Data.currentLevel);
        Assert.Equal("WaveFirstRun(Clone)", Find<EnemyManager>().activeWave.name);
        Assert.False(TTPlayerPrefs.GetBool("IsFirstRun", true));
        // After half a second of engine time the speed meter must sit at x 100, compared to one
        // decimal place.
        Engine.Run(0.5f);
        Assert.Equal(100, Hud.speedMeter.transform.position.x, 1);
    }

    [Fact]
    public void DragMovesTheSpinnerInsideTheArena()
    {
        Play();
        var drag = Find<MoveDragAbility>();
        // Touching at 360,640 and dragging 80 units to the right ends with the spinner at x 1, and
        // the drag hint hides while the finger is down.
        Type("touch 360 640", "drag 440 640");
        Assert.Equal(1, Player.spinner.transform.position.x, 1);
        Assert.False(drag.hintObj.activeSelf);
        // A drag far past the edge is clamped, so the spinner stops at maxX minus the drag margin,
        // compared to two decimals.
        Type("drag 2000 640");
        Assert.Equal(Player.maxX - drag.margin, Player.spinner.transform.position.x, 2);
        // Releasing the touch shows the drag hint again.
        Type("release");
        Assert.True(drag.hintObj.activeSelf);
    }

    [Fact]
    public void WavesSpawnEnemiesThatGrowFromTheirShadowThenAct()
    {
        Play();
        var manager = Find<EnemyManager>();
        // A new enemy first shows only its Shadow child. Its EnemyObject turns on within 2, and
        // only then is the enemy seen to move over one more second.
        Assert.True(Until(() => manager.activeEnemies.Count > 0, 2));
        var enemy = manager.activeEnemies[0];
        Assert.True(enemy.transform.Find("Shadow").gameObject.activeSelf);
        Assert.False(enemy.transform.Find("EnemyObject").gameObject.activeSelf);
        Assert.True(Until(() => enemy.transform.Find("EnemyObject").gameObject.activeSelf, 2));
        Vector3 start = enemy.transform.position;
        Engine.Run(1);
        Assert.NotEqual(start, enemy.transform.position);
    }

    [Fact]
    public void KillScoresAndLootIsCollected()
    {
        Play();
        // Waiting up to 8 for a first kill. By then every reward holder must have a sorting layer
        // name, the death sound must be logged and the kill statistic must be exactly 1.
        Assert.True(Until(() => Score.Score > 0, 8));
        Assert.DoesNotContain(null, Object.FindObjectsOfType<RewardHolder>().Select(r => r.rewardSpriteRenderer.sortingLayerName));
        Assert.Contains("[sound] EnemyDeath", Log.ToString());
        Assert.Equal(1, TTPlayerPrefs.GetInt("Stat_Accumulated_KillAnyEnemy"));
        // The menu starts at 120 coins, so more than 120 means at least one coin was collected.
        // The saved Coins key and the HUD text must then match the live count.
        Assert.True(Until(() => Coins.HowMuch() > 120, 6));
        Assert.Equal(Coins.HowMuch(), TTPlayerPrefs.GetInt("Coins"));
        Assert.Equal(Coins.HowMuch().ToString(), Hud.gameCurrencyText.text);
    }

    [Fact]
    public void AHitCostsHealthAndZeroHealthLosesTheRun()
    {
        Play();
        // One explosion hit leaves health at 80, the speed meter text shows the same number and a
        // vibration is logged.
        HitSpinnerWith(Explosion);
        Assert.Equal(80, Player.Health);
        Assert.Equal("80", Find<SpeedMeter>().speedText.text);
        Assert.Contains("[device] vibrate", Log.ToString());
        // With health at 10 the next explosion ends the run at once in EndPlay and moves the
        // spinner from where it stood.
        Player.Health = 10;
        Vector3 before = Player.spinner.transform.position;
        HitSpinnerWith(Explosion);
        Assert.Equal(GameState.EndPlay, Flow.State);
        Assert.NotEqual(before, Player.spinner.transform.position);
        // EndPlay lasts less than 2 and leads to Menu. Counting log matches checks that the lose
        // and end messages are each written exactly once.
        Assert.True(Until(() => Flow.State != GameState.EndPlay, 2));
        Assert.Equal(1, CountMatches(Log.ToString(), "Flow: LOSE RUN"));
        Assert.Equal(1, CountMatches(Log.ToString(), "Flow: END RUN"));
        Assert.Equal(GameState.Menu, Flow.State);
    }

    static int CountMatches(string text, string pattern)
    {
        // The pattern is read as a regular expression; the messages passed here contain only
        // letters, a colon and spaces.
        return System.Text.RegularExpressions.Regex.Matches(text, pattern).Count;
    }

    [Fact]
    public void TheRewardedVideoContinuesTheRun()
    {
        Play();
        // Three debug points are given before the debug lose so that losing opens the revive
        // dialog instead of ending the run.
        Type("click DebugButton", "click DebugGiveScoreButton", "click DebugGiveScoreButton", "click DebugGiveScoreButton", "click DebugLoseButton");
        Assert.Equal(GameState.LoseDialog, Flow.State);
        Assert.True(Hud.loseDialog.activeSelf);
        // The countdown bar's fill dropping below 1 within a second shows the revive timer is
        // running.
        Image bar = GameObject.Find("ReviveCountdown").transform.Find("Front").GetComponent<Image>();
        Assert.True(Until(() => bar.fillAmount < 1, 1));
        // Health is lowered first so the revive can be seen to restore it to maxHealth.
        Player.Health = 30;
        Type("click DebugButton", "click WatchVideoButton");
        // The video resumes Play at once, closes the dialog and leaves no active enemies.
        Assert.Equal(GameState.Play, Flow.State);
        Assert.False(Hud.loseDialog.activeSelf);
        Assert.Equal(Data.currentGeneralData.maxHealth, Player.Health);
        Assert.Empty(Find<EnemyManager>().activeEnemies);
        // After the revive a countdown text appears within 2.
        Assert.True(Until(() => Visible("ReviveCountdownText"), 2));
    }

    [Fact]
    public void GameOverShowsScoresThenCloseReturnsToTheMenu()
    {
        Play();
        // Pause then Home ends the run on the game over HUD with a score of 0.
        Type("click PauseButton", "click HomeButton");
        Assert.True(Hud.gameoverHud.activeSelf);
        Assert.Equal("Score: 0", Hud.scoreGameoverText.text);
        // Each side's percent text, stripped of its % sign, must lie between 40 and 60.
        int yanny = int.Parse(Hud.yannyPercentText.text.TrimEnd('%'));
        Assert.InRange(yanny, 40, 60);
        Assert.InRange(int.Parse(Hud.laurelPercentText.text.TrimEnd('%')), 40, 60);
        Type("click CoinsVideoButton");
        // The coins video adds hudData.gameoverRvCoinReward to the 120 starting coins.
        Assert.Equal(120 + Hud.hudData.gameoverRvCoinReward, Coins.HowMuch());
        // Closing game over shows an interstitial within 2, and one more Engine.Frame runs before
        // the main menu check.
        Type("click CloseGameoverButton");
        Assert.True(Until(() => Log.ToString().Contains("PSDK ads: interstitial shown"), 2));
        Engine.Frame();
        Assert.True(TTHudManager.IsMenuMain());
        Type("click PlayButton");
        Assert.True(Until(() => Flow.State == GameState.Play, 2));
    }

    [Fact]
    public void ReachingScoreToPassSwitchesLevelAndBackground()
    {
        Play();
        Type("click DebugButton");
        // Giving exactly level 0's scoreToPass points one at a time moves the current level to
        // index 1 and counts one EnterLevel statistic.
        for (int i = 0; i < Data.levelsData.levels[0].scoreToPass; i++)
        {
            Type("click DebugGiveScoreButton");
        }
        Assert.Same(Data.levelsData.levels[1], Data.currentLevel);
        Assert.Equal(1, TTPlayerPrefs.GetInt("Stat_Accumulated_EnterLevel"));
        var background = Find<Background>();
        // The first background object is kept so the test can check that the level switch
        // destroyed it. Unity's overloaded == makes a destroyed object compare equal to null.
        GameObject old = background.bg1;
        Type("click DebugWinButton");
        Assert.Equal(GameState.SwichLevel, Flow.State);
        Assert.True(Until(() => Flow.State == GameState.Play, 4));
        Assert.True(old == null);
        // Leaving the run resets to level 0 and time scale 1 and leaves exactly one BG_ child. The
        // final level's maxEnemiesOnScreen must equal that of the last level in the data.
        Type("click DebugButton", "click PauseButton", "click HomeButton");
        Assert.Same(Data.levelsData.levels[0], Data.currentLevel);
        Assert.Equal(1, Time.timeScale);
        Assert.Single(background.transform.Cast<Transform>(), t => t.name.StartsWith("BG_"));
        Assert.Equal(Data.levelsData.levels.Last().maxEnemiesOnScreen, Find<TTLevelManager>().finalLevel.maxEnemiesOnScreen);
    }

    [Fact]
    public void PauseFreezesEnemiesAndEscapeResumes()
    {
        Play();
        var manager = Find<EnemyManager>();
        // Two escapes in a row must leave the wave timer running.
        Type("escape", "escape");
        Assert.False(manager.waveTimerPaused);
        // This wait is not asserted; the checks below only need activeEnemies[0] to exist.
        Until(() => manager.activeEnemies.Any(e => e.transform.Find("EnemyObject").gameObject.activeSelf), 3);
        Type("escape");
        Assert.Equal(GameState.Pause, Flow.State);
        Assert.True(Visible("PausePanel"));
        // While paused, half a second of engine time must leave the first enemy exactly where it
        // was.
        Vector3 start = manager.activeEnemies[0].transform.position;
        Engine.Run(0.5f);
        Assert.Equal(start, manager.activeEnemies[0].transform.position);
        Type("escape");
        Assert.Equal(GameState.Play, Flow.State);
        Assert.False(Visible("PausePanel"));
        // The Pause and Resume buttons give the same round trip as escape.
        Type("click PauseButton", "click ResumeButton");
        Assert.Equal(GameState.Play, Flow.State);
    }

    [Fact]
    public void PointsShowAndTheBestScoreIsSavedAndReported()
    {
        Play();
        // Two debug points show as Score: 2 and are stored both as level 1's best score and as its
        // accumulated score.
        Type("click DebugButton", "click DebugGiveScoreButton", "click DebugGiveScoreButton");
        Assert.Equal("Score: 2", Hud.scoreText.text);
        Assert.Equal(2, TTPlayerPrefs.GetInt("Level1_BestScore"));
        Assert.Equal(2, TTPlayerPrefs.GetInt("Level1_AccumulatedScore"));
        // After game over is closed, 0.6 of engine time passes before the leaderboard click, which
        // logs the saved best score.
        Type("click DebugButton", "click PauseButton", "click HomeButton", "click CloseGameoverButton");
        Engine.Run(0.6f);
        Type("click LeaderboardButton");
        Assert.Contains("leaderboard, best score 2", Log.ToString());
    }

    [Fact]
    public void CoinsAreLoadedChangedSavedAndShown()
    {
        Menu();
        // The menu starts at 120 coins. One debug earn and one debug pay leave 319, so the pair
        // nets 199.
        Assert.Equal("120", Hud.menuCurrencyText.text);
        Type("click DebugButton", "click DebugEarnButton", "click DebugPayButton");
        Assert.Equal(319, TTPlayerPrefs.GetInt("Coins"));
        Assert.Equal("319", Hud.menuCurrencyText.text);
        // Booting again with keepSave loads the same 319 from the saved prefs.
        Boot(keepSave: true);
        Assert.Equal(319, Coins.HowMuch());
    }

    [Fact]
    public void SkinsArePreviewedBoughtAndSelected()
    {
        Menu();
        Type("click SkinsButton");
        // The skins menu gets one child per skin in the data.
        Assert.Equal(Data.skinsData.skins.Count, Find<TTSkinsManager>().menuSkinsContent.transform.childCount);
        Type("click Viking");
        // While Viking is previewed, its purchase button is disabled.
        Assert.False(Find<TTSkinsManager>().purchaseButton.GetComponent<Button>().enabled);
        // Buying Samurai takes 50 of the 120 coins, leaving 70. It also marks the skin purchased,
        // selects it, shows it and returns to the main panel.
        Type("click Samurai", "click PurchaseSkinButton");
        Assert.Equal(70, Coins.HowMuch());
        Assert.True(TTPlayerPrefs.GetBool("IsSkinPurchased_Samurai"));
        Assert.Equal("Samurai", TTPlayerPrefs.GetString("SelectedSkin"));
        Assert.True(Visible("SkinSamurai"));
        Assert.True(Visible("MainPanel"));
        // Selecting Ninja5 replaces Samurai both in the saved SelectedSkin and in which skin
        // object is visible.
        Type("click SkinsButton", "click Ninja5", "click SelectSkinButton");
        Assert.Equal("Ninja5", TTPlayerPrefs.GetString("SelectedSkin"));
        Assert.True(Visible("SkinNinja5") && !Visible("SkinSamurai"));
    }

    [Fact]
    public void AMagnetBoughtGrowsTheFieldInTheNextRunOnly()
    {
        Menu();
        Type("click PowerupsButton");
        // The double coins button is checked with ==, which in Unity also treats a destroyed
        // object as null.
        Assert.False(Hud.purchaseDoubleCoinsButton == null);
        // The magnet takes 100 of the 120 coins, leaving 20, and saves MagnetBoostActive for the
        // next run.
        Type("click PurchaseMagnetButton");
        Assert.Equal(20, Coins.HowMuch());
        Assert.True(TTPlayerPrefs.GetBool("MagnetBoostActive"));
        Type("click PlayButton");
        Until(() => Flow.State == GameState.Play, 2);
        var magnet = Find<MagnetHolder>();
        // During the run the magnet's scale equals boostMagnetScaleMultiplier and its particles
        // are on.
        Assert.Equal(Data.currentGeneralData.boostMagnetScaleMultiplier, magnet.transform.localScale.x);
        Assert.True(magnet.magnetParticles.activeSelf);
        // Ending the run clears both the live flag and the saved flag, so the boost lasts one run.
        Type("click PauseButton", "click HomeButton");
        Assert.False(Player.isMagnetBoostActive);
        Assert.False(TTPlayerPrefs.GetBool("MagnetBoostActive"));
    }

    [Fact]
    public void SettingsTogglesAreSavedAndApplied()
    {
        Menu();
        Type("click SettingsButton");
        Assert.True(Visible("SettingsDialog"));
        // Turning music off stops the audio source at once. Both toggles write TTUserSettings, and
        // the close button hides the dialog.
        Type("toggle MusicToggle");
        Assert.False(TTUserSettings.MusicOn);
        Assert.False(Find<TTAudioManager>().audioSource.isPlaying);
        Type("toggle VibrateToggle", "click CloseSettingsButton");
        Assert.False(TTUserSettings.VibratesOn);
        Assert.False(Visible("SettingsDialog"));
    }

    [Fact]
    public void EachPhasePlaysItsMusicAndSoundsFallBackToTheDebugSound()
    {
        Play();
        var audio = Find<TTAudioManager>();
        // Run and pause each set their own music clip. An unknown sound name falls back to
        // DebugBeep, and exactly one enabled AudioListener may exist.
        Assert.Equal("RunMusic", audio.audioSource.clip.name);
        Type("escape");
        Assert.Equal("PauseMusic", audio.audioSource.clip.name);
        audio.PlaySound("NoSuchSound");
        Assert.Contains("[sound] DebugBeep", Log.ToString());
        Assert.Single(Object.FindObjectsOfType<AudioListener>(), l => l.enabled);
    }

    [Fact]
    public void PublisherServicesAnswerAndTheStoreStaysUnpaid()
    {
        Menu();
        // Each publisher button writes a line to the shared Log, which the asserts below look for.
        // NoAds is refused while billing's PaidAnswer is unset.
        Type("click SocialConnectButton", "click LeaderboardButton", "click AchievementsButton", "click ShareButton", "click MoreAppsButton",
            "click RateUsButton", "click NoAdsButton", "click SettingsButton", "click RestoreButton", "click CloseSettingsButton");
        string log = Log.ToString();
        Assert.Contains("leaderboard, best score 0", log);
        Assert.Contains("achievements []", log);
        Assert.Contains("restored 0 items", log);
        Assert.Contains("signed in", log);
        Assert.Contains("share", log);
        Assert.Contains("app shelf", log);
        Assert.Contains("rate-us", log);
        Assert.Contains("not paid", log);
        Assert.True(Visible("NoAdsButton"));
        // With PaidAnswer set to true the NoAds purchase goes through, the button hides and ads
        // are turned off.
        PSDKMgr.Instance.GetBilling().PaidAnswer = true;
        Type("click NoAdsButton");
        Assert.False(Visible("NoAdsButton"));
        Assert.False(Find<PublishingService>().AreAdsEnabled());
    }

    [Fact]
    public void AScoreAchievementIsReportedOnceAndRemembered()
    {
        Play();
        // Ten points earn Score10, which the achievements list shows after the run. EnterLevel
        // must be 1 afterwards.
        ScoreTenThenShowAchievements();
        Assert.Matches(@"achievements \[.*Score10", Log.ToString());
        Assert.Equal(1, TTPlayerPrefs.GetInt("Stat_Accumulated_EnterLevel"));
        // After a reboot with the save kept, a vote is clicked again before Play. Scoring ten
        // again lists no achievements because Score10 is remembered as reported.
        Boot(keepSave: true);
        Type("click VoteForYannyButton", "click PlayButton");
        Until(() => Flow.State == GameState.Play, 2);
        ScoreTenThenShowAchievements();
        Assert.Contains("achievements []", Log.ToString());
    }

    static void ScoreTenThenShowAchievements()
    {
        Type("click DebugButton");
        for (int i = 0; i < 10; i++)
        {
            Type("click DebugGiveScoreButton");
        }
        Type("click DebugButton", "click PauseButton", "click HomeButton", "click CloseGameoverButton");
        Engine.Run(0.6f);
        Type("click AchievementsButton");
    }

    [Fact]
    public void DebugPanelsChangeTheLiveTuningData()
    {
        Menu();
        // Typing 2 into the gameSpeed field sets it. Plus then moves maxHealth from 100 to 100.1,
        // compared to three decimals.
        Type("click DebugButton", "type FreeParamPanelgameSpeed 2", "click Plus");
        Assert.Equal(2, Data.currentGeneralData.gameSpeed);
        Assert.Equal(100.1f, Data.currentGeneralData.maxHealth, 3);
        // Choosing index 2 in the spinnerSizeFactor drop list gives a factor of 1.25.
        Type("toggle invincibleModeTogglePanel", "choose DropListPanelspinnerSizeFactor 2");
        Assert.True(Data.currentGeneralData.invincibleMode);
        Assert.Equal(1.25f, Data.currentGeneralData.spinnerSizeFactor);
        // Saving under fast, setting gameSpeed to 1 and loading fast restores the saved 2.
        Type("type SavePanel fast", "type FreeParamPanelgameSpeed 1", "type LoadPanel fast");
        Assert.Equal(2, Data.currentGeneralData.gameSpeed);
        // The debug data view freezes time at scale 0 and closing it restores 1. The quality
        // button sets quality level 0.
        Type("click OpenDebugDataButton");
        Assert.Equal(0, Time.timeScale);
        Type("click CloseDebugDataButton", "click QualityButton");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void HideHelpersFollowTheFlowAndTheUnlockBarShows()
    {
        Menu();
        // In the menu the loading text and run banner are hidden, and the unlock bar reads 0/10.
        // In Play the banner shows and the logo hides, and pausing hides the HideInPause target.
        Assert.False(Visible("LoadingText"));
        Assert.False(Visible("RunBanner"));
        Assert.Equal("0/10", GameObject.Find("LevelUnlockBar").transform.Find("BG").Find("Text").GetComponent<Text>().text);
        Type("click PlayButton");
        Until(() => Flow.State == GameState.Play, 2);
        Assert.True(Visible("RunBanner"));
        Assert.False(Visible("MenuLogo"));
        Type("click PauseButton");
        Assert.False(Find<HideInPause>().target.activeSelf);
    }
}
