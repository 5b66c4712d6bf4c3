/*
 * Runs the game's HUD screens and menu flow. It switches between the vote, main menu, in-run,
 * pause, lose/revive, game-over and skins panels, and passes button presses on to the game flow,
 * score, currency, skins, player state and publishing service. A static MenuState records where
 * the UI is, and static helpers let other code query it. Menu transitions are LeanTween animations
 * whose completion callbacks move the state forward, and the run lifecycle overrides set up the
 * panels for each phase. Score and currency texts follow events subscribed in Awake and removed in
 * OnDestroy.
 */
using RenvoBex;
using UnityEngine;
using UnityEngine.UI;

namespace ObroVik
{
    public class TTHudManager : TTBehaviour
    {

        public GameObject menuHud;
        public GameObject gameHud;
        public GameObject gameoverHud;
        public GameObject voteHud;
        public GameObject skinsHud;
        public GameObject settingsDialog;
        public GameObject loseDialog;
        public GameObject debugDialog;
        public GameObject powerupsDialog;

        public GameObject leftButtonsPanel;
        public GameObject rightButtonsPanel;
        public GameObject bottomButtonsPanel;

        public GameObject mainPanel;
        public GameObject speedMeter;
        public GameObject scorePanel;
        public GameObject pauseButton;
        public GameObject bannerSpace;

        public GameObject pauseMaskPanel;

        public GameObject pausePanel;

        public GameObject powerupsButton;
        public GameObject soundToggle;
        public GameObject musicToggle;
        public GameObject vibrateToggle;
        public GameObject socialConenctButton;
        public GameObject restorePurchasesButton;
        public GameObject noAdsButton;

        public ReviveCountdownProgressBar reviveCounter;

        public Text scoreText;
        public Text bestScoreText;
        public Text menuCurrencyText;
        public Text gameCurrencyText;
        public Text yannyPercentText;
        public Text laurelPercentText;
        public Slider percentSlideImage;
        public Text bestScoreGameoverText;
        public Text scoreGameoverText;
        public Text powerupMagnetPriceText;
        public Text powerupExtralifePriceText;

        private GameObject menuSkinsHolder;
        private GameObject mainCamera;

        /// <summary>
        /// Counts the revive dialogs shown in the current run. It is reset in OnRunEnter and
        /// compared with flowData.allowedRevives in OnRunLose.
        /// </summary>
        private int usedRevivesInRun;
        /// <summary>
        /// Home positions for panels that get tweened away. They are captured in Awake; mainBottomY
        /// is re-read in MainToGame and scorePanelX in OnRunEnter, just before those panels move.
        /// </summary>
        private float mainLeftX, mainRightX, mainPanelX, mainBottomY, skinsPanelY, speedMeterX, scorePanelX;


        /// <summary>
        /// Read once in Awake. It decides whether the currency update event is subscribed.
        /// </summary>
        private bool showCurrency;

        private const string NO_ADS_IAP = "com.norsano.spinnergames.noads";

        public Button purchaseMagnetButton, purchaseExtraLifeButton, purchaseDoubleCoinsButton;
        public GameObject ownMagnetPanel, ownExtraLifePanel;

        public GameObject powerupsMask;

        /// <summary>
        /// The in-between values (MainToGame, GameoverToMain, Interstitial) cover running
        /// transitions. Handlers that require Main or Skins ignore taps during them.
        /// </summary>
        enum MenuState
        {
            Main,
            MainToGame,
            InRun,
            GameToGameover,
            GameOver,
            GameoverToMain,
            Skins,
            Interstitial,
            Vote
        }

        /// <summary>
        /// Stores why a rewarded video was requested, so OnRVReturn knows what to grant when the
        /// video finishes.
        /// </summary>
        enum RVReason
        {
            Undefined,
            ContinueGame,
            Coins,
            Item

        }
        
        public GameObject settingsMask;
        
        public PublishingService gsdkSupport;

        public GameObject yannyTitleGO, laurelTitleGO, yannyStarGO, laurelStarGO;

        public Text socialConnectText;
        public Text coinRvButtonText;

        /// <summary>
        /// Instance flag that decides whether OnShowInterstitialDone returns to Main or Vote. The
        /// static fields below keep the vote result and the derived colors at class level.
        /// </summary>
        public bool voteTaken;
        public static bool voteWasTaken;
        public static bool voteForYanny = false;
        public static Color enemyColor, playerColor;
        
