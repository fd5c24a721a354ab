/*
 * Drives one level's flow in the gameplay scene and exposes itself through the static instance set
 * in Awake. A level script hands over cash reward, time limit and objective text through
 * SetLevelObjective or SetLevelObjectiveForCutScene; OkButton or SkipCutScene then closes the
 * objective screen and enables the controls canvas. While useTimeLimit is true, Update counts down
 * through TimeDown, and it also polls reward flags on AdsManager. Level end pauses with
 * Time.timeScale 0 and shows a result screen; navigation buttons show an interstitial, restore
 * time scale and load a scene after two seconds. Coins, progress and sound settings live in
 * PlayerPrefs, with 3 meaning on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameStateManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static GameStateManager instance;

    /// <summary>
    /// Static, so it keeps counting across scene reloads; LevelCompleted uses it to space out the
    /// rate prompt.
    /// </summary>
    public static int rateScreenCounter = 1;

    [Header("Common Objects")]
    [Space(2)]
    public AudioSource buttonAudioSource;
    public AudioSource bgMusicAudioSource;
    /// <summary>
    /// Total starting time in whole seconds, computed in Start by CheckTimeInitially.
    /// </summary>
    float startTimeForStars = 0f;

    [Header("Objective")]
    [Space(2)]
    public GameObject gameObjectiveScreen;
    public GameObject gameObjectivePanelWithoutCutScene;
    public GameObject gameObjectivePanelWithCutScene;
    public TextTyper objectiveTextTyper;
    public TextTyper objectiveTextTyperwithOutCutScene;
    public GameObject objectiveButtonSBG;

    [Header("General Game Play")]
    [Space(2)]
    public GameObject pauseButton;
    public GameObject rewardVideoBtn;
    /// <summary>
    /// useTimeLimit gates the countdown in Update; levelUsesTime remembers whether the level has a
    /// limit at all, so the cut-scene path can hold the timer off and OkButton can enable it later.
    /// </summary>
    private bool useTimeLimit = false;
    private bool levelUsesTime = false;
    public GameObject timeBar;
    public Text timeText;
    /// <summary>
    /// Countdown state read and written by TimeDown; both SetLevelObjective methods overwrite it.
    /// </summary>
    public float seconds = 59f;
    public float minutes;
    AudioSource source;
    public AudioClip winEffect;
    public AudioClip loseEffect;
    public AudioClip alarm;
    /// <summary>
    /// Keeps the low-time alarm to one play per scene load.
    /// </summary>
    bool alarmCheck = false;

    /// <summary>
    /// Canvas holding the gameplay controls, found by the cutScene2 tag and disabled in Start until
    /// the objective screen is dismissed.
    /// </summary>
    GameObject controlsCanvas;
    public bool Checkfail;

    [Header("Pause Menu")]
    [Space(2)]
    public GameObject gamePauseScreen;
    public Toggle ambientSound, ambientMusic;


    [Header("Level Completed")]
    [Space(2)]
    public GameObject levelCompletedScreen;
    public GameObject gameRateScreen;
    /// <summary>
    /// Reward for finishing, set by the SetLevelObjective methods and paid by LevelCompleted.
    /// </summary>
    public int levelCash;
    public Text currentEarnedCash;

    [Header("Level Failed")]
    [Space(2)]
    public GameObject levelFailScreen;
    public Text timesUpText;


    [Header("In App Menus")]
    [Space(2)]
    public GameObject inappScreen;
    public GameObject unlockAll, yesUnlockedAll;
    public GameObject skipLevel, yesSkipLevel;
    public GameObject removeAds, yesRemoveAds;
    public GameObject doubleReward, yesDoubleReward;
    public GameObject inappFailed;
    public GameObject yesGameplayAd, noGameplayAd;

    /// <summary>
    /// Static position in the interstitial rotation used by DisplayAds (0, 1, 2, then 0 again),
    /// kept across scene loads.
    /// </summary>
    public static int adsCounter = 0;
    public GameObject loadingAd;


    [Header("Local Gameplay")]
    [Space(2)]
    bool localGameVariables = false;


    [Header("Loading")]
    [Space(2)]
    AsyncOperation loadOperation;
    public GameObject loading;
    public Image loadingRadial;
    public Text loadingText;
    public GameObject checkfailed;
    public string canvasSceneName = "CanvasScene";

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        source = GetComponent<AudioSource>();

        // An object tagged cutScene2 with a Canvas must exist, or Start stops on the next line.
        controlsCanvas = GameObject.FindGameObjectWithTag("cutScene2");
        controlsCanvas.GetComponent<Canvas>().enabled = false;

        timeBar.SetActive(false);
        objectiveButtonSBG.SetActive(false);
        rewardVideoBtn.SetActive(false);
        pauseButton.SetActive(false);

        CheckSoundToggles();
        // Uses whatever minutes and seconds hold at this point: the inspector values unless a
        // SetLevelObjective call came earlier.
        CheckTimeInitially();
    }

    /// <summary>
    /// Cut-scene variant: the timer stays off here whatever getUseTime says, and OkButton starts
    /// it when getUseTime is set. If skipping is allowed the buttons appear after time seconds;
    /// otherwise CutSceneCompleted shows them.
    /// </summary>
    public void SetLevelObjectiveForCutScene(int getLevelCash, bool getUseTime, float getSeconds,float getMinutes, string getLevelObj,bool canSkipCutScene, int time)
    {
        gameObjectiveScreen.SetActive(true);
        gameObjectivePanelWithCutScene.SetActive(true);
        useTimeLimit = false;
        levelUsesTime = getUseTime;
        levelCash = getLevelCash;
        seconds = getSeconds;
        minutes = getMinutes;
        if (canSkipCutScene)
        {
            // Invoke's delay runs on scaled time, which this same call sets to 1 a few lines
            // below.
            Invoke("ObjShowButtonsBG", time);
        }
        objectiveTextTyper.StartTexting(getLevelObj);
        // Restores normal time, which LevelFailed, LevelCompleted, TimeFailed and PauseGame set to
        // 0.
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Non-cut-scene variant: the countdown is armed at once when getUseTime is true, so it runs
    /// while the objective text is still on screen, and the buttons show immediately.
    /// </summary>
    public void SetLevelObjective(int getLevelCash, bool getUseTime, float getSeconds, float getMinutes, string getLevelObj)
    {
        useTimeLimit = getUseTime;
        levelUsesTime = getUseTime;
        levelCash = getLevelCash;
        seconds = getSeconds;
        minutes = getMinutes;
        gameObjectiveScreen.SetActive(true);
        gameObjectivePanelWithoutCutScene.SetActive(true);
        objectiveButtonSBG.SetActive(true);
        objectiveTextTyperwithOutCutScene.StartTexting(getLevelObj);
        Time.timeScale = 1f;
    }

    void ObjShowButtonsBG()
    {
        objectiveButtonSBG.SetActive(true);
    }

    public void CutSceneCompleted()
    {
        objectiveButtonSBG.SetActive(true);
    }
 
    void Update()
    {
        // The countdown advances only while useTimeLimit is set; StopTimer, stop, LevelFailed,
        // LevelCompleted and TimeFailed clear it.
        if (useTimeLimit)
        {
            TimeDown();
        }
        // Each AdsManager flag is cleared before its reward runs, so a reward is paid once per
        // flag set; nothing is polled when no AdsManager exists.
        if(AdsManager.instance != null)
        {
            if (AdsManager.instance.gameplayNativeReward)
            {
                AdsManager.instance.gameplayNativeReward = false;
                GoogleRewardPlayerNative();
            }


            if (AdsManager.instance.skipLevelReward)
            {
                AdsManager.instance.skipLevelReward = false;
                GoogleRewardSkipLevel();
            }

            if (AdsManager.instance.doubleReward)
            {
                AdsManager.instance.doubleReward = false;
                GoogleRewardDouble();
            }
        }
        
        // Pressing Delete wipes every saved preference, including coins, unlocks and level
        // progress.
        if (Input.GetKeyDown(KeyCode.Delete))
        {
            PlayerPrefs.DeleteAll();
        }
    }

    public void LevelFailed()
    {
        // Records an object tagged Enemy, or null if none is found, in checkfailed.
        checkfailed = GameObject.FindGameObjectWithTag("Enemy");

        Time.timeScale = 0f;
        useTimeLimit = false;
        levelFailScreen.SetActive(true);
        timesUpText.text = string.Empty;
    }

    /// <summary>
    /// Invoke can only call parameterless methods, so this schedules the overload above after time
    /// seconds of scaled time.
    /// </summary>
    public void LevelFailed(int time)
    {
        Invoke("LevelFailed", time);
    }
    public void LevelCompleted(int time)
    {
        Invoke("LevelCompleted", time);
    }

    public void LevelCompleted()
    {
        useTimeLimit = false;

        // Shows only while RateGame is below 1. Starting from 1, the counter gives 4 % 1 = 0 and 4
        // % 2 = 0, then 4 % 3 = 1 on the third completion, which shows the screen and resets the
        // counter to 0; the increment brings it back to 1, so the prompt comes every third
        // finished level.
        if (PlayerPrefs.GetInt("RateGame") < 1 && 4 % rateScreenCounter == 1)
        {
            gameRateScreen.SetActive(true);
            rateScreenCounter = 0;
        }
        rateScreenCounter++;

        // Advances progress only when the finished level is the newest one: with CarLevelID 4 and
        // CarLevelNum 5 the number becomes 6, while replaying level 2 leaves it at 5.
        if (PlayerPrefs.GetInt("CarLevelID") + 1 == PlayerPrefs.GetInt("CarLevelNum"))
        {
            PlayerPrefs.SetInt("CarLevelNum", PlayerPrefs.GetInt("CarLevelNum") + 1);
        }

        // The base reward is added on each call, so every call to LevelCompleted pays levelCash
        // again.
        PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + levelCash);
        currentEarnedCash.text = "Cash earned : " + levelCash.ToString();
        levelCompletedScreen.SetActive(true);

        Time.timeScale = 0f;
    }

    /// <summary>
    /// Adds twice levelCash on top of the payout LevelCompleted already made: with levelCash 200
    /// the balance rises by 200 and then by 400, and the text shows 400.
    /// </summary>
    public void DoubleTheReward()
    {
        inappScreen.SetActive(true);
        doubleReward.SetActive(false);
        yesDoubleReward.SetActive(true);

        int doubledCash = levelCash * 2;

        PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + doubledCash);
        currentEarnedCash.text = "Cash earned : " + doubledCash.ToString();


    }

    /// <summary>
    /// Same payout as DoubleTheReward, run from Update when AdsManager raises doubleReward.
    /// </summary>
    void GoogleRewardDouble()
    {
        inappScreen.SetActive(true);
        doubleReward.SetActive(false);
        yesDoubleReward.SetActive(true);

        int doubledCash = levelCash * 2;

        PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + doubledCash);
        currentEarnedCash.text = "Cash earned : " + doubledCash.ToString();
    }
    /// <summary>
    /// Closes the objective, fail and pause screens and every in-app panel, then finishes through
    /// LevelCompleted, which pays levelCash and may advance CarLevelNum.
    /// </summary>
    public void SkipTheLevel()
    {
        gameObjectiveScreen.SetActive(false);
        levelFailScreen.SetActive(false);
        gamePauseScreen.SetActive(false);
        InappFailedButton();
        LevelCompleted();


    }
    /// <summary>
    /// Same steps as SkipTheLevel, triggered by the skipLevelReward flag.
    /// </summary>
    void GoogleRewardSkipLevel()
    {
        gameObjectiveScreen.SetActive(false);
        levelFailScreen.SetActive(false);
        gamePauseScreen.SetActive(false);
        InappFailedButton();
        LevelCompleted();
    }

    /// <summary>
    /// Reached from TimeDown when both counters are at zero; pauses the game and forces the clock
    /// text to 00:00.
    /// </summary>
    public void TimeFailed()
    {
        Time.timeScale = 0f;
        useTimeLimit = false;
        levelFailScreen.SetActive(true);
        timesUpText.text = "Time Over.";
        timeText.text = "00:00";
    }

    public void PauseGame()
    {
        // The interstitial is requested before the pause screen opens and time stops.
        DisplayAds();
        gamePauseScreen.SetActive(true);
        Time.timeScale = 0f;

    }

    public void StopTimer()
    {
        useTimeLimit = false;
    }

    public void OkButton()
    {
        // Set before the check, so after the cut-scene objective the time bar shows and the
        // countdown runs when the level uses time.
        useTimeLimit = levelUsesTime;
        if (useTimeLimit == true)
        {
            timeBar.SetActive(true);
        }
        else
        {
            timeBar.SetActive(false);
        }
        // LevelManager is looked up by type, so one must exist in the scene for these calls to
        // succeed.
        FindObjectOfType<LevelManager>().ActiveCutScence2();
        rewardVideoBtn.SetActive(true);
        pauseButton.SetActive(true);
        controlsCanvas.GetComponent<Canvas>().enabled = true;
        FindObjectOfType<LevelManager>().CutSceneCompleted();
        gameObjectiveScreen.SetActive(false);
    }

    /// <summary>
    /// Unlike OkButton, this keeps useTimeLimit as it is; after SetLevelObjectiveForCutScene it is
    /// false, so the time bar stays hidden and the countdown does not start.
    /// </summary>
    public void SkipCutScene()
    {
        Time.timeScale = 1f;
        if (useTimeLimit == true)
        {
            timeBar.SetActive(true);
        }
        else
        {
            timeBar.SetActive(false);
        }
        rewardVideoBtn.SetActive(true);
        pauseButton.SetActive(true);
        FindObjectOfType<LevelManager>().CutSceneCompleted();
        controlsCanvas.GetComponent<Canvas>().enabled = true;
        gameObjectiveScreen.SetActive(false);
    }

    public void ResumeGame()
    {
        Time.timeScale = 1f;
        // Reapplies saved sensitivity through MouseController when one exists in the scene.
        if (FindObjectOfType<MouseController>() != null)
        {
            FindObjectOfType<MouseController>().LoadSenSettings();
        }
        gamePauseScreen.SetActive(false);	
    }

    public void RetryButton()
    {
        DisplayAds();
        loading.SetActive(true);
        // Time scale goes back to 1 before the coroutine starts, because WaitForSeconds counts
        // scaled time and would never finish at 0.
        Time.timeScale = 1f;
        StartCoroutine(RetryMethod());
    }

    IEnumerator RetryMethod()
    {
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        
    }


    public void MainMenuButton()
    {
        DisplayAds();
        loading.SetActive(true);
        Time.timeScale = 1f;
        // WhatActive is saved as 1 here and 2 in LevelsButton before the same canvasSceneName
        // scene loads, so it is the only difference between the two routes.
        PlayerPrefs.SetInt("WhatActive", 1);
        StartCoroutine(MainMenuMethod());
    }

    IEnumerator MainMenuMethod()
    {
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene(canvasSceneName);
    }


    public void LevelsButton()
    {
        DisplayAds();
        loading.SetActive(true);
        Time.timeScale = 1f;
        PlayerPrefs.SetInt("WhatActive", 2);
        StartCoroutine(LevelsMethod());
    }

    IEnumerator LevelsMethod()
    {
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene(canvasSceneName);
    }

    public void NextButton()
    {
        DisplayAds();
        // Only CarLevelID changes; the same scene is then reloaded.
        PlayerPrefs.SetInt("CarLevelID", PlayerPrefs.GetInt("CarLevelID") + 1);
        loading.SetActive(true);
        Time.timeScale = 1f;
        StartCoroutine(NextMethod());
    }

    IEnumerator NextMethod()
    {
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }


    public void YesRate()
    {
        // A value of 3 makes LevelCompleted's below-1 check fail, so the rate screen stops
        // appearing.
        PlayerPrefs.SetInt("RateGame", 3);

        Application.OpenURL("http://play.google.com/store/apps/details?id=" + Application.identifier);

    }

    /// <summary>
    /// Generic UI event helpers that show, hide or flip whatever object is passed in.
    /// </summary>
    public void SetTrue(GameObject target)
    {
        target.SetActive(true);
    }

    public void SetFalse(GameObject target)
    {
        target.SetActive(false);
    }

    public void ToggleObject(GameObject target)
    {
        target.SetActive(!target.activeSelf);
    }

    public void Set_AmbientSound()
    {
        // Saves 3 for on and 0 for off, then enables or disables the button sound object to match.
        if (ambientSound.isOn)
        {
            PlayerPrefs.SetInt("AmbientSound", 3);
        }

        else
        {
            PlayerPrefs.SetInt("AmbientSound", 0);
        }

        buttonAudioSource.gameObject.SetActive(ambientSound.isOn);

    }

    public void Set_AmbientMusic()
    {
        if (ambientMusic.isOn)
        {
            PlayerPrefs.SetInt("AmbientMusic", 3);
        }

        else
        {
            PlayerPrefs.SetInt("AmbientMusic", 0);
        }

        bgMusicAudioSource.gameObject.SetActive(ambientMusic.isOn);


    }

    void CheckSoundToggles()
    {
        // Any value but 3, including the 0 read for a missing key, leaves the toggle off on a
        // fresh install.
        if (PlayerPrefs.GetInt("AmbientSound") == 3)
        {
            ambientSound.isOn = true;
        }

        else
        {
            ambientSound.isOn = false;
        }

        if (PlayerPrefs.GetInt("AmbientMusic") == 3)
        {
            ambientMusic.isOn = true;
        }

        else
        {
            ambientMusic.isOn = false;
        }

    }

    void DisplayAds()
    {
        // Skipped once ShowAds is 3. Otherwise calls rotate: first a Unity ad if one is ready,
        // else AdMob; second AdMob; third Chartboost if it has an interstitial, else AdMob; then
        // the cycle restarts.
        if (PlayerPrefs.GetInt("ShowAds") != 3)
        {
            if (adsCounter == 0)
            {
                if (UnityEngine.Advertisements.Advertisement.IsReady())
                {
                    AdsManager.instance.ShowUnityAd();
                }
                else
                {
                    AdsManager.instance.ShowAdmobInterstitial();
                }

                adsCounter = 1;
            }

            else if (adsCounter == 1)
            {
                AdsManager.instance.ShowAdmobInterstitial();

                adsCounter = 2;

            }

            else if (adsCounter == 2)
            {
                if (ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default))
                {
                    AdsManager.instance.ShowChartboostInterstitial();
                }

                else
                {
                    AdsManager.instance.ShowAdmobInterstitial();
                }

                adsCounter = 0;


            }
        }

    }
    /// <summary>
    /// Each rewarded-video entry point tries Unity Ads, then the AdMob rewarded video with its own
    /// number (1 here, 2 for skip level, 3 for double reward), and falls back to
    /// RewardedVideoFailed.
    /// </summary>
    public void PlayRewardVideos()
    {
        buttonAudioSource.Play();
        if (UnityEngine.Advertisements.Advertisement.IsReady())
        {
            AdsManager.instance.ShowUnityRewardedVideoForGameplayCoins();
        }
        else if (AdsManager.instance.rewardBasedVideo.IsLoaded())
        {
            AdsManager.instance.ShowAdmobRewardBasedVideo(1);
        }
        else
        {
            RewardedVideoFailed();
        }



    }

    /// <summary>
    /// Direct-callback form of the gameplay reward: adds 100 coins and shows the success panel;
    /// GoogleRewardPlayerNative does the same from Update.
    /// </summary>
    public void GetRewardedForGameplayCoins()
    {
        PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + 100);
        inappScreen.SetActive(true);
        yesGameplayAd.SetActive(true);
    }

    void GoogleRewardPlayerNative()
    {
        PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + 100);
        inappScreen.SetActive(true);
        yesGameplayAd.SetActive(true);
    }

    public void SkipLevelWatchVideo()
    {

        if (UnityEngine.Advertisements.Advertisement.IsReady())
        {
            AdsManager.instance.ShowUnityRewardedVideoForSkipLevel();
        }
        else if (AdsManager.instance.rewardBasedVideo.IsLoaded())
        {
            AdsManager.instance.ShowAdmobRewardBasedVideo(2);
        }
        else
        {
            RewardedVideoFailed();
        }
    }

    public void DoubleRewardVideo()
    {

        if (UnityEngine.Advertisements.Advertisement.IsReady())
        {
            AdsManager.instance.ShowUnityRewardedVideoForDoubleReward();
        }
        else if (AdsManager.instance.rewardBasedVideo.IsLoaded())
        {
            AdsManager.instance.ShowAdmobRewardBasedVideo(3);
        }


        else
        {
            RewardedVideoFailed();
        }

    }

    /// <summary>
    /// The in-app result methods below each turn one result object on and the rest off, so a single
    /// message shows inside the shared inappScreen.
    /// </summary>
    public void InappFailed()
    {
        unlockAll.SetActive(false);
        yesUnlockedAll.SetActive(false);
        skipLevel.SetActive(false);
        yesSkipLevel.SetActive(false);
        removeAds.SetActive(false);
        yesRemoveAds.SetActive(false);
        doubleReward.SetActive(false);
        yesDoubleReward.SetActive(false);
        inappFailed.SetActive(true);
    }

    public void YesNoAdsPurchased()
    {
        unlockAll.SetActive(false);
        yesUnlockedAll.SetActive(false);
        skipLevel.SetActive(false);
        yesSkipLevel.SetActive(false);
        removeAds.SetActive(false);
        yesRemoveAds.SetActive(true);
        doubleReward.SetActive(false);
        yesDoubleReward.SetActive(false);
        inappFailed.SetActive(false);
    }

    public void YesUnlockAllPurchased()
    {
        unlockAll.SetActive(false);
        yesUnlockedAll.SetActive(true);
        skipLevel.SetActive(false);
        yesSkipLevel.SetActive(false);
        removeAds.SetActive(false);
        yesRemoveAds.SetActive(false);
        doubleReward.SetActive(false);
        yesDoubleReward.SetActive(false);
        inappFailed.SetActive(false);
    }

    /// <summary>
    /// Closes the whole in-app screen and hides every result object, including both gameplay-ad
    /// panels, so the next opening shows none of them.
    /// </summary>
    public void InappFailedButton()
    {
        inappScreen.SetActive(false);
        unlockAll.SetActive(false);
        yesUnlockedAll.SetActive(false);
        skipLevel.SetActive(false);
        yesSkipLevel.SetActive(false);
        removeAds.SetActive(false);
        yesRemoveAds.SetActive(false);
        doubleReward.SetActive(false);
        yesDoubleReward.SetActive(false);
        inappFailed.SetActive(false);
        noGameplayAd.SetActive(false);
        yesGameplayAd.SetActive(false);
    }

    /// <summary>
    /// Also restores time scale to 1, so closing this panel resumes play.
    /// </summary>
    public void GameplayAdFailed()
    {
        inappScreen.SetActive(false);
        yesGameplayAd.SetActive(false);
        noGameplayAd.SetActive(false);

        Time.timeScale = 1f;

    }

    /// <summary>
    /// Opens the shared screen with only the no-ad message visible; the rewarded-video methods call
    /// it when no video is ready.
    /// </summary>
    public void RewardedVideoFailed()
    {
        inappScreen.SetActive(true);
        unlockAll.SetActive(false);
        yesUnlockedAll.SetActive(false);
        skipLevel.SetActive(false);
        yesSkipLevel.SetActive(false);
        removeAds.SetActive(false);
        yesRemoveAds.SetActive(false);
        doubleReward.SetActive(false);
        yesDoubleReward.SetActive(false);
        inappFailed.SetActive(false);
        noGameplayAd.SetActive(true);
    }

    public void TimeDown()
    {
        // With minutes 1, seconds falls from 59 by deltaTime each frame; once it is 0 or below,
        // the next call resets it to 59 and drops minutes to 0. In the last minute, seconds
        // reaching 0 makes the check at the end call TimeFailed in that same frame, which stops
        // further calls.
        if (seconds <= 0)
        {
            seconds = 59f;
            if (minutes >= 1)
            {
                minutes--;

            }
            else
            {
                minutes = 0;
                seconds = 0;
                timeText.text = minutes.ToString("f0") + ":0" + seconds.ToString("f0");
            }
        }
        else
        {
            seconds -= Time.deltaTime;


            string minutesText;
            string secondsText;
            // Pads to two digits: minutes 2 and seconds 7.6 display as 02:07, since seconds are
            // floored.
            if (minutes < 10)
            {
                minutesText = "0" + minutes.ToString();
            }
            else
            {
                minutesText = minutes.ToString();
            }
            if (seconds < 10)
            {
                secondsText = "0" + Mathf.FloorToInt(seconds).ToString();

            }
            else
            {
                secondsText = Mathf.FloorToInt(seconds).ToString();

            }
            timeText.text = minutesText + ":" + secondsText;
        }

        // Plays the alarm once when the last minute has 10 seconds or less left; alarmCheck stays
        // set for the rest of the scene.
        if (minutes <= 0 && seconds <= 10 && alarmCheck == false)
        {
            alarmCheck = true;
            source.PlayOneShot(alarm);
        }

        if (minutes <= 0 && seconds <= 0)
        {
            source.PlayOneShot(loseEffect);
            TimeFailed();
        }
    }

    void CheckTimeInitially()
    {
        // Turns the starting clock into total seconds: minutes 2 and seconds 30.4 give 120 + 30.4
        // = 150.4, rounded to 150.
        startTimeForStars = 0f;
        if (minutes > 0)
        {
            startTimeForStars += (minutes * 60f);
        }
        if (seconds > 0)
        {
            startTimeForStars += seconds;
        }

        startTimeForStars = Mathf.Round(startTimeForStars);
    }

   

    /// <summary>
    /// Shows progress while the scene loads; Unity holds progress at 0.9 while activation is not
    /// allowed, and reaching exactly 0.9 is what shows 100% and allows activation.
    /// </summary>
    IEnumerator LoadTheLevel(int sceneIndex)
    {

        loadOperation = SceneManager.LoadSceneAsync(sceneIndex);

        while (!loadOperation.isDone)
        {
            loadingRadial.fillAmount = loadOperation.progress;
            loadingText.text = (int)(loadOperation.progress * 100) + "%";

            if (loadOperation.progress == 0.9f)
            {
                loadingRadial.fillAmount = 1f;
                loadingText.text = "100%";
                loadOperation.allowSceneActivation = true;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Same as the index overload but updates only the percentage text, not the radial image.
    /// </summary>
    IEnumerator LoadTheLevel(string sceneName)
    {

        loadOperation = SceneManager.LoadSceneAsync(sceneName);

        while (!loadOperation.isDone)
        {

            loadingText.text = (int)(loadOperation.progress * 100) + "%";

            if (loadOperation.progress == 0.9f)
            {
                loadingText.text = "100%";
                loadOperation.allowSceneActivation = true;
            }
            yield return null;
        }
    }

    /// <summary>
    /// stop and starttime switch the countdown off and on without touching the time bar or the
    /// remaining time.
    /// </summary>
    public void stop()
    {
        useTimeLimit = false;
    }

    public void starttime()
    {
        useTimeLimit = true;
    }
}
