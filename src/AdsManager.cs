/*
 * Wraps three ad networks behind public methods that buttons call. A Unity rewarded video pays by
 * calling its payout directly once it finishes. An AdMob video instead stores a reward code before
 * showing, and the reward event turns that code into one of the public flags. Each AdMob ad is
 * requested again right after it is shown.
 */
using ChartboostSDK;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows the interstitials and rewarded videos of Unity Ads, AdMob and Chartboost. A finished Unity
/// video pays at once; an AdMob reward sets the flag of its code, which CarSelect and
/// GameStateManager poll and clear.
/// </summary>
public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the AdsManager of the scene loaded last.
    /// </summary>
    public static AdsManager instance;

    public string admobRewardedVideoId;
    public string admobInterstitialId;
    public RewardBasedVideoAd rewardBasedVideo;
    InterstitialAd interstitial;
    int rewardCode;

    [Header("AdMob Rewards")]
    [Space(2)]
    public bool gameplayNativeReward;
    public bool skipLevelReward;
    public bool doubleReward;
    public bool playerSelectionReward;

    void Awake()
    {
        instance = this;
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
    }

    void Start()
    {
        RequestRewardBasedVideo();
        RequestInterstitial();
    }

    void RequestRewardBasedVideo()
    {
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), admobRewardedVideoId);
    }

    void RequestInterstitial()
    {
        interstitial = new InterstitialAd(admobInterstitialId);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    /// <summary>
    /// Codes: 1 gameplay coins, 2 skip level, 3 double reward, 4 car select coins.
    /// </summary>
    public void ShowAdmobRewardBasedVideo(int code)
    {
        // The code must be stored before Show, because the reward event can fire while Show runs,
        // and the handler reads it.
        rewardCode = code;
        rewardBasedVideo.Show();
        RequestRewardBasedVideo();
    }

    void HandleRewardBasedVideoRewarded(object sender, Reward reward)
    {
        // Or-ing keeps flags that are already set until their reader clears them; code 3, for
        // instance, sets only doubleReward.
        gameplayNativeReward |= rewardCode == 1;
        skipLevelReward |= rewardCode == 2;
        doubleReward |= rewardCode == 3;
        playerSelectionReward |= rewardCode == 4;
        // Reset so that a later reward with no new code sets no flag.
        rewardCode = 0;
    }

    public void ShowUnityRewardedVideoForGameplayCoins()
    {
        // The payout target is looked up when the video finishes, not when it is shown.
        ShowUnityRewardedVideo(() => GameStateManager.instance.GetRewardedForGameplayCoins());
    }

    public void ShowUnityRewardedVideoForSkipLevel()
    {
        ShowUnityRewardedVideo(() => GameStateManager.instance.SkipTheLevel());
    }

    public void ShowUnityRewardedVideoForDoubleReward()
    {
        ShowUnityRewardedVideo(() => GameStateManager.instance.DoubleTheReward());
    }

    public void ShowUnityRewardedVideoForCharacterSelectCoins()
    {
        ShowUnityRewardedVideo(() => FindObjectOfType<CarSelect>().YesCharacterSelectionReward());
    }

    /// <summary>
    /// Only a video watched to the end pays.
    /// </summary>
    void ShowUnityRewardedVideo(System.Action reward)
    {
        Advertisement.Show("rewardedVideo", new ShowOptions
        {
            resultCallback = result =>
            {
                if (result == ShowResult.Finished)
                {
                    reward();
                }
            }
        });
    }

    public void ShowUnityAd()
    {
        Advertisement.Show("video");
    }

    public void ShowAdmobInterstitial()
    {
        // With no loaded interstitial, nothing is shown and no new request is made.
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            RequestInterstitial();
        }
    }

    public void ShowChartboostInterstitial()
    {
        Chartboost.showInterstitial(CBLocation.Default);
    }
}
