/*
 * Exercises GameStateManager in the Level scene. It covers the objective and cut-scene screens,
 * the countdown and its fail path, pause and resume, and the buttons that leave the scene. It also
 * covers saved sound toggles, interstitial and rewarded ads, in-app result panels, the rate prompt
 * and level unlocking. Tests call manager methods directly and read back active objects, texts,
 * Time.timeScale and PlayerPrefs. They set hasAd on the ad types to choose which network has an ad
 * ready and read their shown counts. Scenes.Wait lets delayed calls and the per-frame timer run.
 */
using ChartboostSDK;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The in-level flow of GameStateManager and LevelManager.
/// </summary>
public class LevelTests : SceneTest
{
    /// <summary>
    /// Returns the scene's manager while the objective screen is still up, before play begins.
    /// </summary>
    static GameStateManager OpenLevel()
    {
        Scenes.Open("Level");
        return GameStateManager.instance;
    }

    [Fact]
    public void LevelStartShowsTheObjectiveAndRestoresTheSound()
    {
        // AmbientSound 3 restores the effects toggle as on, and AmbientMusic left unset restores
        // music as off.
        PlayerPrefs.SetInt("AmbientSound", 3);
        OpenLevel();
        Assert.False(Active("pauseButton") || Active("rewardVideoBtn") || Active("timeBar"));
        Assert.False(Get<Canvas>("controlsCanvas").enabled);
        Assert.True(Get<Toggle>("ambientSound").isOn && Active("buttonAudioSource"));
        Assert.False(Get<Toggle>("ambientMusic").isOn || Active("bgMusicAudioSource"));
        Assert.True(Active("gameObjectiveScreen") && Active("gameObjectivePanelWithoutCutScene") && Active("objectiveButtonSBG"));
        // The objective text is complete only after a wait; 01:27 is the level's starting time.
        Scenes.Wait(2);
        Assert.Equal("Destroy both enemy cars.", Text("objectiveTextTyperwithOutCutScene"));
        Assert.Equal("01:27", Text("timeText"));
    }

    [Fact]
    public void ACutSceneObjectiveShowsItsButtonsAfterTheSkipTimeOrAtItsEnd()
    {
        GameStateManager game = OpenLevel();
        // The button is hidden first so its return comes from the cut-scene call. With the sixth
        // argument true it appears after the last argument's 2 seconds: hidden at 1.5 s, shown at
        // 2.5 s. The shown countdown is unchanged.
        game.objectiveButtonSBG.SetActive(false);
        string shown = Text("timeText");
        game.SetLevelObjectiveForCutScene(60, true, 30, 0, "Watch.", true, 2);
        Scenes.Wait(1.5f);
        Assert.False(Active("objectiveButtonSBG"));
        Scenes.Wait(1);
        Assert.True(Active("objectiveButtonSBG") && Active("gameObjectivePanelWithCutScene"));
        Assert.Equal("Watch.", Text("objectiveTextTyper"));
        Assert.Equal(shown, Text("timeText"));
        game.objectiveButtonSBG.SetActive(false);
        // With the sixth argument false, the buttons wait for CutSceneCompleted instead of a
        // delay.
        game.SetLevelObjectiveForCutScene(60, true, 30, 0, "Watch.", false, 2);
        Scenes.Wait(3);
        Assert.False(Active("objectiveButtonSBG"));
        game.CutSceneCompleted();
        Assert.True(Active("objectiveButtonSBG"));
    }

    [Fact]
    public void OkBeginsPlayAndStartsTheEnemies()
    {
        GameStateManager game = OpenLevel();
        game.OkButton();
        Assert.False(Active("gameObjectiveScreen"));
        Assert.True(Get<Canvas>("controlsCanvas").enabled);
        Assert.True(Active("pauseButton") && Active("rewardVideoBtn") && Active("timeBar") && Active("cutScene2"));
        Assert.True(EnemyManager.instance.gameStarted);
        Assert.True(Get<EnemyAI>("Enemy2").shouldStart && Get<Animator>("Enemy2").GetBool("idle"));
        // With the second argument false, the next OkButton hides the time bar, and the level
        // still has not failed 3 seconds later.
        game.SetLevelObjectiveForCutScene(60, false, 2, 0, "Watch.", true, 1);
        game.OkButton();
        Scenes.Wait(3);
        Assert.False(Active("timeBar") || Active("levelFailScreen"));
    }