        public Color YannyColor;
        public Color LaurelColor;

        public InputListener inputListener;
        public GameObject SpinnerActivatorGO;

        private RVReason rvReason;
        private bool settingsDialogOpen = false;

        /// <summary>
        /// Static, so IsMenuMain, IsMenuSkins and IsMenuGameover work without an instance
        /// reference.
        /// </summary>
        private static MenuState state;


        void Awake()
        {
            base.Awake();

            // Hooks the sound and purchase events on the gsdkSupport reference assigned to the
            // field at this point. Start later reassigns that field with FindObjectOfType.
            SetInputs();

            mainCamera = GameObject.Find("Main Camera");

            // Positions are taken before any tween moves the panels. GameToMain and
            // RunStartHudEntrance move the panels back to these values.
            mainLeftX = leftButtonsPanel.transform.position.x;
            mainRightX = rightButtonsPanel.transform.position.x;
            mainPanelX = mainPanel.transform.position.x;
            mainBottomY = bottomButtonsPanel.transform.position.y;
            skinsPanelY = skinsHud.transform.localPosition.y;

            speedMeterX = speedMeter.transform.position.x;
            scorePanelX = scorePanel.transform.position.x;

            skinsHud.SetActive(true);
            
            restorePurchasesButton.SetActive(false);

            // A missing service counts as logged out. The connect button is only forced visible in
            // the logged-out case.
            if (gsdkSupport && gsdkSupport.IsLoggedInSocial())
            {
                socialConnectText.text = "Log Out";
            }
            else
            {
                socialConnectText.text = "Log In";
                socialConenctButton.SetActive(true);
            }

            showCurrency = UseCurrency();

            soundToggle.GetComponent<Toggle>().isOn = TTUserSettings.SfxOn;

            musicToggle.GetComponent<Toggle>().isOn = TTUserSettings.MusicOn;

            vibrateToggle.GetComponent<Toggle>().isOn = TTUserSettings.VibratesOn;
            
            powerupMagnetPriceText.text = dataHolder.currentGeneralData.boostCostMagnet.ToString();
            powerupExtralifePriceText.text = dataHolder.currentGeneralData.boostCostExtraLife.ToString();


            bottomButtonsPanel.gameObject.SetActive(hudData.showMenuButtonsPanel);

            TTScoreManager.OnScoreUpdated += OnScoreUpdated;

            // Currency updates are only subscribed when currency is used. OnDestroy removes the
            // handler either way, and removing a handler that was never added does nothing.
            if (showCurrency)
            {
                TTCurrencyManager.OnCurrencyUpdated += OnCurrencyUpdated;
            }

            UpdatePowerupPanels();

        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            TTScoreManager.OnScoreUpdated -= OnScoreUpdated;
            TTCurrencyManager.OnCurrencyUpdated -= OnCurrencyUpdated;
        }

        void SetInputs()
        {
            gsdkSupport.OnPsdkToggleSound += PauseGameMusicByPsdk;
            gsdkSupport.OnPurchaseSuccess += OnPurchaseSuccess;
        }

        void SetSettingToggles()
        {
            soundToggle.GetComponent<Toggle>().isOn = TTUserSettings.SfxOn;
            musicToggle.GetComponent<Toggle>().isOn = TTUserSettings.MusicOn;
            vibrateToggle.GetComponent<Toggle>().isOn = TTUserSettings.VibratesOn;

        }
                
        public void Start()
        {
            // Fills the score and currency texts right away instead of waiting for the first
            // update event.
            OnScoreUpdated();
            OnCurrencyUpdated();
            

            gameHud.SetActive(false);
            gameoverHud.SetActive(false);
            skinsHud.SetActive(false);
            
            voteTaken = false;
            
            if (voteTaken)
            {
                voteWasTaken = true;
                voteForYanny = TTPlayerPrefs.GetBool("VoteForYanny", false);
                yannyTitleGO.SetActive(voteForYanny);
                laurelTitleGO.SetActive(!voteForYanny);

                yannyStarGO.SetActive(voteForYanny);
                laurelStarGO.SetActive(!voteForYanny);

                menuHud.SetActive(true);
                voteHud.SetActive(false);
                state = MenuState.Main;
                
                playerColor = voteForYanny ? YannyColor : LaurelColor;
                enemyColor = voteForYanny ? LaurelColor : YannyColor;
            }
            else
            {
                // Shows the vote screen with the menu hidden. State Vote keeps the play and skins
                // handlers inactive until a vote button sets Main.
                menuHud.SetActive(false);
                voteHud.SetActive(true);
                state = MenuState.Vote;
                
                audioManager.PlayVoteMusic();
            }
            

            gsdkSupport = FindObjectOfType<PublishingService>();


            // The text is optional. It shows the coins granted by a successful coin rewarded
            // video.
            if (coinRvButtonText)
            {
                coinRvButtonText.text = "+" + hudData.gameoverRvCoinReward;
            }

            // The no-ads button is visible only while ads are still enabled.
            noAdsButton.SetActive(gsdkSupport.AreAdsEnabled());
        }



