// Stand-ins for the ad SDKs that AdsManager calls (Unity Ads, Chartboost, Google Mobile Ads), not
// the SDKs: no ad network is reachable here, so none has an ad until its static hasAd switch says
// so. With an ad, showing counts the show and a rewarded video finishes and rewards.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool hasAd;
        public static int shown;

        public static bool IsReady()
        {
            return hasAd;
        }

        public static void Show(string placementId, ShowOptions options = null)
        {
            if (hasAd)
            {
                shown++;
            }
            options?.resultCallback?.Invoke(hasAd ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation();
    }

    public static class Chartboost
    {
        public static bool hasAd;
        public static int shown;

        public static bool hasInterstitial(CBLocation location)
        {
            return hasAd;
        }

        public static void showInterstitial(CBLocation location)
        {
            if (hasAd)
            {
                shown++;
            }
        }
    }
}

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// hasAd is the stand-in's switch for every AdMob ad.
    /// </summary>
    public static class MobileAds
    {
        public static bool hasAd;
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class Reward : EventArgs
    {
    }

    /// <summary>
    /// An ad is loaded once requested while AdMob has one; showing uses it up.
    /// </summary>
    public class RequestedAd
    {
        bool requested;

        public bool IsLoaded()
        {
            return requested && MobileAds.hasAd;
        }

        protected void Request()
        {
            requested = true;
        }

        protected bool UseUp()
        {
            bool loaded = IsLoaded();
            requested &= !loaded;
            return loaded;
        }
    }

    public class RewardBasedVideoAd : RequestedAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Request();
        }

        public void Show()
        {
            if (UseUp())
            {
                OnAdRewarded?.Invoke(this, new Reward());
            }
        }
    }

    public class InterstitialAd : RequestedAd
    {
        public static int shown;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Request();
        }

        public void Show()
        {
            if (UseUp())
            {
                shown++;
            }
        }
    }
}
