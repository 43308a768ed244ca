/*
 * Keeps one persistent game-wide settings object that owns the player's save data and exposes it
 * through a static accessor, creating it from a Resources prefab if no scene copy has registered.
 * Awake sets up the session in order: demo flags, loading or creating the save, demo balances,
 * purchase and ads state, daily score rollover, and tutorial power-up resets. Later calls change
 * fields on the shared save and then call SaveGame, which writes only when saving is enabled. It
 * also handles sound and music toggles, the asset bundle URL, currency conversion, screen-size
 * checks, scene-loading notifications and choosing the next level scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;
using GameAnalyticsSDK;
using Object = UnityEngine.Object;

/// <summary>
/// One power-up's tuning values, stored both in the configured defaults list and in the save data.
/// </summary>
[System.Serializable]
public class PowerUpData
{
    public PowType powType;
    public float initValue = 0.0f;
    public float currentValue = 0.0f;
    public float maxValue = 0.0f;
    public float incrementValue = 0.0f;
    public float maxIncrementValue = 0.0f;

    public PowerUpData() { }

    public PowerUpData(PowType _type)
    {
        powType = _type;
    }

    /// <summary>
    /// Copies every field so the save data gets its own object instead of sharing the configured
    /// entry.
    /// </summary>
    public PowerUpData(PowerUpData _config)
    {
        powType = _config.powType;
        initValue = _config.initValue;
        currentValue = _config.currentValue;
        maxValue = _config.maxValue;
        incrementValue = _config.incrementValue;
        maxIncrementValue = _config.maxIncrementValue;
    }
}

/// <summary>
/// Class for holding global data settings
/// </summary>
public class Blackboard : MonoBehaviour
{
    public delegate void SceneISGoingToBeLoaded();
    public static string GAME_ID = "RunBot Id";

    [HideInInspector] public RunbotSaveGame saveData;

    public bool enableFPS = false;
    public GameObject FPScounter = null;
    public bool godMode = false;
    public bool adsEnabled = true;

    // Skins settings
    public RobotUpgradesDefinition robotUpgradesDefinition;

    public float batteriesToPowerCoreConversion = 0.001f;
    public float batteriesToPowerCoreConversionUnlock = 0.01f;
    public ExperienceModule experienceModule;
    public bool enableIntersitials = false;
    public bool enableBanner = false;
    public bool hardcodeDifficultyEnabled = false;
    public bool demoVersion = false;
    public ExperienceModule multiplierXPModule = null;
    public float multiplierCoinValue = 1.0f;
    public bool firstGame = true;                          //	Setting for enabling the Beginner Mode
    public string onlineAssetBundleUrl;
    public float initialPowerUpTime;

    //--External control only

    public bool firstGamePlay;  //true el numero de veces que queramos
    public float setInitTimeAfterburner;
    public float setInitTimeMagnetic;

    public float setMaxTimeAfterburner = 0;
    public float setMaxTimeMagnetic = 0;
    public float setIncrementAfterburner = 0;
    public float setIncrementMagnetic = 0;

    public List<PowerUpData> setpowerUpData;

    public PowerUpData moneyCardReward;

    public bool freeVersion = false;
    public bool premiumVersion = false;
    public bool enableMissions = false;
    public bool enableGesturesTrail = false;
    //--External control only

    public int premiumVersionCoinsMultiplier;

    public string totalScoreGameCenterLeaderboardId;

    /// <summary>
    /// Key the save is stored and read under, taken from the environment user name.
    /// </summary>
    private string saveDataName = Environment.UserName.ToString();
    private SceneISGoingToBeLoaded sceneLoadingListeners;
    private static Blackboard instance;

    [HideInInspector]
    public bool migrationWindowShown = false;
    [HideInInspector]
    public DateTime lastFacebookPopUpTimeShown;
    [HideInInspector]
    public bool haveShownDifficultySelector = false;

    public bool showTutorial;
    public bool firstTime = false;

    public bool enableSaveGame;  // Switch to control game save for RESTART level
    public int openShopCounter = 0;

    public string skinsBundleName;
    public int bundleVersionNumber;

    public int levelForNormalMissions;
    public int levelForAdvancedMissions;

    [HideInInspector]
    public int currentWeekDay;

    /// <summary>
    /// Forwards subscriptions to the private delegate that StartingLoadingScene invokes.
    /// </summary>
    public event SceneISGoingToBeLoaded onSceneISGoingToBeLoaded
    {
        add
        {
            sceneLoadingListeners += value;
        }
        remove
        {
            sceneLoadingListeners -= value;
        }
    }

    /// <summary>
    /// If no instance is registered, loads the prefab named "Blackboard" from Resources, takes its
    /// Blackboard component and keeps it across scene loads. Awake on that copy also sets the
    /// static field.
    /// </summary>
    public static Blackboard Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (Instantiate(Resources.Load("Blackboard")) as GameObject).GetComponent<Blackboard>();
                DontDestroyOnLoad(instance.gameObject);
            }

            if (instance == null)
            {
                Debug.LogError("You must create a GameObject with Blackboard script attached to the scene");
            }

            return instance;
        }
    }

    /// <summary>
    /// Only the argument's type is read; its values are ignored. The save slot for that type is
    /// replaced with a copy of the matching configured entry, and if the list has several entries
    /// of that type, the last one wins. Types missing from the list leave the save unchanged.
    /// </summary>
    public void SetPowerUpsValues(PowerUpData powToConfig)
    {
        for (int i = 0; i < setpowerUpData.Count; i++)
        {
            if (powToConfig.powType == setpowerUpData[i].powType)
            {
                switch (setpowerUpData[i].powType)
                {
                    case PowType.JETPACK:

                        saveData.powerUpJetpack = new PowerUpData(setpowerUpData[i]);
                        break;
                    case PowType.STRENGTH:

                        saveData.powerUpStrength = new PowerUpData(setpowerUpData[i]);
                        break;
                    case PowType.MAGNETIC:

                        saveData.powerUpMagnetic = new PowerUpData(setpowerUpData[i]);
                        break;
                    case PowType.SPEED:

                        saveData.powerUpSpeed = new PowerUpData(setpowerUpData[i]);
                        break;
                    case PowType.COIN_MULTIPLIER:

                        saveData.powerUpCoins = new PowerUpData(setpowerUpData[i]);
                        break;
                    case PowType.DISTANCE_MULTIPLIER:

                        saveData.powerUpDistance = new PowerUpData(setpowerUpData[i]);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Unlike Instance, this never creates an object and returns null until Awake has run or after
    /// OnDestroy.
    /// </summary>
    public static Blackboard GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;

        // Increase the target frame rate to a higher value
        Application.targetFrameRate = 60;

        // Set before LoadGame so that a newly created save picks up isPurchased from adsEnabled
        // being false.
        if (demoVersion)
        {
            enableSaveGame = false;
            premiumVersion = true;
            adsEnabled = false;
        }

        LoadGame();

        // Runs after loading so the demo balances overwrite whatever the stored save held.
        if (demoVersion)
        {
            firstTime = false;
            saveData.batteryCells = 2000;
            saveData.bravoCoins = 15;
            saveData.playerExperience = 20000;
        }

        experienceModule = GetComponent<ExperienceModule>();
        saveData.NumberOfPurchasableItems();

        // Instance already refers to this object here because the static field was set at the top
        // of Awake.
        if (Instance.premiumVersion)
        {
            saveData.isPurchased = true;
        }

        // Ads follow the stored purchase flag, so an earlier purchase turns them off on every
        // launch.
        adsEnabled = !saveData.isPurchased;

        if (enableFPS && Debug.isDebugBuild)
        {
            Instantiate(FPScounter);
        }

        BravoMissionManager.Instance.MissionUnlockedEvent += MissionUnlocked;

        lastFacebookPopUpTimeShown = DateTime.UtcNow.AddDays(999);
        CheckDailyRewardData();

        showTutorial = saveData.showTutorialsaved;

        //El tutorial el cargamos y cargamos los datos powerUp para que no nos restauren el tutorial
        if (showTutorial)
        {
            SetPowerUpsValues(saveData.powerUpJetpack);
            SetPowerUpsValues(saveData.powerUpMagnetic);
            SetPowerUpsValues(saveData.powerUpCoins);
            SetPowerUpsValues(saveData.powerUpDistance);
            SetPowerUpsValues(saveData.powerUpSpeed);
            SetPowerUpsValues(saveData.powerUpStrength);
            saveData.moneyCardRewardData = new PowerUpData(moneyCardReward);
        }

        if (showTutorial)
        {
            firstGamePlay = true;
        }
    }

    private float sessionTime;

    void Start()
    {
        // A zero value means the XP multiplier was never set, so it starts at the level-1 value
        // from the multiplier module.
        if (saveData.currentMuliplierXP == 0)
        {
            saveData.currentMuliplierXP = multiplierXPModule.GetLevelExp(1);
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    void Update()
    {
        sessionTime += Time.deltaTime;

        // Saves once when the saved play time first reaches 300 seconds. The first5Minutes flag
        // stops repeat saves.
        if (saveData.totalPlayedSeconds >= 300 && !saveData.first5Minutes)
        {
            saveData.first5Minutes = true;
            SaveGame();
        }
        
        // Editor-only keys: '=' and '-' add or remove 100 soft currency, and O and P add or remove
        // 10 hard currency.
        if (Application.isEditor)
        {
            if (Input.GetKeyDown(KeyCode.Equals))
            {
                saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, 100);

                Debug.Log("ECHALE DINERO: " + saveData.batteryCells);
            }
            if (Input.GetKeyDown(KeyCode.Minus))
            {
                saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, -100);

                Debug.Log("QUITALE DINERO: " + saveData.batteryCells);
            }

            //-------------- BANK CHEAT --------------
            if (Input.GetKeyDown(KeyCode.O))
            {
                saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Hard, 10);

                Debug.Log("ECHALE billete: " + saveData.bravoCoins);
            }
            if (Input.GetKeyDown(KeyCode.P))
            {
                saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Hard, -10);

                Debug.Log("QUITALE billete: " + saveData.bravoCoins);
            }
        }
    }

    /// <summary>
    /// Set time in minutes
    /// </summary>
    public void SetTime(int min, ref long v, bool aditive = false)
    {
        if(aditive)
        {
            v = new DateTime(v).AddSeconds(60 * min).Ticks;
        }
        else
        {
            v = DateTime.Now.AddSeconds(60 * min).Ticks;
        }
        SaveGame();
    }
    //--------------------------- SAVEGAME -----------------------------

    public RunbotSaveGame LoadGame()
    {
        // The store is read only while no save is in memory, so later calls return the same
        // object.
        if (saveData == null)
        {
            DataStore<RunbotSaveGame> ds = new DataStore<RunbotSaveGame>();
            RunbotSaveGame sg = ds.Retrieve(saveDataName);

            if (sg == null)
            {
                Debug.LogWarning("NO SAVED DATA FOUND, CREATING A NEW ONE");

                // Create a new save game instance
                sg = new RunbotSaveGame();
                // A fresh save is marked as purchased when ads were already off, as in the demo
                // setup.
                sg.isPurchased = !adsEnabled;

                if (showTutorial)
                    firstGamePlay = true;
                else
                    firstGamePlay = false;

                firstTime = true;
            }

            saveData = sg;
        }

        return saveData;
    }

    /// <summary>
    /// Does nothing when enableSaveGame is false. Otherwise it stamps the save with the current UTC
    /// time and writes it under saveDataName.
    /// </summary>
    public void SaveGame()
    {
        Debug.Log("Guardado del juego habilitado: " + enableSaveGame.ToString());

        // Only save progress if enabled
        if (!enableSaveGame)
            return;

        if (saveData == null)
        {
            Debug.LogError("You must call LoadGame first before saving data");
            Debug.Log("You must call LoadGame first before saving data");
            return;
        }

        saveData.date = DateTime.UtcNow.ToString();

        DataStore<RunbotSaveGame> ds = new DataStore<RunbotSaveGame>();
        ds.Store(saveData, saveDataName);
    }

    //--------------------------- COMMON METHODS -----------------------------

    public void SetSoundState(bool active)
    {
        // On sets the volume back to the saved original; off sets it to zero.
        saveData.soundVolume = active ? Instance.saveData.soundVolumeOriginal : 0;        // Current value at load = original

        SoundManager.Instance.SetVolume(saveData.soundVolume);
        SaveGame();
    }
    public bool SetSoundState()
    {
        // Toggles between zero and the original: with original 1 and current 1 the result is 0,
        // and with current 0 it is 1. Returns whether sound ends up audible.
        saveData.soundVolume = Instance.saveData.soundVolumeOriginal - saveData.soundVolume;        // Current value at load = original

        SoundManager.Instance.SetVolume(saveData.soundVolume);
        SaveGame();

        return saveData.soundVolume > 0.0f;
    }

    public void SetMusicState(bool active)
    {
        saveData.musicVolume = active ? Instance.saveData.musicVolumeOriginal : 0;        // Current value at load = original

        MusicManager.Instance.SetVolume(saveData.musicVolume);
        SaveGame();
    }
    public bool SetMusicState()
    {
        // Same toggle as for sound, applied to music volume.
        saveData.musicVolume = Instance.saveData.musicVolumeOriginal - saveData.musicVolume;        // Current value at load = original

        MusicManager.Instance.SetVolume(saveData.musicVolume);
        SaveGame();

        return saveData.musicVolume > 0.0f;
    }

    public void RemoveAds()
    {
        Debug.Log("[ADS] Remove Ads");
        saveData.isPurchased = true;
        adsEnabled = !saveData.isPurchased;

        SaveGame();
    }

    //--------------------------- SMALL SCREEN -----------------------------
    public bool IsScreenSmall()
    {
        // Compares the physical width in inches with 5.5. For example, 1080 px at 400 dpi is 2.7
        // in, so the screen counts as small. A dpi of zero also counts as small.
        if (Screen.dpi > 0.0f)
        {
            float wInch = Screen.width / Screen.dpi;

            if (wInch < 5.5f)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return true;
        }
    }

    //--------------------------- SCENE MANAGEMENT -----------------------------
    public void StartingLoadingScene()
    {
        // Invokes every subscriber to the scene-loading event; with no subscribers the delegate is
        // null, so nothing is called.
        if (sceneLoadingListeners != null)
        {
            sceneLoadingListeners();
        }
    }

    //--------------------------- SESSION TIME RECORD AND SAVE -----------------------------
    void OnApplicationQuit()
    {
        sessionTime = 0.0f;
    }
    /// <summary>
    /// On pause, marks the save as exited and writes it, so the flag is stored before the app may
    /// be closed in the background.
    /// </summary>
    void OnApplicationPause(bool _paused)
    {
        if (_paused)
        {
            saveData.exitted = true;
            SaveGame();
        }
        sessionTime = 0.0f;
    }

    //---------------------- UPGRADES ------------------------
    /// <summary>
    /// Converts the batteries to power cores using current conversion number
    /// </summary>
    /// <returns>The batteries to power cores.</returns>
    /// <param name="_batteries">Batteries.</param>
    public int ConvertBatteriesToPowerCores(int _batteries)
    {
        // Rounds up and never returns less than one. For example, 2500 batteries at 0.001 gives
        // 2.5, so 3 cores; 0 batteries gives 1.
        return Mathf.Max(1, Mathf.CeilToInt((float)_batteries * batteriesToPowerCoreConversion));
    }

    public string GetAssetBundleCompleteUrl()
    {
        string platform = string.Empty;
        string resSuffix = "SD"; // High definition for HD, standard for standard
        platform = "Android"; // iOS, Android, wp8
        string url = string.Empty;

        if (string.IsNullOrEmpty(onlineAssetBundleUrl))
        {
            // Builds the file name as bundle name + "SD" + "Android" + ".unity3d". For example,
            // "skins" becomes "skinsSDAndroid.unity3d", placed under streaming assets when no
            // online URL is set.
            url = Path.Combine(Application.streamingAssetsPath, Instance.skinsBundleName + resSuffix + platform + ".unity3d");
        }
        else
        {
            url = Path.Combine(onlineAssetBundleUrl, Instance.skinsBundleName + resSuffix + platform + ".unity3d");
        }

        Debug.Log("DOWNLOADING ASSET BUNDLE: " + url);
        return url;
    }

    //--------------- RANK ----------------
    /// <summary>
    /// Gets the rank level of the player according to the experience achieved
    /// </summary>
    /// <returns></returns>
	public float GetPlayerRank()
    {
        // Reads the ExperienceModule on this GameObject each call instead of the cached
        // experienceModule field.
        return GetComponent<ExperienceModule>().GetRankNumber(saveData.playerExperience);
    }
    //-------------- DAILY REWARDS ---------------
	private void CheckDailyRewardData()
	{
        // Uses the absolute difference in day of year. Same day (0): yesterday's total is set to
        // today's total and today's total is kept. Next day (1): today's total moves to yesterday
        // and today restarts at 0. Larger gaps (e.g. 100 to 105) clear both. Across a year change,
        // 365 to 1 gives 364 and clears both.
        int currentDayYear = DateTime.UtcNow.DayOfYear;
        int dif = Mathf.Abs(currentDayYear - saveData.lastYearDayNumber);

        if (dif <= 1)
            saveData.lastDayTotalScore = saveData.currentDayTotalScore;
        else
            saveData.lastDayTotalScore = 0f;

        if (dif > 0)
            saveData.currentDayTotalScore = 0f;

        saveData.lastYearDayNumber = currentDayYear;
    }

    /// <summary>
    /// Adds a finished run's score to today's total, updates the stored day if it has changed, and
    /// saves.
    /// </summary>
    public void SaveDailyRewardData(float _score)
    {
        int currentDayYear = DateTime.UtcNow.DayOfYear;

        if (currentDayYear != saveData.lastYearDayNumber)
            saveData.lastYearDayNumber = currentDayYear;

        saveData.currentDayTotalScore += _score;

        SaveGame();
    }

    //---------------- MISSIONS -----------------
	void MissionUnlocked(BravoMission _mission)
	{
	}

    public string GetRandomLevelName() {
        // Also refreshes showTutorial from the save before choosing the scene.
        showTutorial = saveData.showTutorialsaved;
        if (saveData.showTutorialsaved)
        {
            Debug.Log("la aplicación está cargando la escena del tutorial");
            return "Game";
        }

        else
        {
            // The NightMode extra power-up is used up here: it is removed, an analytics design
            // event is sent, and the night scene is returned only this once.
            if (instance.saveData.extraPowerUp.ContainsKey("NightMode"))
            {
                // GameAnalytics: PowerUp Night Mode used 
                instance.saveData.extraPowerUp.Remove("NightMode");
                GameAnalytics.NewDesignEvent("Game:PowerUp:NightMode:1:initial");

                return "GameNight";
            }
        

            return "Game";
        }
    }
}