        void OnPurchaseSuccess(string genericIapId)
        {
            // Only the no-ads product is handled here; purchases of any other product id are
            // ignored.
            if (genericIapId == NO_ADS_IAP)
            {
                gsdkSupport.DisableAdsPermanently();
                noAdsButton.SetActive(false);
            }
        }

        void SetItemX(GameObject go, float newX)
        {
            Vector3 pos = go.transform.position;
            pos.x = newX;
            go.transform.position = pos;
        }

        public override void OnRunEnter()
        {
            // Swaps the menu and game-over screens for the game HUD and parks the speed meter and
            // score panel at x = -100. RunStartHudEntrance then slides them back in, and score
            // tracking and the revive count start fresh.
            menuHud.SetActive(false);
            gameoverHud.SetActive(false);
            gameHud.SetActive(true);
            

            pauseButton.SetActive(flowData.allowPause);

            pauseMaskPanel.SetActive(false);
            pausePanel.SetActive(false);

            // The score panel's home x is re-read before it is moved off screen, so
            // RunStartHudEntranceStep2 returns it to this spot.
            scorePanelX = scorePanel.transform.position.x;

            SetItemX(speedMeter, -100);
            SetItemX(scorePanel, -100);

            scoreManager.StartGame();

            usedRevivesInRun = 0;

            state = MenuState.InRun;
            RunStartHudEntrance();
        }

        public override void OnRunStart()
        {

        }

        public override void OnRunExit()
        {
            // Scoring ends here. The player then goes either straight to the main menu (when
            // skipScoreOverlay is set) or to the game-over screen with the vote percentage.
            state = MenuState.GameOver;

            loseDialog.SetActive(false);
            
            gameHud.SetActive(false);


            scoreManager.EndGame();

            if (hudData.skipScoreOverlay)
            {
                state = MenuState.Main;
                menuHud.SetActive(true);
                GameToMain();
            }
            else
            {
                // The shown percentage drifts from the last saved value (default 0.5) by a random
                // step in [-0.02, 0.02]. It is clamped to 0.4..0.6 and saved. For example, 0.59 +
                // 0.02 = 0.61 clamps to 0.6, which shows as 60% and 40%.
                float previousPercent = TTPlayerPrefs.GetFloat("PreviousPercent", 0.5f);

                float currentChange = Random.Range(-0.02f, 0.02f);

                float rawPercentage = previousPercent + currentChange;

                rawPercentage = Mathf.Clamp(rawPercentage, 0.4f, 0.6f);

                TTPlayerPrefs.SetFloat("PreviousPercent", rawPercentage);

                rawPercentage *= 100;

                yannyPercentText.text = rawPercentage.ToString("F0") + "%";
                laurelPercentText.text = (100 - rawPercentage).ToString("F0") + "%";

                percentSlideImage.value = 0.5f;

                // Animates the slider from 50 to the new percentage over 1 second. UpdatePercent
                // converts each value to the slider's 0..1 range.
                LeanTween.value(gameObject, UpdatePercent, 50, rawPercentage, 1);

                SpinnerActivatorGO.SetActive(false);

                gameoverHud.SetActive(true);
                skinsManager.RefreshSkin();
            }
            
            // Refreshes the owned-powerup panels and the powerups button from the current boost
            // flags on both paths.
            UpdatePowerupPanels();
        }

        public void UpdatePercent(float value)
        {
            percentSlideImage.value = value * 0.01f;
        }

        public override void OnRunEnd()
        {

        }

