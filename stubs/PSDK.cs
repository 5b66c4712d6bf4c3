// A plain stand-in for the publisher SDK (ads, in-app billing, sign-in); it does no network and prints what it would do.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    /// <summary>
    /// Entry point of the SDK: setup, the services, and the share, app shelf and rate-us pages.
    /// </summary>
    public class PSDKMgr
    {
        public static PSDKMgr Instance = new PSDKMgr();

        /// <summary>
        /// Test hook: makes Setup fail.
        /// </summary>
        public bool FailSetup;

        private readonly PsdkBilling billing = new PsdkBilling();
        private readonly PsdkSocial social = new PsdkSocial();
        private readonly PsdkAds ads = new PsdkAds();

        public bool Setup()
        {
            return !FailSetup;
        }

        public PsdkBilling GetBilling()
        {
            return billing;
        }

        public PsdkSocial GetSocial()
        {
            return social;
        }

        public PsdkAds GetAds()
        {
            return ads;
        }

        public void Share()
        {
            Debug.Log("PSDK: would open the share sheet");
        }

        public void ShowAppShelf()
        {
            Debug.Log("PSDK: would open the app shelf");
        }

        public void ShowRateUs()
        {
            Debug.Log("PSDK: would open the rate-us page");
        }
    }

    /// <summary>
    /// In-app billing. The store answers unpaid unless a test sets PaidAnswer; a restore grants
    /// only what was paid for.
    /// </summary>
    public class PsdkBilling
    {
        /// <summary>
        /// Test hook: makes every purchase answer paid.
        /// </summary>
        public bool PaidAnswer;

        private bool initialised;
        private readonly List<string> paidItems = new List<string>();

        public bool IsInitialised()
        {
            return initialised;
        }

        public void InitBilling()
        {
            initialised = true;
        }

        /// <summary>
        /// True when the item is paid for.
        /// </summary>
        public bool Purchase(string itemId)
        {
            Debug.Log("PSDK billing: " + itemId + (PaidAnswer ? " paid" : " not paid"));
            if (PaidAnswer && !paidItems.Contains(itemId))
            {
                paidItems.Add(itemId);
            }
            return PaidAnswer;
        }

        /// <summary>
        /// The ids of the items granted again.
        /// </summary>
        public List<string> Restore()
        {
            Debug.Log("PSDK billing: restored " + paidItems.Count + " items");
            return new List<string>(paidItems);
        }
    }

    /// <summary>
    /// Sign-in of the local player, leaderboard and achievements.
    /// </summary>
    public class PsdkSocial
    {
        private bool signedIn;
        private int bestScore;
        private readonly List<string> achievements = new List<string>();

        public void Init()
        {
        }

        public bool IsSignedIn()
        {
            return signedIn;
        }

        public void SignIn()
        {
            signedIn = true;
            Debug.Log("PSDK social: local player signed in");
        }

        public void ReportScore(int score)
        {
            bestScore = Math.Max(bestScore, score);
        }

        public void ReportAchievement(string id)
        {
            if (!achievements.Contains(id))
            {
                achievements.Add(id);
            }
        }

        public void ShowLeaderboard()
        {
            Debug.Log("PSDK social: leaderboard, best score " + bestScore);
        }

        public void ShowAchievements()
        {
            Debug.Log("PSDK social: achievements [" + string.Join(", ", achievements) + "]");
        }
    }

    /// <summary>
    /// Ads. A rewarded video is watched unless a test sets RewardedNotFilled; an interstitial
    /// opens and closes at once.
    /// </summary>
    public class PsdkAds
    {
        /// <summary>
        /// Test hook: makes a rewarded video answer not filled.
        /// </summary>
        public bool RewardedNotFilled;

        /// <summary>
        /// onShowing hears true when the video opens and false when it closes; onDone hears
        /// whether it was watched.
        /// </summary>
        public void ShowRewardedVideo(Action<bool> onShowing, Action<bool> onDone)
        {
            if (RewardedNotFilled)
            {
                Debug.Log("PSDK ads: rewarded video not filled");
                onDone(false);
                return;
            }
            Debug.Log("PSDK ads: rewarded video watched");
            onShowing(true);
            onShowing(false);
            onDone(true);
        }

        public void ShowInterstitial(Action<bool> onShowing, Action onDone)
        {
            Debug.Log("PSDK ads: interstitial shown");
            onShowing(true);
            onShowing(false);
            onDone();
        }
    }
}