    [Fact]
    public void SkippingTheCutSceneKeepsTheLevelsTimeRule()
    {
        GameStateManager game = OpenLevel();
        // stop() and a zero timeScale stand for a stopped cut scene. SkipCutScene must put time
        // back to 1 and begin play as OkButton does.
        game.stop();
        Time.timeScale = 0;
        game.SkipCutScene();
        Assert.Equal(1, Time.timeScale);
        Assert.False(Active("timeBar") || Active("gameObjectiveScreen") || Active("cutScene2"));
        Assert.True(Active("pauseButton") && Get<Canvas>("controlsCanvas").enabled);
        Assert.True(Get<EnemyAI>("Enemy1").shouldStart);
    }

    [Fact]
    public void TheTimerAlarmsOnceAndFailsAtZero()
    {
        GameStateManager game = OpenLevel();
        game.OkButton();
        // With 11 seconds left, 1.5 s later the text reads 00:09, because 9.5 seconds remain and
        // only the whole seconds are shown. The alarm sounds once on the way down and the lose
        // effect at zero, in that order.
        game.seconds = 11;
        game.minutes = 0;
        Scenes.Wait(1.5f);
        Assert.Equal("00:09", Text("timeText"));
        Scenes.Wait(10);
        Assert.Equal(new[] { game.alarm, game.loseEffect }, game.GetComponent<AudioSource>().played);
        Assert.Equal("Time Over.", Text("timesUpText"));
        Assert.Equal("00:00", Text("timeText"));
        Assert.True(Active("levelFailScreen"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void TheCountdownRollsOverAMinuteAndStopsAndStartsAgain()
    {
        GameStateManager game = OpenLevel();
        game.OkButton();
        // 1 minute and 0.01 seconds: the minute rolls over to 0 within half a second and the text
        // reads 00:58.
        game.minutes = 1;
        game.seconds = 0.01f;
        Scenes.Wait(0.5f);
        Assert.Equal(0, game.minutes);
        Assert.Equal("00:58", Text("timeText"));
        // StopTimer and stop both freeze the countdown, and starttime resumes it from the frozen
        // value.
        game.StopTimer();
        Scenes.Wait(2);
        Assert.Equal("00:58", Text("timeText"));
        game.starttime();
        Scenes.Wait(1);
        Assert.Equal("00:57", Text("timeText"));
        game.stop();
        Scenes.Wait(2);
        Assert.Equal("00:57", Text("timeText"));
    }

    [Fact]
    public void LosingShowsTheFailScreenAfterTheDelay()
    {
        GameStateManager game = OpenLevel();
        // LevelFailed waits its argument, 1 second, before showing the fail screen, and leaves the
        // times-up text empty, unlike a timeout.
        game.LevelFailed(1);
        Scenes.Wait(0.5f);
        Assert.False(Active("levelFailScreen"));
        Scenes.Wait(0.6f);
        Assert.True(Active("levelFailScreen"));
        Assert.Equal("", Text("timesUpText"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void PauseFreezesAndResumeReloadsTheSensitivity()
    {
        GameStateManager game = OpenLevel();
        game.OkButton();
        // Pause freezes the timer. Resume sets timeScale back to 1 and reloads Sensitivity from
        // PlayerPrefs, so a value changed while paused takes effect.
        game.PauseGame();
        string shown = Text("timeText");
        Scenes.Wait(2);
        Assert.True(Active("gamePauseScreen"));
        Assert.Equal(shown, Text("timeText"));
        PlayerPrefs.SetFloat("Sensitivity", 2.5f);
        game.ResumeGame();
        Assert.Equal(1, Time.timeScale);
        Assert.False(Active("gamePauseScreen"));
        Assert.Equal(2.5f, Get<MouseController>("MouseController").sensitivity);
    }

    [Fact]
    public void RetryReloadsTheLevelAfterTwoSeconds()
    {
        GameStateManager game = OpenLevel();
        game.PauseGame();
        // Retry shows loading at once and reloads the scene after 2 seconds: the same manager at
        // 1.9 s, a new instance at 2.1 s.
        game.RetryButton();
        Assert.True(Active("loading"));
        Scenes.Wait(1.9f);
        Assert.Same(game, GameStateManager.instance);
        Scenes.Wait(0.2f);
        Assert.NotSame(game, GameStateManager.instance);
        Assert.Equal("Level", Engine.sceneName);
    }

    [Theory]
    [InlineData("MainMenuButton", "CanvasScene", "WhatActive", 1)]
    [InlineData("LevelsButton", "CanvasScene", "WhatActive", 2)]
    [InlineData("NextButton", "Level", "CarLevelID", 1)]
    public void LeavingButtonsLoadTheirScene(string button, string scene, string key, int value)
    {
        // Calls the named button method by reflection. After 2.1 s the target scene is loaded, and
        // the key holds the expected value: menu page 1 or 2, or CarLevelID moved from its unset 0
        // to 1.
        typeof(GameStateManager).GetMethod(button).Invoke(OpenLevel(), null);
        Scenes.Wait(2.1f);
        Assert.Equal(scene, Engine.sceneName);
        Assert.Equal(value, PlayerPrefs.GetInt(key));
    }

    [Fact]
    public void SoundTogglesAreSavedAndRestored()
    {
        OpenLevel();
        // Each toggle saves at once, 3 for on and 0 for off, and switches its audio object;
        // reopening the scene reads the values back.
        Get<Toggle>("ambientSound").isOn = true;
        Get<Toggle>("ambientMusic").isOn = true;
        Assert.Equal(3, PlayerPrefs.GetInt("AmbientSound"));
        Assert.True(Active("buttonAudioSource") && Active("bgMusicAudioSource"));
        OpenLevel();
        Assert.True(Get<Toggle>("ambientSound").isOn && Get<Toggle>("ambientMusic").isOn);
        Get<Toggle>("ambientMusic").isOn = false;
        Assert.Equal(0, PlayerPrefs.GetInt("AmbientMusic"));
        Assert.False(Active("bgMusicAudioSource"));
    }

    [Fact]
    public void InterstitialsTakeTurnsUnlessAdsAreRemoved()
    {
        GameStateManager game = OpenLevel();
        // With all three networks ready, three pauses show one ad from each. With only the AdMob
        // interstitial ready, every pause shows it, so the count goes from 1 to 4. ShowAds at 3
        // stops interstitials.
        Advertisement.hasAd = Chartboost.hasAd = MobileAds.hasAd = true;
        game.PauseGame();
        game.PauseGame();
        game.PauseGame();
        Assert.Equal((1, 1, 1), (Advertisement.shown, InterstitialAd.shown, Chartboost.shown));
        Advertisement.hasAd = Chartboost.hasAd = false;
        game.PauseGame();
        game.PauseGame();
        game.PauseGame();
        Assert.Equal(4, InterstitialAd.shown);
        PlayerPrefs.SetInt("ShowAds", 3);
        game.PauseGame();
        Assert.Equal(4, InterstitialAd.shown);
    }

    [Fact]
    public void UnityRewardedVideosPayCoinsSkipAndDouble()
    {
        // A Unity video pays inside the call: 100 for the gameplay reward, 100 more for the
        // double, and 50 for skipping the level, which also opens the completed screen.
        Advertisement.hasAd = true;
        GameStateManager game = OpenLevel();
        game.PlayRewardVideos();
        Assert.Equal(100, PlayerPrefs.GetInt("Coins"));
        Assert.True(Active("yesGameplayAd"));
        game.DoubleRewardVideo();
        Assert.Equal(200, PlayerPrefs.GetInt("Coins"));
        Assert.True(Active("yesDoubleReward"));
        game.SkipLevelWatchVideo();
        Assert.Equal(250, PlayerPrefs.GetInt("Coins"));
        Assert.True(Active("levelCompletedScreen"));
        Assert.False(Active("gameObjectiveScreen") || Active("inappScreen"));
    }

    [Fact]
    public void AdMobRewardedVideosPayOnceThroughTheirCodes()
    {
        // AdMob rewards arrive only after a wait, hence the half-second waits; each video pays
        // once, so the totals match the Unity path.
        MobileAds.hasAd = true;
        GameStateManager game = OpenLevel();
        game.PlayRewardVideos();
        Scenes.Wait(0.5f);
        Assert.Equal(100, PlayerPrefs.GetInt("Coins"));
        game.DoubleRewardVideo();
        Scenes.Wait(0.5f);
        Assert.Equal(200, PlayerPrefs.GetInt("Coins"));
        game.SkipLevelWatchVideo();
        Scenes.Wait(0.5f);
        Assert.Equal(250, PlayerPrefs.GetInt("Coins"));
        Assert.True(Active("levelCompletedScreen"));
        // With no ad ready, the reward call opens the no-ad panel and pays nothing.
        MobileAds.hasAd = false;
        game.InappFailedButton();
        game.PlayRewardVideos();
        Assert.True(Active("inappScreen") && Active("noGameplayAd"));
        Assert.Equal(250, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void InAppPanelsShowTheirResult()
    {
        GameStateManager game = OpenLevel();
        // Each in-app result panel replaces the previous one, InappFailedButton closes the whole
        // screen, and GameplayAdFailed restores timeScale 1.
        game.InappFailed();
        Assert.True(Active("inappFailed"));
        game.YesNoAdsPurchased();
        Assert.True(Active("yesRemoveAds") && !Active("inappFailed"));
        game.YesUnlockAllPurchased();
        Assert.True(Active("yesUnlockedAll") && !Active("yesRemoveAds"));
        game.RewardedVideoFailed();
        Assert.True(Active("inappScreen") && Active("noGameplayAd") && !Active("yesUnlockedAll"));
        game.InappFailedButton();
        Assert.False(Active("inappScreen") || Active("noGameplayAd"));
        Time.timeScale = 0;
        game.GameplayAdFailed();
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheRatePromptShowsOnEveryThirdCompletionUntilRated()
    {
        GameStateManager game = OpenLevel();
        // The prompt appears on the third completion. After YesRate saves RateGame as 3 and opens
        // a URL ending in this app's identifier, three more completions never show it.
        game.LevelCompleted();
        game.LevelCompleted();
        Assert.False(Active("gameRateScreen"));
        game.LevelCompleted();
        Assert.True(Active("gameRateScreen"));
        game.gameRateScreen.SetActive(false);
        game.YesRate();
        Assert.Equal(3, PlayerPrefs.GetInt("RateGame"));
        Assert.EndsWith("?id=" + Application.identifier, Application.openedURL);
        game.LevelCompleted();
        game.LevelCompleted();
        game.LevelCompleted();
        Assert.False(Active("gameRateScreen"));
    }

    [Fact]
    public void OnlyTheNewestLevelUnlocksTheNext()
    {
        GameStateManager game = OpenLevel();
        // CarLevelID 2 with CarLevelNum 3 advances CarLevelNum to 4, while finishing CarLevelID 0
        // leaves it at 4.
        PlayerPrefs.SetInt("CarLevelID", 2);
        PlayerPrefs.SetInt("CarLevelNum", 3);
        game.LevelCompleted();
        Assert.Equal(4, PlayerPrefs.GetInt("CarLevelNum"));
        PlayerPrefs.SetInt("CarLevelID", 0);
        game.LevelCompleted();
        Assert.Equal(4, PlayerPrefs.GetInt("CarLevelNum"));
    }

    [Fact]
    public void TheDeleteKeyWipesTheSaves()
    {
        OpenLevel();
        PlayerPrefs.SetInt("Coins", 500);
        // The Delete key wipes the saved prefs during play, taking Coins from 500 to 0.
        Engine.Press(KeyCode.Delete);
        Scenes.Wait(0.1f);
        Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void HelpersShowHideAndToggle()
    {
        GameStateManager game = OpenLevel();
        // loadingAd only serves as an object to switch: SetTrue and SetFalse set activeSelf, and
        // ToggleObject flips it.
        GameObject target = game.loadingAd;
        game.SetTrue(target);
        Assert.True(target.activeSelf);
        game.SetFalse(target);
        Assert.False(target.activeSelf);
        game.ToggleObject(target);
        Assert.True(target.activeSelf);
    }
}