        public override void OnRunPause()
        {
            // With pausing disabled, the pause panels never appear.
            if (!flowData.allowPause)
            {
                return;
            }
            pauseButton.SetActive(false);
            pauseMaskPanel.SetActive(true);
            pausePanel.SetActive(true);
        }

        public override void OnRunResume()
        {
            pauseMaskPanel.SetActive(false);
            pausePanel.SetActive(false);
            pauseButton.SetActive(true);
        }

        public override void OnRunContinue()
        {
            loseDialog.SetActive(false);
            pauseButton.SetActive(flowData.allowPause);
        }

        public override void OnRunLose()
        {
            scoreManager.EndGame();
            // A revive is offered only while revives remain and the score passes the threshold set
            // in general data. For example, with allowedRevives = 1 the first loss shows the lose
            // dialog and its countdown, and the second loss goes straight to ExitRun.
            if (usedRevivesInRun < flowData.allowedRevives && scoreManager.IsAboveReviveThreshold(dataHolder.currentGeneralData.reviveMinScoreRequirement, dataHolder.currentGeneralData.reviveBestScorePercentageRequirement))
            {
                pauseButton.SetActive(false);
                loseDialog.SetActive(true);
                usedRevivesInRun++;
                skinsManager.RefreshSkin();
                reviveCounter.StartCount();
            }
            else
            {
                gameFlow.ExitRun();
            }
        }

        public override void OnRunStartSwitchLevel()
        {
        }

        public override void OnRunEndSwitchLevel()
        {
        }

        public void OnScoreUpdated()
        {
            scoreText.text = hudData.scorePrefix + scoreManager.Score.ToString();
            bestScoreText.text = hudData.bestScorePrefix + scoreManager.BestScore.ToString();

            // The game-over score text gets overlayScorePrefix in front of the normal score
            // prefix.
            scoreGameoverText.text = hudData.overlayScorePrefix + hudData.scorePrefix + scoreManager.Score.ToString();
            bestScoreGameoverText.text = hudData.bestScorePrefix + scoreManager.BestScore.ToString();
        }

        public void OnCurrencyUpdated()
        {
            menuCurrencyText.text = HowMuchCurrnecy().ToString();
            gameCurrencyText.text = HowMuchCurrnecy().ToString();
        }

        public void PlayButtonClicked()
        {
            Debug.Log("PlayButtonClicked, state=" + state);
            // Ignored unless the state is Main, which also blocks repeated taps once MainToGame
            // has begun.
            if (IsMenuMain())
            {
                MainToGame();
            }
        }

        public void PauseButtonClicked()
        {
            PlaySound("ButtonClick");
            // Pauses the game flow and also sets the pause panels directly.
            gameFlow.PauseRun();

            pauseButton.SetActive(false);
            pauseMaskPanel.SetActive(true);

            pausePanel.SetActive(true);

        }

        public void ResumeButtonClicked()
        {
            PlaySound("ButtonClick");
            pauseMaskPanel.SetActive(false);

            pausePanel.SetActive(false);

            pauseButton.SetActive(true);

            gameFlow.ResumeRun();

        }


        public void HomeButtonClicked()
        {
            PlaySound("ButtonClick");
            // Closes the pause panels before exiting the run.
            pauseMaskPanel.SetActive(false);

            pausePanel.SetActive(false);

            gameFlow.ExitRun();

        }

        public void CloesGameoverButtonClicked()
        {
            PlaySound("ButtonClick");
            // Main is set here, but GameToMain replaces it at once with GameoverToMain. The
            // spinner activator hidden in OnRunExit is turned back on.
            state = MenuState.Main;
            SpinnerActivatorGO.SetActive(true);
            gameoverHud.SetActive(false);
            menuHud.SetActive(true);
            GameToMain();
        }

        public void DebugButtonClicked()
        {
            debugDialog.SetActive(!debugDialog.activeSelf);
        }

        public void DebugLoseGameClicked()
        {
            gameFlow.LoseRun();
        }

        public void DebugWinGameClicked()
        {
            gameFlow.StartSwitchLevel();
        }

        public void DebugEarnButtonClicked()
        {
            EarnCurrency(200);
        }

        public void DebugPayButtonClicked()
        {
            PayCurrency(1);
        }

        public void DebugGiveScoreButtonClicked()
        {
            GiveScore(1);
        }

