namespace ObroVik
{
    using System;
    using TabTale.Plugins.PSDK;
    using UnityEngine;

    /// <summary>
    /// Hands the game's requests on to the publisher SDK: sign-in, leaderboard and achievements,
    /// the store, ads and the share, app shelf and rate-us pages. Sits on the scene object
    /// "PSDKSupport".
    /// </summary>
    public class PublishingService : MonoBehaviour
    {
        #region Public members

        /// <summary>
        /// Raised with the id of each item the store grants, on a purchase or a restore.
        /// </summary>
        public event Action<string> OnPurchaseSuccess = (id) => { };

        /// <summary>
        /// Raised with true when an ad opens and with false when it closes, so the music pauses
        /// meanwhile.
        /// </summary>
        public event Action<bool> OnPsdkToggleSound = (b) => { };

        #endregion

        #region Private members

        /// <summary>
        /// Saved, so ads stay off for good once bought away.
        /// </summary>
        private const string ADS_DISABLED_KEY = "AdsDisabled";

        #endregion

        #region Social

        public bool IsLoggedInSocial()
        {
            return PSDKMgr.Instance.GetSocial().IsSignedIn();
        }

        public void LoginSocial()
        {
            PSDKMgr.Instance.GetSocial().SignIn();
        }

        public void UpdateLeaderboard(int score)
        {
            PSDKMgr.Instance.GetSocial().ReportScore(score);
        }

        public void ReportAchievement(string id)
        {
            PSDKMgr.Instance.GetSocial().ReportAchievement(id);
        }

        public void ShowLeaderboards()
        {
            PSDKMgr.Instance.GetSocial().ShowLeaderboard();
        }

        public void ShowAchievements()
        {
            PSDKMgr.Instance.GetSocial().ShowAchievements();
        }

        #endregion

        #region Billing

        public void PurchaseItem(string id)
        {
            if (PSDKMgr.Instance.GetBilling().Purchase(id))
            {
                OnPurchaseSuccess(id);
            }
        }

        public void RestorePurchases()
        {
            foreach (string id in PSDKMgr.Instance.GetBilling().Restore())
            {
                OnPurchaseSuccess(id);
            }
        }

        #endregion

        #region Ads

        public void ShowRewardedVideo(Action<bool> onDone)
        {
            PSDKMgr.Instance.GetAds().ShowRewardedVideo((showing) => OnPsdkToggleSound(showing), onDone);
        }

        /// <summary>
        /// Shows an interstitial only while ads are enabled; onDone is called either way.
        /// </summary>
        public void ShowSceneTransition(Action onDone)
        {
            if (AreAdsEnabled())
            {
                PSDKMgr.Instance.GetAds().ShowInterstitial((showing) => OnPsdkToggleSound(showing), onDone);
            }
            else
            {
                onDone();
            }
        }

        public bool AreAdsEnabled()
        {
            return !TTPlayerPrefs.GetBool(ADS_DISABLED_KEY, false);
        }

        public void DisableAdsPermanently()
        {
            TTPlayerPrefs.SetBool(ADS_DISABLED_KEY, true);
        }

        #endregion

        #region Other services

        public void Share()
        {
            PSDKMgr.Instance.Share();
        }

        public void ShowAppShelf()
        {
            PSDKMgr.Instance.ShowAppShelf();
        }

        public void ShowRateUs()
        {
            PSDKMgr.Instance.ShowRateUs();
        }

        #endregion
    }
}
