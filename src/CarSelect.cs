/*
 * Runs a selection screen that shows one entry at a time from the parallel guns, gunsInfo and
 * Values arrays, all indexed by ID, which is loaded from and saved back to the CarID preference.
 * Ownership is stored in PlayerPrefs as "Car" plus the index, where 3 means unlocked, and Coins
 * holds the balance that BuyCar spends and rewards add to. Each navigation method hides the old
 * entry, shows the new one, refills the stat bars and toggles Lock and Buy. Ad rewards arrive
 * either as direct button callbacks or as a flag on AdsManager that Update polls.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CarSelect : MonoBehaviour {

    public GameObject[] guns;
    public GameObject[] gunsInfo;

    /// <summary>
    /// Price of each entry, read at the same index as guns; BuyCar compares it with the Coins
    /// balance.
    /// </summary>
    public int[] Values;
    public GameObject gunSelection;
    public GameObject levelSelection;
    public GameObject Lock;
    public GameObject Shop;
    public GameObject Buy;
    public Image damageImg, accuracyImg, stabilityImg, fireRateImg, rangeImg, ammoImg;
    /// <summary>
    /// Current index into guns, gunsInfo and Values; it starts from the saved CarID, which reads as
    /// 0 when never set.
    /// </summary>
    int ID;
    public Text TotalScore;
    public Text CarValue;

    public AudioSource buttonAudioSource;

    [Header("Rewarded Video")]
    [Space(2)]
    public GameObject inappScreen;
    public GameObject yesRewardedVideo, noRewardedVideo;

    // Use this for initialization
    void Start()
    {
        // One-time setup: until FirstRun holds 3, entry 0 is marked owned, so a fresh install owns
        // the first car.
        if (PlayerPrefs.GetInt("FirstRun") != 3)
        {
            PlayerPrefs.SetInt("Car" + 0, 3);
            PlayerPrefs.SetInt("FirstRun", 3);
        }

        // The saved CarID is used as an index without clamping, so it has to be within the bounds
        // of guns, gunsInfo and Values.
        ID = PlayerPrefs.GetInt("CarID");
        SetGunProperties(ID);

        guns[ID].SetActive(true);
        gunsInfo[ID].SetActive(true);

        TotalScore.text = PlayerPrefs.GetInt("Coins").ToString();
        CarValue.text = Values[ID].ToString();

        // Same lock check as in the navigation methods: 3 means owned, so Lock and Buy are hidden;
        // any other value, including the 0 read for a missing key, shows them.
        if (PlayerPrefs.GetInt("Car" + ID.ToString()) == 3)
        {
            Lock.SetActive(false);
            Buy.SetActive(false);
        }

        else
        {
            Lock.SetActive(true);
            Buy.SetActive(true);
        }
    }

    void Update()
    {
        if(AdsManager.instance != null)
        {
            // The flag is cleared before rewarding, so each time AdsManager sets it the player
            // gets one payout, on the next frame.
            if (AdsManager.instance.playerSelectionReward)
            {
                AdsManager.instance.playerSelectionReward = false;
                GoogleRewardPlayer();
            }
        }
        
    }

    public void NextCar()
    {
        buttonAudioSource.Play();
        guns[ID].SetActive(false);
        gunsInfo[ID].SetActive(false);

        // Stops at the last index instead of wrapping; pressing next on the last entry shows the
        // same one again.
        if (ID < guns.Length - 1)
        {
            ID++;
        }

        guns[ID].SetActive(true);
        gunsInfo[ID].SetActive(true);

        SetGunProperties(ID);
        // Browsing alone saves the choice, even for a locked entry; SelectCar checks ownership
        // before leaving the screen.
        PlayerPrefs.SetInt("CarID", ID);
        if (PlayerPrefs.GetInt("Car" + ID.ToString()) == 3)
        {

            Lock.SetActive(false);
            Buy.SetActive(false);
        }

        else
        {
            Lock.SetActive(true);
            Buy.SetActive(true);
        }

        CarValue.text = Values[ID].ToString();
    }
    /// <summary>
    /// Marks every index from 0 to guns.Length - 1 as owned, then refreshes Lock and Buy for the
    /// entry on display, which is owned after the loop.
    /// </summary>
    public void UnLockAllCharacters()
    {
        for (int i = 0; i < guns.Length; i++)
        {
            PlayerPrefs.SetInt("Car" + i.ToString(), 3);
        }

        if (PlayerPrefs.GetInt("Car" + ID.ToString()) == 3)
        {

            Lock.SetActive(false);
            Buy.SetActive(false);
        }

        else
        {
            Lock.SetActive(true);
            Buy.SetActive(true);
        }

        CarValue.text = Values[ID].ToString();
    }


    public void PrevCar()
    {
        buttonAudioSource.Play();
        guns[ID].SetActive(false);
        gunsInfo[ID].SetActive(false);
        // Stops at 0 instead of wrapping to the end.
        if (ID > 0)
        {
            ID--;
        }
        guns[ID].SetActive(true);
        gunsInfo[ID].SetActive(true);

        SetGunProperties(ID);
        PlayerPrefs.SetInt("CarID", ID);
        if (PlayerPrefs.GetInt("Car" + ID.ToString()) == 3)
        {

            Lock.SetActive(false);
            Buy.SetActive(false);
        }

        else
        {
            Lock.SetActive(true);
            Buy.SetActive(true);
        }

        CarValue.text = Values[ID].ToString();


    }
    /// <summary>
    /// Jumps straight to gunID, used as an index as given, then runs the same hide, show, save and
    /// refresh steps as NextCar.
    /// </summary>
    public void GetGunIndex(int gunID)
    {
        buttonAudioSource.Play();
        guns[ID].SetActive(false);
        gunsInfo[ID].SetActive(false);
        ID = gunID;
        guns[ID].SetActive(true);
        gunsInfo[ID].SetActive(true);

        SetGunProperties(ID);
        PlayerPrefs.SetInt("CarID", ID);
        if (PlayerPrefs.GetInt("Car" + ID.ToString()) == 3)
        {

            Lock.SetActive(false);
            Buy.SetActive(false);
        }

        else
        {
            Lock.SetActive(true);
            Buy.SetActive(true);
        }
        CarValue.text = Values[ID].ToString();

    }

    /// <summary>
    /// Sets the six stat bar fills (0 to 1) from fixed values per index; only 0 to 4 have values,
    /// so any other index leaves the bars as the previous entry set them.
    /// </summary>
    public void SetGunProperties(int gunID)
    {
        if (gunID == 0)
        {
            damageImg.fillAmount = 0.35f;
            accuracyImg.fillAmount = 0.40f;
            stabilityImg.fillAmount = 0.40f;
            fireRateImg.fillAmount = 0.80f;
            rangeImg.fillAmount = 0.25f;
            ammoImg.fillAmount = 0.70f;
        }

        else if (gunID == 1)
        {
            damageImg.fillAmount = 0.45f;
            accuracyImg.fillAmount = 0.50f;
            stabilityImg.fillAmount = 0.46f;
            fireRateImg.fillAmount = 0.7f;
            rangeImg.fillAmount = 0.5f;
            ammoImg.fillAmount = 0.60f;
        }

        else if (gunID == 2)
        {
            damageImg.fillAmount = 0.52f;
            accuracyImg.fillAmount = 0.55f;
            stabilityImg.fillAmount = 0.54f;
            fireRateImg.fillAmount = 0.73f;
            rangeImg.fillAmount = 0.6f;
            ammoImg.fillAmount = 0.65f;
        }

        else if (gunID == 3)
        {
            damageImg.fillAmount = 0.8f;
            accuracyImg.fillAmount = 0.80f;
            stabilityImg.fillAmount = 0.8f;
            fireRateImg.fillAmount = 0.4f;
            rangeImg.fillAmount = 0.9f;
            ammoImg.fillAmount = 0.3f;
        }

        else if (gunID == 4)
        {
            damageImg.fillAmount = 0.9f;
            accuracyImg.fillAmount = 0.8f;
            stabilityImg.fillAmount = 1.0f;
            fireRateImg.fillAmount = 0.6f;
            rangeImg.fillAmount = 0.75f;
            ammoImg.fillAmount = 0.65f;
        }


    }

    /// <summary>
    /// Moves on to level selection only when the shown entry is owned; otherwise opens the shop and
    /// vibrates the device.
    /// </summary>
    public void SelectCar()
    {

        if (PlayerPrefs.GetInt("Car" + ID.ToString()) == 3)
        {
            PlayerPrefs.SetInt("CarID", ID);
            gunSelection.SetActive(false);
            levelSelection.SetActive(true);
        }

        else
        {
            Shop.SetActive(true);
            Handheld.Vibrate();

        }

    }

    public void BuyCar()
    {
        buttonAudioSource.Play();
        // The balance must be at least the price: with 500 coins and a price of 300 the entry
        // becomes 3 and the balance drops to 200; with 250 coins the shop opens instead.
        if (Values[ID] <= PlayerPrefs.GetInt("Coins"))
        {
            PlayerPrefs.SetInt("Car" + ID.ToString(), 3);
            PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") - Values[ID]);
            Lock.SetActive(false);
            Buy.SetActive(false);
            TotalScore.text = PlayerPrefs.GetInt("Coins").ToString();
        }

        else
        {
            Shop.SetActive(true);
            Handheld.Vibrate();
        }

    }

    /// <summary>
    /// Tries Unity Ads first, then the AdMob rewarded video with argument 4, and shows the
    /// no-reward panel when neither is ready.
    /// </summary>
    public void GetFreeCoins()
    {
        buttonAudioSource.Play();
        if (UnityEngine.Advertisements.Advertisement.IsReady())
        {
            AdsManager.instance.ShowUnityRewardedVideoForCharacterSelectCoins();
        }
        else if (AdsManager.instance.rewardBasedVideo.IsLoaded())
        {
            AdsManager.instance.ShowAdmobRewardBasedVideo(4);
        }

        else
        {
            NoCharacterSelectionReward();
        }
    }

    /// <summary>
    /// Grants 100 coins when AdsManager raises playerSelectionReward; the body matches
    /// YesCharacterSelectionReward, which is the direct-callback route.
    /// </summary>
    void GoogleRewardPlayer()
    {
        PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + 100);
        Shop.SetActive(false);
        inappScreen.SetActive(true);
        yesRewardedVideo.SetActive(true);
        TotalScore.text = PlayerPrefs.GetInt("Coins").ToString();
    }

    public void YesCharacterSelectionReward()
    {
        PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + 100);
        Shop.SetActive(false);
        inappScreen.SetActive(true);
        yesRewardedVideo.SetActive(true);
        TotalScore.text = PlayerPrefs.GetInt("Coins").ToString();
    }

    /// <summary>
    /// Shows the in-app screen with the no-reward message, without changing coins.
    /// </summary>
    public void NoCharacterSelectionReward()
    {
        Shop.SetActive(false);
        inappScreen.SetActive(true);
        noRewardedVideo.SetActive(true);
    }
}