        public void WatchRVForContinueButtonClicked()
        {
            // rvReason must be set before the video is shown, because OnRVReturn reads it when the
            // callback arrives.
            rvReason = RVReason.ContinueGame;
            gsdkSupport.ShowRewardedVideo(OnRVReturn);
        }

        public void WatchRVForCoinsButtonClicked()
        {
            rvReason = RVReason.Coins;
            gsdkSupport.ShowRewardedVideo(OnRVReturn);
        }

        public void OnRVReturn(bool success)
        {
            Debug.LogFormat("RV return: [{0}]", success);

            // On success, a continue resumes the run and a coin video grants gameoverRvCoinReward.
            // A failed continue video ends the run, and a failed coin video does nothing. Item and
            // Undefined grant nothing.
            if (success)
            {
                if (rvReason == RVReason.ContinueGame)
                {
                    gameFlow.ContinueRun();
                }
                else if (rvReason == RVReason.Coins)
                {
                    EarnCurrency(hudData.gameoverRvCoinReward);
                }
            }
            else if (rvReason == RVReason.ContinueGame)
            {
                gameFlow.ExitRun();
            }
        }


        public void RestartButtonClicked()
        {
            PlaySound("ButtonClick");
            gameFlow.EnterRun();
        }

        public void SocialConnectButtonClicked()
        {
            Debug.Log("Social Connect clicked");
            PlaySound("ButtonClick");
            gsdkSupport.LoginSocial();
        }

        public void LeaderboardButtonClicked()
        {
            Debug.Log("Leaderboard clicked");
            PlaySound("ButtonClick");
            gsdkSupport.ShowLeaderboards();
        }

        public void AchivementsButtonClicked()
        {
            Debug.Log("Achivements clicked");
            PlaySound("ButtonClick");

            gsdkSupport.ShowAchievements();
        }

        public void ShareButtonClicked()
        {
            Debug.Log("Share clicked");

            PlaySound("ButtonClick");
            gsdkSupport.Share();
        }

        public void MoreAppsClicked()
        {
            Debug.Log("More Apps clicked");

            PlaySound("ButtonClick");
            gsdkSupport.ShowAppShelf();
        }

        public void RateUsButtonClicked()
        {
            PlaySound("ButtonClick");
            gsdkSupport.ShowRateUs();
        }

        public void StoreButtonClicked()
        {
            Debug.Log("Store clicked");
            PlaySound("ButtonClick");

        }

        void UpdatePowerupPanels()
        {
            // Each owned panel mirrors its boost flag, and the powerups button hides while any
            // boost is active.
            ownMagnetPanel.SetActive(playerState.isMagnetBoostActive);
            ownExtraLifePanel.SetActive(playerState.isExtraLifeBoostActive);

            powerupsButton.SetActive(!playerState.isBoostActive);

        }

        public void PowerupsButtonClicked()
        {
            // The dialog and the mask are flipped separately from their own activeSelf. The buy
            // buttons are enabled according to affordability only when the dialog is being opened.
            if (powerupsDialog.activeSelf)
            {
                PlaySound("PanelClose");
            }
            else
            {
                PlaySound("PanelOpen");
            }


            

            if (!powerupsDialog.activeSelf)
            {
                purchaseMagnetButton.GetComponent<Button>().enabled = CanAffordCurrency(dataHolder.currentGeneralData.boostCostMagnet);
                purchaseExtraLifeButton.GetComponent<Button>().enabled = CanAffordCurrency(dataHolder.currentGeneralData.boostCostExtraLife);
            }

            powerupsDialog.SetActive(!powerupsDialog.activeSelf);

            powerupsMask.SetActive(!powerupsMask.activeSelf);
        }

        public void PurchaseMagnetButtonClicked()
        {
            // Affordability is checked again here, because the button state was computed only when
            // the dialog opened.
            if (CanAffordCurrency(dataHolder.currentGeneralData.boostCostMagnet))
            {
                PlaySound("Buy");
                playerState.PurchaseMagnet();

                UpdatePowerupPanels();

                powerupsDialog.SetActive(false);
                powerupsMask.SetActive(false);
            }
            else
            {
                PlaySound("PurchaseFail");
            }
        }

        public void PurchaseNoAdsButtonClicked()
        {
            gsdkSupport.PurchaseItem(NO_ADS_IAP);
        }

