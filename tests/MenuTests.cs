/*
 * Exercises CarSelect on the CanvasScene menu. It covers browsing five cars, each with its own
 * guns and gunsInfo objects, price and damage bar, and buying with saved coins. It also covers
 * choosing a car, unlocking all and rewarded videos for coins. Each move saves the shown index to
 * CarID, and ownership is saved as 3 under Car0 to Car4, so tests check both PlayerPrefs and the
 * scene. GetGunIndex sets the index directly, so a test can start browsing from any car.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The car screen of CanvasScene.
/// </summary>
public class MenuTests : SceneTest
{
    static CarSelect OpenMenu()
    {
        Scenes.Open("CanvasScene");
        return Get<CarSelect>("CarSelect");
    }

    [Fact]
    public void OpeningOwnsCarZeroAndShowsTheSavedCar()
    {
        // Opening grants car 0 and sets FirstRun, both as 3, then shows the saved CarID. Car 2
        // costs 600, its damage bar is 0.52, and it is locked with Buy shown because 500 is less
        // than 600.
        PlayerPrefs.SetInt("CarID", 2);
        PlayerPrefs.SetInt("Coins", 500);
        OpenMenu();
        Assert.Equal(3, PlayerPrefs.GetInt("Car0"));
        Assert.Equal(3, PlayerPrefs.GetInt("FirstRun"));
        Assert.True(Active("guns2") && Active("gunsInfo2"));
        Assert.False(Active("guns0"));
        Assert.Equal(0.52f, Get<Image>("damageImg").fillAmount);
        Assert.Equal("500", Text("TotalScore"));
        Assert.Equal("600", Text("CarValue"));
        Assert.True(Active("Lock") && Active("Buy"));
    }

    [Fact]
    public void BrowsingFollowsTheShownCar()
    {
        CarSelect cars = OpenMenu();
        // NextCar from 0 shows car 1, priced 300 with damage 0.45, and hides car 0's objects.
        cars.NextCar();
        Assert.True(Active("guns1") && Active("gunsInfo1"));
        Assert.False(Active("guns0") || Active("gunsInfo0"));
        Assert.Equal(1, PlayerPrefs.GetInt("CarID"));
        Assert.Equal("300", Text("CarValue"));
        Assert.Equal(0.45f, Get<Image>("damageImg").fillAmount);
        Assert.True(Active("Lock") && Active("Buy"));
        // GetGunIndex(4) then PrevCar lands on car 3 with damage 0.8. GetGunIndex(0) jumps back to
        // owned car 0, shown with no lock and value 0.
        cars.GetGunIndex(4);
        cars.PrevCar();
        Assert.Equal(3, PlayerPrefs.GetInt("CarID"));
        Assert.Equal(0.8f, Get<Image>("damageImg").fillAmount);
        cars.GetGunIndex(0);
        Assert.False(Active("Lock") || Active("Buy"));
        Assert.Equal("0", Text("CarValue"));
    }

    [Fact]
    public void BrowsingStopsAtBothEnds()
    {
        CarSelect cars = OpenMenu();
        // Browsing stops at the ends instead of wrapping: Prev at 0 stays at 0, and Next at 4
        // stays at 4 at price 1200.
        cars.PrevCar();
        Assert.True(Active("guns0"));
        Assert.Equal(0, PlayerPrefs.GetInt("CarID"));
        cars.GetGunIndex(4);
        cars.NextCar();
        Assert.True(Active("guns4"));
        Assert.Equal(4, PlayerPrefs.GetInt("CarID"));
        Assert.Equal("1200", Text("CarValue"));
    }

    [Fact]
    public void BuyingTakesThePriceOrOpensTheShop()
    {
        PlayerPrefs.SetInt("Coins", 500);
        CarSelect cars = OpenMenu();
        cars.NextCar();
        // Car 1 costs 300 of 500, so it is owned and 200 is left. Car 2 costs 600, more than 200,
        // so nothing is bought, the shop opens and the phone vibrates once.
        cars.BuyCar();
        Assert.Equal(3, PlayerPrefs.GetInt("Car1"));
        Assert.Equal(200, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("200", Text("TotalScore"));
        Assert.False(Active("Lock") || Active("Buy") || Active("Shop"));
        cars.NextCar();
        cars.BuyCar();
        Assert.Equal(0, PlayerPrefs.GetInt("Car2"));
        Assert.Equal(200, PlayerPrefs.GetInt("Coins"));
        Assert.True(Active("Shop"));
        Assert.Equal(1, Handheld.vibrations);
    }

    [Fact]
    public void APriceEqualToTheBalanceBuys()
    {
        // A price equal to the balance buys: 300 of 300 leaves 0.
        PlayerPrefs.SetInt("Coins", 300);
        CarSelect cars = OpenMenu();
        cars.NextCar();
        cars.BuyCar();
        Assert.Equal(3, PlayerPrefs.GetInt("Car1"));
        Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void ChoosingAnOwnedCarOpensLevelsAndALockedOneTheShop()
    {
        CarSelect cars = OpenMenu();
        cars.NextCar();
        // Choosing locked car 1 opens the shop with one vibration. Choosing owned car 0 leaves
        // gunSelection for levelSelection.
        cars.SelectCar();
        Assert.True(Active("Shop") && Active("gunSelection"));
        Assert.Equal(1, Handheld.vibrations);
        cars.PrevCar();
        cars.SelectCar();
        Assert.False(Active("gunSelection"));
        Assert.True(Active("levelSelection"));
    }

    [Fact]
    public void UnlockingAllOwnsEveryCar()
    {
        CarSelect cars = OpenMenu();
        // UnLockAllCharacters saves 3 for Car0 to Car4 and refreshes the shown car 3, which then
        // has no lock or Buy.
        cars.GetGunIndex(3);
        cars.UnLockAllCharacters();
        for (int i = 0; i < 5; i++)
        {
            Assert.Equal(3, PlayerPrefs.GetInt("Car" + i));
        }
        Assert.False(Active("Lock") || Active("Buy"));
    }

    [Fact]
    public void AFinishedUnityVideoGivesFreeCoins()
    {
        Advertisement.hasAd = true;
        // A finished Unity video pays 100 and updates the total text at once.
        OpenMenu().GetFreeCoins();
        Assert.Equal(100, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("100", Text("TotalScore"));
        Assert.True(Active("inappScreen") && Active("yesRewardedVideo"));
    }

    [Fact]
    public void AnAdMobVideoPaysOnceAndNoVideoPaysNothing()
    {
        CarSelect cars = OpenMenu();
        // With no network ready the no-video panel shows and coins stay 0; the AdMob reward lands
        // only after a wait.
        cars.GetFreeCoins();
        Assert.True(Active("noRewardedVideo"));
        Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
        MobileAds.hasAd = true;
        cars.GetFreeCoins();
        Scenes.Wait(0.5f);
        Assert.Equal(100, PlayerPrefs.GetInt("Coins"));
        Assert.True(Active("yesRewardedVideo"));
    }

    [Fact]
    public void ControlSchemeButtonsPlayTheClick()
    {
        OpenMenu();
        CarControlsSettings controls = Get<CarControlsSettings>("CarControlsSettings");
        // Each of the three scheme buttons plays one click on the shared button audio source.
        controls.SteeringControls();
        controls.TiltControl();
        controls.ButtonsControls();
        Assert.Equal(3, Get<AudioSource>("buttonAudioSource").played.Count);
    }

    [Fact]
    public void HidingDeactivatesTheWholeObject()
    {
        OpenMenu();
        // Hide deactivates the HideItem object itself.
        Get<HideItem>("HideItem").Hide();
        Assert.False(Active("HideItem"));
    }
}
