using ChartboostSDK;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh install: wiped saves, no ads, the statics of a new start.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1f;
        Advertisement.hasAd = Chartboost.hasAd = MobileAds.hasAd = false;
        Advertisement.shown = Chartboost.shown = InterstitialAd.shown = Handheld.vibrations = 0;
        GameStateManager.adsCounter = 0;
        GameStateManager.rateScreenCounter = 1;
    }

    protected static T Get<T>(string name)
    {
        return Scenes.Find(name).GetComponent<T>();
    }

    protected static bool Active(string name)
    {
        return Scenes.Find(name).activeSelf;
    }

    protected static string Text(string name)
    {
        return Get<Text>(name).text;
    }
}