        public void RestorePurchases()
        {
            gsdkSupport.RestorePurchases();
        }

        public void PurchaseExtraLifeButtonClicked()
        {
            if (CanAffordCurrency(dataHolder.currentGeneralData.boostCostExtraLife))
            {
                PlaySound("Buy");
                playerState.PurchaseExtraLife();

                UpdatePowerupPanels();
                powerupsDialog.SetActive(false);
                powerupsMask.SetActive(false);
            }
            else
            {
                PlaySound("PurchaseFail");
            }
        }

        public void PurcahseDoubleCoinsButtonClicked()
        {

            PlaySound("ButtonClick");
            playerState.PurchaseDoubleCoins();


            UpdatePowerupPanels();
            powerupsDialog.SetActive(false);
            powerupsMask.SetActive(false);

        }

        public void SkinsButtonClicked()
        {
            // Only from Main. The menu spinner is hidden while the skins screen is shown.
            if (!IsMenuMain())
            {
                return;
            }
            PlaySound("ButtonClick");
            state = MenuState.Skins;

            playerState.spinner.SetActive(false);
            skinsHud.SetActive(true);
            menuHud.SetActive(false);
        }

        public void SkinBackButtonClicked()
        {
            if (!IsMenuSkins())
            {
                return;
            }
            PlaySound("ButtonClick");
            // Back also calls SelectSkin, the same as the select button, before returning to the
            // menu.
            skinsManager.SelectSkin();
            playerState.spinner.SetActive(true);


            skinsHud.SetActive(false);
            menuHud.SetActive(true);


            state = MenuState.Main;
        }

        public void SelectSkinButtonClicked()
        {
            if (!IsMenuSkins())
            {
                return;
            }

            PlaySound("ButtonClick");


            skinsManager.SelectSkin();
            skinsHud.SetActive(false);

            playerState.spinner.SetActive(true);
            menuHud.SetActive(true);

            state = MenuState.Main;
        }

        public void PurchaseSkinButtonClicked()
        {
            Debug.Log("Purchase attempt");
            if (!IsMenuSkins())
            {
                return;
            }

            // If the purchase succeeds, the skins screen closes back to the menu. If it fails, the
            // player stays on the skins screen and hears the fail sound.
            if (skinsManager.PurchaseSkin())
            {

                PlaySound("Buy");

                playerState.spinner.SetActive(true);
                skinsHud.SetActive(false);
                menuHud.SetActive(true);

                state = MenuState.Main;
            }
            else
            {
                PlaySound("PurchaseFail");
            }
        }

        public void SettingsButtonClicked()
        {
            Debug.Log("settings");

            // Allowed from the main menu, pause or game-over. settingsDialogOpen, not the panel's
            // activeSelf, tracks whether the dialog is open.
            if (IsMenuMain() || IsPaused() || IsMenuGameover())
            {

                if (settingsDialogOpen)
                {
                    PlaySound("PanelClose");
                }
                else
                {
                    PlaySound("PanelOpen");
                }

                settingsDialog.SetActive(!settingsDialogOpen);
                settingsMask.SetActive(!settingsDialogOpen);

                settingsDialogOpen = !settingsDialogOpen;
            }

        }

        public void MusicToggleChanged(bool isChecked)
        {
            // Saves the preference, switches the music, then resyncs all three toggles from the
            // saved settings.
            TTUserSettings.MusicOn = isChecked;
            Debug.Log("Music turned " + (isChecked ? "on" : "off"));

            PlaySound("ButtonClick");

            if (isChecked)
            {
                audioManager.MusicTurnedOn();
            }
            else
            {
                audioManager.MusicTurnedOff();
            }
            SetSettingToggles();
        }

        public void SoundToggleChanged(bool isChecked)
        {
            TTUserSettings.SfxOn = isChecked;
            Debug.Log("Sound turned " + (isChecked ? "on" : "off"));
            
            PlaySound("ButtonClick");
            
            SetSettingToggles();
        }

        public void VibeToggleChanged(bool isChecked)
        {
            TTUserSettings.VibratesOn =  isChecked;

            PlaySound("ButtonClick");
            
            SetSettingToggles();

        }

        /// <summary>
        /// Follows the publishing service's mute signal without changing the saved music
        /// preference.
        /// </summary>
        void PauseGameMusicByPsdk(bool isMuted)
        {
            Debug.Log("PauseGameMusicByPsdk isMuted="+ isMuted);
            if (isMuted)
            {
                audioManager.MusicTurnedOff();
            }
            else
            {
                audioManager.MusicTurnedOn();
            }
        }

        public void VoteForYannyButtonClicked()
        {
            // Saves the choice, shows the matching title and star, sets the player and enemy
            // colors, and moves to Main.
            TTPlayerPrefs.SetBool("VoteForYanny", true);

            voteHud.SetActive(false);
            yannyTitleGO.SetActive(true);
            laurelTitleGO.SetActive(false);
            yannyStarGO.SetActive(true);
            laurelStarGO.SetActive(false);

            menuHud.SetActive(true);

            voteForYanny = true;

            voteWasTaken = true;
            
             voteTaken = true;
            
            playerColor = YannyColor;
            enemyColor = LaurelColor;

            state = MenuState.Main;
            
            audioManager.VoteWasTaken();
        }

        public void VoteForLaurelButtonClicked()
        {
            TTPlayerPrefs.SetBool("VoteForYanny", false);
            voteHud.SetActive(false);
            yannyTitleGO.SetActive(false);
            laurelTitleGO.SetActive(true);

            yannyStarGO.SetActive(false);
            laurelStarGO.SetActive(true);


            
            menuHud.SetActive(true);

            voteForYanny = false;
            voteWasTaken = true;
            
            voteTaken = true;

            playerColor = LaurelColor;
            enemyColor = YannyColor;

            state = MenuState.Main;
            
            audioManager.VoteWasTaken();
        }


        public static bool IsMenuMain()
        {
            return state == MenuState.Main;
        }

        public static bool IsMenuSkins()
        {
            return state == MenuState.Skins;
        }

        public static bool IsMenuGameover()
        {
            return state == MenuState.GameOver;
        }

        /// <summary>
        /// Moves the spinner to its game scale, resumes spinning and normal time, then slides the
        /// left and bottom panels to -50. The run only starts when the bottom tween completes.
        /// </summary>
        void MainToGame()
        {
            
            FindObjectOfType<ScaleOnStartAbility>().ScaleToGame();
            FindObjectOfType<SpinAbility>().ResumeSpinning();
            Time.timeScale = 1;
            state = MenuState.MainToGame;

            // Bottom y is captured again so that GameToMain restores this exact position.
            mainBottomY = bottomButtonsPanel.transform.position.y;

            LeanTween.moveX(leftButtonsPanel, -50, 0.4f);
            LTDescr bottomMove = LeanTween.moveY(bottomButtonsPanel, -50, 0.4f);

            bottomMove.setOnComplete(MainToGameStep2);
        }

        void MainToGameStep2()
        {
            state = MenuState.InRun;
            gameFlow.EnterRun();

        }
        
        void RunStartHudEntrance()
        {
            // The speed meter slides home over 0.25 s, and only after that the score panel slides
            // home over 0.4 s.
            LTDescr speedMeterMove = LeanTween.moveX(speedMeter, speedMeterX, 0.25f);

            speedMeterMove.setOnComplete(RunStartHudEntranceStep2);
        }

        void RunStartHudEntranceStep2()
        {
            
            LeanTween.moveX(scorePanel, scorePanelX, 0.4f);

        }
        
        /// <summary>
        /// Reverses MainToGame's panel moves, then shows a scene transition. The state passes
        /// through GameoverToMain and Interstitial, so menu handlers stay blocked until
        /// OnShowInterstitialDone runs.
        /// </summary>
        void GameToMain()
        {
            state = MenuState.GameoverToMain;
            Time.timeScale = 1;

            LeanTween.moveX(leftButtonsPanel, mainLeftX, 0.4f);
            LTDescr bottomMove = LeanTween.moveY(bottomButtonsPanel, mainBottomY, 0.4f);

            bottomMove.setOnComplete(GameToMainStep2);
        }

        void GameToMainStep2()
        {
            state = MenuState.Interstitial;


            gsdkSupport.ShowSceneTransition(OnShowInterstitialDone);
        }

        public void OnShowInterstitialDone()
        {
            // Returns to Main, or to Vote if this instance has not recorded a vote.
            if (voteTaken)
            {
                state = MenuState.Main;
            }
            else
            {
                state = MenuState.Vote;
            }
        }
    }
}
