using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;
using UnityEngine.SocialPlatforms;
using System.Runtime.CompilerServices;
using FyberPlugin;

/// <summary>
/// Holds no shared static state; every per-run value lives in the fields below and in
/// Blackboard.Instance.saveData, which most methods read and write directly.
/// </summary>
public class GameOverLevelUpCanvas : MonoBehaviour
{
    public Text coinsEarned;
    public Text experience;
    public Text distance;
    public Text currentLevel;
    public Text nextLevel;
    public Text coinsForNextLevel;
    public Image levelBar;

    public Image energyBar;
    public Text textEnergyBar;
    public Text textEnergyInc;

    public Image jetPackBar;
    public Text textJetPackBar;
    public Text textJetPackInc;

    public Image magneticBar;
    public Text textMagneticBar;
    public Text textMagneticInc;

    public Image coinMultiplierBar;
    public Text textCoinMultiplierBar;
    public Text textCoinMultiplierInc;

    public Image distanceMultiplierBar;
    public Text textDistanceMultiplierBar;
    public Text textDistanceMultiplierInc;

    public Image speedMultiplierBar;
    public Text textSpeedMultiplierBar;
    public Text textSpeedMultiplierInc;

    public Button levelUp;
    public Text textLevelUp;

    public Button getItNow;
    public Text textTimeGetItNow;
    public GameObject spriteVideo;

    public AudioClip countSound2;
    public AudioClip countSoundPows;

    public GameObject loadingVideoPupUp;

    public PopUpController storePopUp;

    public ArmorInformer armorInformer;
    public Sprite buttonLock;
    public Sprite buttonUnLock;
    public Color activeButton;
    public Color inactiveColor;
    public GameObject levelUpInformer;

    public Animator unlockButtonAnimator;

    public FXSoundPlayer ButtonUnlockSound;
    public GameObject cameraRender;
    public LevelUpInformer levelUpInformerScript;
    public GameObject block;

    public GameObject buttonHome;
    public GameObject buttonRun;

    public ParticleForceEditor particleCoin;

    /// <summary>
    /// Passed to Blackboard.SetTime as the construction delay when a returning player presses
    /// level-up; first-time play passes 0 instead.
    /// </summary>
    public int timeToConstruction = 0;


    protected ExperienceModule experienceModule;
    /// <summary>
    /// Coin cost of the rank after the current one. OnEnable and LevelUpByCoins recompute it, and
    /// it is compared against relative run coins plus battery cells to decide the button state.
    /// </summary>
    protected int valueForNextRank = 5;
    /// <summary>
    /// Delay in seconds between steps of OpenAnimation and OpenAnimation2; with about 30 steps a
    /// full bar takes roughly 1.5 s.
    /// </summary>
    protected float intervals = 0.05f;
    private int currentEnergy;
    private int maxEnergy = 7;
    /// <summary>
    /// Last fill shown on the jetpack bar. It is kept between coroutine runs, so a later run
    /// animates only the gap between the old and the new fill.
    /// </summary>
    private float _currentProgressPowerUp = 0;

    /// <summary>
    /// Last fill shown on the magnet bar, kept between runs like the jetpack value.
    /// </summary>
    private float _currentProgressPowerUpMag = 0;

    /// <summary>
    /// Last fills shown on the coin-multiplier and distance-multiplier bars.
    /// </summary>
    private float _currentProgressPowerUpCoin = 0;
    private float _currentProgressPowerUpDist = 0;

    /// <summary>
    /// Last fill shown on the speed bar.
    /// </summary>
    private float _currentProgressPowerUpSpeed = 0;

    /// <summary>
    /// Last fill shown on the energy (strength) bar; it plays the same role as the
    /// _currentProgressPowerUp fields.
    /// </summary>
    private float progressCurrent = 0;
    private float _maxSecondsPowerUp = 7.0f;
    /// <summary>
    /// OnEnable enforces this 2.0 as a lower bound on the saved currentPowerUpTime.
    /// AnimationPowerUpJetPack later overwrites it with the jetpack's current value.
    /// </summary>
    private float _currentSecondsPowerUpFly = 2.0f;
    private float _currentSecondsPowerUpMagnet = 2.0f;
    /// <summary>
    /// OnEnable enforces this 1.0 as a lower bound on the saved coin power-up value.
    /// </summary>
    private float _currentValueCoinMultiplier = 1.0f;
    /// <summary>
    /// Seconds a bar takes to cover its offset. Each frame adds offset * deltaTime / timeBarValue,
    /// so with 1.0 a bar moves from old to new fill in about one second.
    /// </summary>
    private float timeBarValue = 1.0f;

    private List<PowerUpData> _powerUpsData;

    /// <summary>
    /// Set by the video flows. OnEnable replays AnimationText when it finds this set, then clears
    /// it.
    /// </summary>
    private bool _watchedVideo;
    /// <summary>
    /// Set when doubled coins are granted. The next AnimationText plays the coin particle burst
    /// once and clears it.
    /// </summary>
    private bool _coinMultiply;
    private int _playerLevel;
    private ExperienceModule _playerExperience;

    /// <summary>
    /// Guards the one-time relabel in Update. Update sets it after relabelling,
    /// PressButtonNextLevel clears it, and WatchVideoGetItNow checks it to choose between a direct
    /// reward and a video.
    /// </summary>
    private bool timeOut;

    /// <summary>
    /// Listeners run once CheckFinishedAnimations has counted six finished bar coroutines.
    /// </summary>
    public delegate void OnAllAnimationbarComplete();
    public event OnAllAnimationbarComplete onAllAnimationComplete;

    // ЗОЛОТО ЖЕЛТЫЙ СПРАЙТ
    public Sprite colorYellow;
    // ЗОЛОТО СПРАЙТ БЕЛЫЙ
    public Sprite colorDefault;

    /// <summary>
    /// Number of bar coroutines that have finished since the last reset; the screen has six bars,
    /// so the event fires at 6.
    /// </summary>
    private int checks = 0;
    /// <summary>
    /// Button hidden while a video is being requested. It is shown again when the video is
    /// unavailable or aborted.
    /// </summary>
    private GameObject currentPopUp;
    /// <summary>
    /// Counter for the editor video callbacks: the first call only increments it, and each later
    /// call does the real work.
    /// </summary>
    private int cont;

    private void Awake()
    {
        // Awake runs before OnEnable, so experienceModule is ready when OnEnable calls
        // GetLevelCoins on it.
        experienceModule = Blackboard.Instance.GetComponent<ExperienceModule>();
        // The saved maximum power-up time replaces the 7.0 field default.
        _maxSecondsPowerUp = Blackboard.Instance.saveData.maxPowerUpTime;
    }

    void Start()
    {
        _powerUpsData = new List<PowerUpData>();
        _powerUpsData.Add(new PowerUpData(Blackboard.Instance.saveData.powerUpCoins));
        _powerUpsData.Add(new PowerUpData(Blackboard.Instance.saveData.powerUpDistance));
        _powerUpsData.Add(new PowerUpData(Blackboard.Instance.saveData.powerUpJetpack));
        _powerUpsData.Add(new PowerUpData(Blackboard.Instance.saveData.powerUpMagnetic));
        _powerUpsData.Add(new PowerUpData(Blackboard.Instance.saveData.powerUpSpeed));
        _powerUpsData.Add(new PowerUpData(Blackboard.Instance.saveData.powerUpStrength));

        // Starts the bar at the progress made before this run. Example: saved total 150, run
        // distance 50, requirement 200 gives (150-50)/200 = 0.5; AnimationText then fills toward
        // 150/200.
        levelBar.fillAmount = (Blackboard.Instance.saveData.totalDistanceRun - GameMode.Instance.GetDistance()) / BoxReward.instance.GetcurrentReward().experienceRequired;

        // StartCoroutine runs AnimationText at once up to its first yield, where t is 0 and the
        // level text shows 00. _playerLevel is assigned below, before the coroutine resumes on the
        // next frame.
        StartCoroutine(AnimationText());

        _playerExperience = Blackboard.Instance.experienceModule;
        _playerLevel = _playerExperience.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);

        // Start1 relabels the UI; GGLevelUP starts the Android bridge when GGInt is "1", "2" or
        // "3".
        Start1();
        GGLevelUP();
    }
    #region GGLoadPopup
    //android接口方法
	public void androidGGinit()
	{
           // Clears the pending-reward flag before the bridge is initialised.
           GameAnalyticsSDK.GameAnalytics.GGIsReward = false;

        // Looks up the current Unity Android activity through JNI and calls its "GGinit" method;
        // this only works in an Android player.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("GGinit");
    }
    private void GGLevelUP()
    {
        // Exact string comparisons; any other GGInt value, null included, skips the Android call.
        bool ggCase = GameAnalyticsSDK.GameAnalytics.GGInt == "1" || GameAnalyticsSDK.GameAnalytics.GGInt == "2" || GameAnalyticsSDK.GameAnalytics.GGInt == "3";
        if (ggCase)
        {
            androidGGinit();
        }
     
    }
    /// <summary>
    /// Walks this object and its active descendants, and replaces each Text whose content exactly
    /// equals a known English label with a Chinese one. Text that has already been replaced no
    /// longer matches, so running it again changes nothing.
    /// </summary>
    private void Start1()
    {
        Transform[] transforms = GetComponentsInChildren<Transform>();

        for (int i = 0; i < transforms.Length; i++)
        {
            // Logs every transform name and index, and the text of any Text on it, on each start.
            Debug.Log("游戏结束升级界面" + transforms[i].name + i);
            if (transforms[i].GetComponent<Text>() != null)
            {
                Debug.Log("111文本" + transforms[i].GetComponent<Text>().text + "空");
            }
            // Each check calls GetComponent<Text>() again; the null test comes first, so objects
            // without Text are skipped.
            if (transforms[i].GetComponent<Text>()!=null&& transforms[i].GetComponent<Text>().text == "Level")
            {
                transforms[i].GetComponent<Text>().text = "等级";
            }
            if (transforms[i].GetComponent<Text>() != null && transforms[i].GetComponent<Text>().text == "Distance Run")
            {
                transforms[i].GetComponent<Text>().text = "里程";
            }
            if (transforms[i].GetComponent<Text>() != null && transforms[i].GetComponent<Text>().text == "Coins Earned")
            {
                transforms[i].GetComponent<Text>().text = "金币";
            }
            if (transforms[i].GetComponent<Text>() != null && transforms[i].GetComponent<Text>().text == "DOUBLE")
            {
                transforms[i].GetComponent<Text>().text = "双倍";
            }



            if (transforms[i].GetComponent<Text>() != null && transforms[i].GetComponent<Text>().text == "Resistance")          
            {
                transforms[i].GetComponent<Text>().text = "血量";

            }

            if (transforms[i].GetComponent<Text>() != null && transforms[i].GetComponent<Text>().text == "Jetpack")
            {
                transforms[i].GetComponent<Text>().text = "加速";
            }

            if (transforms[i].GetComponent<Text>() != null && transforms[i].GetComponent<Text>().text == "Coin Val")
            {
                transforms[i].GetComponent<Text>().text = "价值";
            }

            if (transforms[i].GetComponent<Text>() != null && transforms[i].GetComponent<Text>().text == "Magnet")
            {
                transforms[i].GetComponent<Text>().text = "磁铁";
            }

            if (transforms[i].GetComponent<Text>() != null && transforms[i].GetComponent<Text>().text == "Velocity")
            {
                transforms[i].GetComponent<Text>().text = "速度";
            }

            if (transforms[i].GetComponent<Text>() != null && transforms[i].GetComponent<Text>().text == "M. Distance")
            {
                transforms[i].GetComponent<Text>().text = "距离";
            }


            if (transforms[i].GetComponent<Text>() != null && transforms[i].GetComponent<Text>().text == "UNLOCK")

            {
                transforms[i].GetComponent<Text>().text = "锁定";
            }

            // Unless GGInt is "2" or "3", every descendant named exactly "Button" is scaled to
            // zero. This hides it visually while leaving it active.
            if (GameAnalyticsSDK.GameAnalytics.GGInt != "2" && GameAnalyticsSDK.GameAnalytics.GGInt != "3")
            {
                if (transforms[i].name == "Button")
                {
                    transforms[i].localScale = Vector3.zero;
                }
            }


        }

        // Runs separate label passes over the home, run, informer and get-it-now objects after the
        // whole-hierarchy pass.
        changeBtn();
        

       
    }

    /// <summary>
    /// Does the same exact-text replacement as Start1 for "HOME", "RUN", "You are now" and "GET IT
    /// NOW!", each searched only under its own object.
    /// </summary>
    private void changeBtn()
    {
        //首页按钮
        Transform[] transforms = buttonHome.transform.GetComponentsInChildren<Transform>();

        for (int i = 0; i < transforms.Length; i++)
        {
            Debug.Log("主页按钮" + transforms[i].name + i);
            if (transforms[i].GetComponent<Text>() != null)
            {
                Debug.Log("文本" + transforms[i].GetComponent<Text>().text + "空");
            }
            if (transforms[i].GetComponent<Text>() != null && transforms[i].GetComponent<Text>().text == "HOME")
            {
                transforms[i].GetComponent<Text>().text = "主页";

            }

        }

        //开始按钮
        transforms = buttonRun.transform.GetComponentsInChildren<Transform>();

        for (int i = 0; i < transforms.Length; i++)
        {
            Debug.Log("开始按钮" + transforms[i].name + i);
            if (transforms[i].GetComponent<Text>() != null)
            {
                Debug.Log("文本" + transforms[i].GetComponent<Text>().text + "空");
            }
            if (transforms[i].GetComponent<Text>() != null && transforms[i].GetComponent<Text>().text == "RUN")
            {
                transforms[i].GetComponent<Text>().text = "开始";
            }

        }

        //提示界面
        transforms = levelUpInformer.transform.GetComponentsInChildren<Transform>();

        for (int i = 0; i < transforms.Length; i++)
        {
            Debug.Log("提示界面" + transforms[i].name + i);
            if (transforms[i].GetComponent<Text>() != null)
            {
                Debug.Log("文本" + transforms[i].GetComponent<Text>().text + "空");
            }
            if (transforms[i].GetComponent<Text>() != null && transforms[i].GetComponent<Text>().text == "You are now")
            {
                transforms[i].GetComponent<Text>().text = "你升级了！";

            }
        }

        //升级按钮
        transforms = getItNow.transform.GetComponentsInChildren<Transform>();

        for (int i = 0; i < transforms.Length; i++)
        {
            Debug.Log("升级按钮" + transforms[i].name + i);
            if (transforms[i].GetComponent<Text>() != null)
            {
                Debug.Log("文本" + transforms[i].GetComponent<Text>().text + "空");
            }
            if (transforms[i].GetComponent<Text>() != null && transforms[i].GetComponent<Text>().text == "GET IT NOW!")
            {
                transforms[i].GetComponent<Text>().text = "立即升级！";

            }

        }
    }


    #endregion


    /// <summary>
    /// 每一帧检查
    /// </summary>
    private void Update()
    {
        // timeR holds a tick count written by Blackboard.SetTime; ts is the time left until then,
        // and it is negative once the moment has passed.
        DateTime stateCurrent = new DateTime(Blackboard.Instance.saveData.timeR);
        TimeSpan ts = stateCurrent - DateTime.Now;

        // Runs once after each reset of timeOut. Both branches hide the video icon and set the
        // get-it-now label; the colour is white while time remains and green once it has elapsed.
        if (!timeOut)
        {
            if (ts.Ticks > 0)
            {
                spriteVideo.SetActive(false);
                textTimeGetItNow.text = "完成 ";
                textTimeGetItNow.color = Color.white;
                timeOut = true;
            }
            else
            {
                spriteVideo.SetActive(false);
                textTimeGetItNow.text = "完成";
                textTimeGetItNow.color = Color.green;
                timeOut = true;
            }
        }
    }

    /// <summary>
    /// 当对象可用时调用
    /// </summary>
    void OnEnable()
    {


        // Home and run stay hidden until AnimationText (or the first-time PressButtonNextLevel
        // path) shows them again.
        buttonHome.SetActive(false);
        buttonRun.SetActive(false);


        cameraRender.SetActive(true);

        // If levelUp carries an Animator it replaces the inspector value. Rebind then Stop puts it
        // back to its default pose, and ChangeColorLevelUp relies on this field not being null.
        if (levelUp.GetComponent<Animator>())
        {
            unlockButtonAnimator = levelUp.GetComponent<Animator>();
            unlockButtonAnimator.Rebind();
            unlockButtonAnimator.Stop();
        }

        // Paired with the removal in OnDisable, so only an enabled screen reacts to battery-bank
        // changes.
        Blackboard.Instance.saveData.onBatteryBankChangedEvent += OnBatteryChangedHandler;
      

        // Cost of the next rank after the current rounded rank. Example: rounded rank 4 gives
        // GetLevelCoins(5).
        valueForNextRank = experienceModule.GetLevelCoins(experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience) + 1);

        // After a video flow the count-up animation replays from the start.
        if (_watchedVideo)
        {
            StartCoroutine(AnimationText());
            _watchedVideo = false;
        }

        currentLevel.text = "等级: " + Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
        nextLevel.text = "等级: " + (Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience) + 1);
        coinsForNextLevel.text = valueForNextRank.ToString();

        // Stores the player's remaining collision allowance, truncated to int; Reward compares
        // against it later.
        currentEnergy = (int)GameMode.Instance.runbotPlayer.maxnumberOfCollisionsLeft;

        // Keeps the saved power-up time at least 2.0. Saved 1.5 is raised to 2.0; saved 3.0 is
        // copied into the field.
        if (Blackboard.Instance.saveData.currentPowerUpTime < _currentSecondsPowerUpFly)
        {
            Blackboard.Instance.saveData.currentPowerUpTime = _currentSecondsPowerUpFly;
        }
        else
        {
            _currentSecondsPowerUpFly = Blackboard.Instance.saveData.currentPowerUpTime;
        }

        // Keeps the saved coin power-up value at least 1.0, in the same way.
        if (Blackboard.Instance.saveData.powerUpCoins.currentValue < _currentValueCoinMultiplier)
        {
            Blackboard.Instance.saveData.powerUpCoins.currentValue = _currentValueCoinMultiplier;
        }
        else
        {
            _currentValueCoinMultiplier = Blackboard.Instance.saveData.powerUpCoins.currentValue;
        }

        // Reports the run's total coins to GameAnalytics as a source flow under item type "Coin".
        GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "Coin", GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Total), "Play", "null");

        // A construction still pending from an earlier showing keeps the get-it-now button
        // visible.
        if (Blackboard.Instance.saveData.inConstruction)
        {
            getItNow.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// 当对象变为不可用或非激活状态时此函数被调用。
    /// </summary>
    void OnDisable()
    {
        // Stopping here ends every count-up and bar coroutine. The progress fields keep whatever
        // fill they reached, so the next showing animates from there.
        StopAllCoroutines();
        Blackboard.Instance.saveData.onBatteryBankChangedEvent -= OnBatteryChangedHandler;
        cameraRender.SetActive(false);
        Reset();
    }



    /// <summary>
    /// 当判断数量发生改变时调用
    /// </summary>
    public void OnBatteryChangedHandler(int _currentBatteryBank, int _quantity)
    {


        // Both parameters are ignored; Reward calls this with (0, 0) just to recompute the button
        // state.
        StopCoroutine("OpenAnimation");
        // Full bar and affordable: unlocked. Full bar but short of coins: store mode, where the
        // button stays clickable and leads to the store. Bar not full: locked.
        if (levelBar.fillAmount >= 1)
        {
            if (GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative) + Blackboard.Instance.saveData.batteryCells >= valueForNextRank)
            {
                ChangeColorLevelUp(true);
            }
            else
            {
                ChangeColorLevelUp(false, true);
            }
        }
        else
        {
            ChangeColorLevelUp(false);
        }
    }

    /// <summary>
    /// Runs three roughly one-second count-ups driven by Time.deltaTime (level, then distance with
    /// the level bar, then coins). It then runs the six bar animations and finally shows the
    /// navigation buttons and saves the bar percentage.
    /// </summary>
    IEnumerator AnimationText()
    {
        float coinsText = Blackboard.Instance.saveData.totalDistanceRun - GameMode.Instance.GetDistance();
        bool _break = false;
        float currentExp = Blackboard.Instance.saveData.totalDistanceRun;
        float expRequired = BoxReward.instance.GetcurrentReward().experienceRequired;
        coinsForNextLevel.text = valueForNextRank.ToString();
        #region animations
        float t = 0;
        float _aux = 0.0f;
        while (t < 1)
        {
            _aux = _playerLevel * t;
            experience.text = _aux.ToString("00");
            t += Time.deltaTime;
            yield return null;
        }

        // Sets the exact final value, because the loop stops at the last t below 1.
        experience.text = _playerLevel.ToString("00");

        t = 0;
        _aux = 0.0f;
        while (t < 1)
        {
            _aux = GameMode.Instance.GetDistance() * t;
            distance.text = _aux.ToString("00");
            // Interpolates from the pre-run value toward the requirement and clamps it first to
            // the saved total, then to the requirement. Example: total 150, run 50, required 200
            // at t = 0.3 gives 60 + 100 = 160, clamped to 150, fill 0.75.
            coinsText = expRequired * t + (Blackboard.Instance.saveData.totalDistanceRun - GameMode.Instance.GetDistance());

            if (coinsText > currentExp)
            {
                coinsText = currentExp;
                _break = true;
            }
            if (coinsText > expRequired)
            {
                coinsText = expRequired;
            }

            float progress = coinsText / expRequired;
            if (coinsText > expRequired)
            {
                progress = 1f;
            }
            levelBar.fillAmount = progress;
            // Plays the count sound on every frame of this loop.
            SoundManager.Instance.Play2DSound(countSound2);

            t += Time.deltaTime;
            yield return null;
        }

        // The final state depends on the saved total against the requirement, not on the fill the
        // loop reached.
        if (Blackboard.Instance.saveData.totalDistanceRun >= expRequired)
        {
            levelBar.fillAmount = 1f;
            if (GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative) + Blackboard.Instance.saveData.batteryCells >= valueForNextRank)
            {
                ChangeColorLevelUp(true);
            }
            else
            {
                ChangeColorLevelUp(false, true);
            }
        }
        else
        {
            ChangeColorLevelUp(false);
        }

        // Replaces the formatted count with the run distance truncated to an integer.
        distance.text = ((int)GameMode.Instance.GetDistance()).ToString();

        t = 0;
        _aux = 0.0f;
        while (t < 1)
        {
            _aux = GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Total) * t;
            coinsEarned.text = _aux.ToString("0");
            t += Time.deltaTime;
            yield return null;
        }

        coinsEarned.text = GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Total).ToString();

        // Plays the particle burst from the coin label once after a doubled-coins reward.
        if (_coinMultiply)
        {
            particleCoin.SetOriginByTransform(coinsEarned.transform.position);
            particleCoin.AbsortionParticlesHandler();
            _coinMultiply = false;
        }

        // Five bar coroutines run concurrently and only the jetpack one is awaited, so the others
        // may still be moving when the buttons appear. Each of the six reports to
        // CheckFinishedAnimations.
        StartCoroutine(AnimationEnergy(false));
        StartCoroutine(AnimationPowerUpMagnetic(false));
        StartCoroutine(AnimationPowerUpCoinMultiplier(false));
        StartCoroutine(AnimationPowerUpDistanceMultiplier(false));
        StartCoroutine(AnimationPowerUpSpeedMultiplier(false));
        yield return StartCoroutine(AnimationPowerUpJetPack(false));


        #endregion

        // For first-time play an overlay stays up until PressButtonNextLevel removes it.
        if (Blackboard.Instance.saveData.firstTimeGamePlay)
        {
            block.SetActive(true);
        }

        buttonRun.SetActive(true);
        buttonHome.SetActive(true);

        // Saves the final fill as a whole percent; 0.75 is stored as 75.
        Blackboard.Instance.saveData.currentDistProg = (int)(levelBar.fillAmount * 100);

    }

    /// <summary>
    /// Animates the jetpack bar from its last shown fill up to current/max over about timeBarValue
    /// seconds. If the new fill is not higher, the loop is skipped and only the label and the
    /// completion count are updated.
    /// </summary>
    IEnumerator AnimationPowerUpJetPack(bool _updateLevel)
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        // Unlike the other bars, this writes the class field, so OnEnable's 2.0 floor is compared
        // against the jetpack value on the next enable.
        _currentSecondsPowerUpFly = Blackboard.Instance.saveData.powerUpJetpack.currentValue;
        float _maxPowVal = Blackboard.Instance.saveData.powerUpJetpack.maxValue;
        float progress = _currentSecondsPowerUpFly / _maxPowVal;
        // Offset is the fill gained since the last run. Example: old 0.4, new 0.5 gives 0.1, added
        // in steps of 0.1 * deltaTime.
        float offset = progress - _currentProgressPowerUp;

        if (_currentProgressPowerUp < progress)
        {
            // In level-up mode the bar switches to the yellow sprite. colorDefault is never
            // assigned back in this file.
            if (_updateLevel)
            {
                jetPackBar.sprite = colorYellow;
            }
        }

        while (_currentProgressPowerUp < progress)
        {
            _currentProgressPowerUp += offset * (Time.deltaTime / timeBarValue);
            jetPackBar.fillAmount = _currentProgressPowerUp;

            // Only the frame that overshoots clamps the bar and writes the increment; a loop that
            // lands exactly on the target ends without it.
            if (_currentProgressPowerUp > progress)
            {
                _currentProgressPowerUp = progress;
                jetPackBar.fillAmount = _currentProgressPowerUp;

                if (_updateLevel)
                {

                    float aux;
                    // Adds to the number already shown. If parsing fails, aux is 0. With max 10
                    // and offset 0.1, "+1.0" becomes "+2.0".
                    float.TryParse(textJetPackInc.text, out aux);
                    textJetPackInc.text = "+" + (aux + (offset * (_maxPowVal))).ToString("0.0");
                    textJetPackInc.color = Color.green;
                }

                break;
            }

            yield return null;
        }

        // Shows current and maximum seconds, for example "3.0 s  / 10 s ".
        textJetPackBar.text = _currentSecondsPowerUpFly.ToString("0.0") + " s  / " + _maxPowVal.ToString() + " s ";

        CheckFinishedAnimations();
    }

    /// <summary>
    /// Uses the same stepping as AnimationPowerUpJetPack for the magnet bar and its own stored
    /// fill, but reads the current value into a local.
    /// </summary>
    IEnumerator AnimationPowerUpMagnetic(bool _updateLevel)
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        float _currentPowVal = Blackboard.Instance.saveData.powerUpMagnetic.currentValue;
        float _maxPowVal = Blackboard.Instance.saveData.powerUpMagnetic.maxValue;
        float progress = _currentPowVal / _maxPowVal;
        float offset = progress - _currentProgressPowerUpMag;
        if (_currentProgressPowerUpMag < progress)
        {

            if (_updateLevel)
            {
                magneticBar.sprite = colorYellow;
            }

        }
        while (_currentProgressPowerUpMag < progress)
        {
            _currentProgressPowerUpMag += offset * (Time.deltaTime / timeBarValue);
            magneticBar.fillAmount = _currentProgressPowerUpMag;

            if (_currentProgressPowerUpMag > progress)
            {
                _currentProgressPowerUpMag = progress;
                magneticBar.fillAmount = _currentProgressPowerUpMag;

                if (_updateLevel)
                {
                    float aux;
                    float.TryParse(textMagneticInc.text, out aux);
                    textMagneticInc.text = "+" + (aux + (offset * (_maxPowVal))).ToString("0.0");
                    textMagneticInc.color = Color.green;
                }

                break;
            }

            yield return null;
        }

        // Shown in seconds, in the same format as the jetpack label.
        textMagneticBar.text = _currentPowVal.ToString("0.0") + " s  / " + _maxPowVal.ToString() + " s ";
        CheckFinishedAnimations();
    }

    /// <summary>
    /// Uses the same stepping for the coin-multiplier bar; its label shows the multiplier as " X "
    /// plus the value.
    /// </summary>
    IEnumerator AnimationPowerUpCoinMultiplier(bool _updateLevel)
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        float _currentPowVal = Blackboard.Instance.saveData.powerUpCoins.currentValue;
        float _maxPowVal = Blackboard.Instance.saveData.powerUpCoins.maxValue;
        float progress = _currentPowVal / _maxPowVal;
        float offset = progress - _currentProgressPowerUpCoin;
        if (_currentProgressPowerUpCoin < progress)
        {
            if (_updateLevel)
            {
                coinMultiplierBar.sprite = colorYellow;
            }

        }
        while (_currentProgressPowerUpCoin < progress)
        {
            _currentProgressPowerUpCoin += offset * (Time.deltaTime / timeBarValue);
            coinMultiplierBar.fillAmount = _currentProgressPowerUpCoin;

            if (_currentProgressPowerUpCoin > progress)
            {
                _currentProgressPowerUpCoin = progress;
                coinMultiplierBar.fillAmount = _currentProgressPowerUpCoin;

                if (_updateLevel)
                {
                    float aux;
                    float.TryParse(textCoinMultiplierInc.text, out aux);
                    textCoinMultiplierInc.text = "+" + (aux + (offset * (_maxPowVal))).ToString("0.0");
                    textCoinMultiplierInc.color = Color.green;
                }

                break;
            }

            yield return null;
        }

        textCoinMultiplierBar.text = " X " + _currentPowVal.ToString("0.0");
        CheckFinishedAnimations();
    }

    /// <summary>
    /// Uses the same stepping for the distance-multiplier bar.
    /// </summary>
    IEnumerator AnimationPowerUpDistanceMultiplier(bool _updateLevel)
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        float _currentPowVal = Blackboard.Instance.saveData.powerUpDistance.currentValue;
        float _maxPowVal = Blackboard.Instance.saveData.powerUpDistance.maxValue;
        float progress = _currentPowVal / _maxPowVal;
        float offset = progress - _currentProgressPowerUpDist;
        if (_currentProgressPowerUpDist < progress)
        {

            if (_updateLevel)
            {
                distanceMultiplierBar.sprite = colorYellow;
            }

        }
        while (_currentProgressPowerUpDist < progress)
        {
            _currentProgressPowerUpDist += offset * (Time.deltaTime / timeBarValue);
            distanceMultiplierBar.fillAmount = _currentProgressPowerUpDist;

            if (_currentProgressPowerUpDist > progress)
            {
                _currentProgressPowerUpDist = progress;
                distanceMultiplierBar.fillAmount = _currentProgressPowerUpDist;

                if (_updateLevel)
                {
                    float aux;
                    float.TryParse(textDistanceMultiplierInc.text, out aux);
                    textDistanceMultiplierInc.text = "+" + (aux + (offset * (_maxPowVal))).ToString("0.0");
                    textDistanceMultiplierInc.color = Color.green;
                }

                break;
            }

            yield return null;
        }

        textDistanceMultiplierBar.text = " X " + _currentPowVal.ToString("0.0");
        CheckFinishedAnimations();


    }

    /// <summary>
    /// Uses the same stepping for the speed bar; its label uses " + " instead of " X ".
    /// </summary>
    IEnumerator AnimationPowerUpSpeedMultiplier(bool _updateLevel)
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        float _currentPowVal = Blackboard.Instance.saveData.powerUpSpeed.currentValue;
        float _maxPowVal = Blackboard.Instance.saveData.powerUpSpeed.maxValue;
        float progress = _currentPowVal / _maxPowVal;
        float offset = progress - _currentProgressPowerUpSpeed;
        if (_currentProgressPowerUpSpeed < progress)
        {
            if (_updateLevel)
            {
                speedMultiplierBar.sprite = colorYellow;
            }

        }
        while (_currentProgressPowerUpSpeed < progress)
        {
            _currentProgressPowerUpSpeed += offset * (Time.deltaTime / timeBarValue);
            speedMultiplierBar.fillAmount = _currentProgressPowerUpSpeed;

            if (_currentProgressPowerUpSpeed > progress)
            {
                _currentProgressPowerUpSpeed = progress;
                speedMultiplierBar.fillAmount = _currentProgressPowerUpSpeed;

                if (_updateLevel)
                {
                    float aux;
                    float.TryParse(textSpeedMultiplierInc.text, out aux);
                    textSpeedMultiplierInc.text = "+" + (aux + (offset * (_maxPowVal))).ToString("0.0");
                    textSpeedMultiplierInc.color = Color.green;
                }

                break;
            }

            yield return null;
        }

        textSpeedMultiplierBar.text = " + " + _currentPowVal.ToString("0.0");
        CheckFinishedAnimations();


    }

    /// <summary>
    /// Uses the same stepping for the strength (energy) bar, but keeps its fill in progressCurrent
    /// and shows its increment as an integer.
    /// </summary>
    IEnumerator AnimationEnergy(bool _updateLevel)
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        float progress = Blackboard.Instance.saveData.powerUpStrength.currentValue / Blackboard.Instance.saveData.powerUpStrength.maxValue;
        float offset = progress - progressCurrent;


        float _currentValue = Blackboard.Instance.saveData.powerUpStrength.currentValue;
        float _maxValue = Blackboard.Instance.saveData.powerUpStrength.maxValue;

        if (progressCurrent < progress)
        {
            if (_updateLevel)
            {
                energyBar.sprite = colorYellow;
            }

        }
        while (progressCurrent < progress)
        {
            progressCurrent += offset * (Time.deltaTime / timeBarValue);
            energyBar.fillAmount = progressCurrent;

            if (progressCurrent > progress)
            {
                progressCurrent = progress;
                energyBar.fillAmount = progressCurrent;

                if (_updateLevel)
                {
                    int aux;
                    int.TryParse(textEnergyInc.text, out aux);
                    // int.TryParse accepts "+3"; a parse failure gives 0. The new total is rounded
                    // to a whole number, e.g. offset 0.25 with max 8 adds 2.
                    textEnergyInc.text = "+" + Mathf.Round((aux + (offset * Blackboard.Instance.saveData.powerUpStrength.maxValue)));
                    textEnergyInc.color = Color.green;
                }

                break;
            }

            yield return null;
        }

        // Shows current over maximum, both with one decimal, e.g. "4.0 / 8.0".
        textEnergyBar.text = (_currentValue).ToString("0.0") + " / " + _maxValue.ToString("0.0");
        CheckFinishedAnimations();
    }


    /// <summary>
    /// Steps the level bar in fixed increments instead of by frame time: each step adds
    /// expRequired/30 (at least 1) and waits intervals seconds. Example: required 200 gives steps
    /// of about 6.67.
    /// </summary>
    IEnumerator OpenAnimation2()
    {
        // When started from LevelUpByCoins, totalDistanceRun is already 0. currentExp is then 0,
        // so for a non-negative run distance the loop stops as coinsText passes 0, and the bar
        // ends empty and locked.
        float coinsText = Blackboard.Instance.saveData.totalDistanceRun - GameMode.Instance.GetDistance();
        bool _break = false;
        float currentExp = Blackboard.Instance.saveData.totalDistanceRun;
        float expRequired = BoxReward.instance.GetcurrentReward().experienceRequired;
        coinsForNextLevel.text = valueForNextRank.ToString();
        float progress = 0;
        do
        {
            coinsText += expRequired / 30 > 1 ? expRequired / 30 : 1;
            if (coinsText > currentExp)
            {
                coinsText = currentExp;
                _break = true;
            }
            if (coinsText > expRequired)
            {
                coinsText = expRequired;
            }

            progress = coinsText / expRequired;
            if (coinsText > expRequired)
            {
                progress = 1f;
            }
            levelBar.fillAmount = progress;

            SoundManager.Instance.Play2DSound(countSound2);
            yield return new WaitForSeconds(intervals);
        } while (!_break && coinsText < expRequired);

        if (progress >= 1f)
        {
            levelBar.fillAmount = 1f;
            if (GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative) + Blackboard.Instance.saveData.batteryCells >= valueForNextRank)
            {
                ChangeColorLevelUp(true);
            }
            else
            {
                ChangeColorLevelUp(false, true);
            }
        }
        else
        {
            ChangeColorLevelUp(false);
        }


    }

    /// <summary>
    /// Steps the level bar by battery cells toward valueForNextRank. The step uses integer
    /// division: cost 45 gives 1, and cost 300 gives 10.
    /// </summary>
    IEnumerator OpenAnimation()
    {

        float coinsText = 0;
        bool _break = false;
        int currentCredits = Blackboard.Instance.saveData.batteryCells;
        coinsForNextLevel.text = valueForNextRank.ToString();
        float progress;
        do
        {
            coinsText += valueForNextRank / 30 <= 1 ? 1 : valueForNextRank / 30;
            if (coinsText > currentCredits)
            {
                coinsText = currentCredits;
                _break = true;
            }
            if (coinsText > valueForNextRank)
            {
                coinsText = valueForNextRank;
            }

            // coinsText is a float, so this division is a float division, e.g. 30 of 45 cells
            // gives 0.667.
            progress = coinsText / valueForNextRank;
            if (coinsText > valueForNextRank)
            {
                progress = 1f;
            }
            levelBar.fillAmount = progress;

            SoundManager.Instance.Play2DSound(countSound2);
            yield return new WaitForSeconds(intervals);
        } while (!_break && coinsText < valueForNextRank);

        // Only two outcomes here: unlocked when the bar reaches full, otherwise locked; there is
        // no store mode.
        if (progress >= 1f)
        {
            ChangeColorLevelUp(true);
        }
        else
        {
            ChangeColorLevelUp(false);
        }

    }

    public void OpenAnimationHandler()
    {
    }

    /// <summary>
    /// Sets the button's sprite, text colour, label and animation. Unlocked and store mode look the
    /// same; store mode differs only because the last line forces the button to stay clickable.
    /// </summary>
    private void ChangeColorLevelUp(bool _active, bool store = false)
    {
        levelUp.interactable = _active;
        // Requires unlockButtonAnimator to be set. Rebind before each Play restarts the chosen
        // state from its default pose.
        unlockButtonAnimator.Stop();
        if (_active || store)
        {
            levelUp.GetComponent<Image>().sprite = buttonUnLock;
            textLevelUp.color = activeButton;
            textLevelUp.text = "可升级!";

            unlockButtonAnimator.Rebind();
            unlockButtonAnimator.Play("UnlockAnim");
        }
        else
        {
            levelUp.GetComponent<Image>().sprite = buttonLock;
            textLevelUp.color = inactiveColor;
            textLevelUp.text = "不可升级";

            unlockButtonAnimator.Rebind();
            unlockButtonAnimator.Play("Idle");
        }

        if (store) levelUp.interactable = true;
    }

    /// <summary>
    /// Not enough coins: opens the store and plays the failure clip (index 1). Enough coins: starts
    /// a construction timer; coins are spent later, in Reward via LevelUpByCoins, not here.
    /// </summary>
    public void PressButtonNextLevel()
    {
        if (GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative) + Blackboard.Instance.saveData.batteryCells < valueForNextRank)
        {
            if (GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative) + Blackboard.Instance.saveData.batteryCells < valueForNextRank)
            {
                storePopUp.Open();
            }
            ButtonUnlockSound.PlaySound(ButtonUnlockSound.clips[1]);
        }
        else
        {
            Blackboard.Instance.saveData.inConstruction = true;
            // Clearing timeOut makes Update relabel the get-it-now button on the next frame.
            timeOut = false;
            getItNow.gameObject.SetActive(true);

            if (Blackboard.Instance.saveData.firstTimeGamePlay)
            {
                // First-time play starts the construction with a zero delay; later runs use
                // timeToConstruction.
                Blackboard.Instance.SetTime(0, ref Blackboard.Instance.saveData.timeR, false);
            }
            else
            {
                Blackboard.Instance.SetTime(timeToConstruction, ref Blackboard.Instance.saveData.timeR, false);
            }

        }

        // First-time play ends on this press whichever branch ran: the overlay goes, navigation
        // returns, and the flag is saved.
        if (Blackboard.Instance.saveData.firstTimeGamePlay)
        {
            block.SetActive(false);
            buttonRun.SetActive(true);
            buttonHome.SetActive(true);

            Blackboard.Instance.saveData.firstTimeGamePlay = false;
            Blackboard.Instance.SaveGame();
        }
    }

    /// <summary>
    /// Completes a construction. It spends coins and raises the rank, shows the level-up informer
    /// (which later replays the bars with highlights), grants the box reward, and refreshes the
    /// button and level text.
    /// </summary>
    private void Reward()
    {
        ButtonUnlockSound.PlaySound(ButtonUnlockSound.clips[0]);

        LevelUpByCoins();
        ActiveLevelInformerAnimator();
        // This locked state is only temporary: OnBatteryChangedHandler below and the
        // OpenAnimation2 started in LevelUpByCoins both set the state again.
        ChangeColorLevelUp(false);

        // Grants the box reward only when the BoxReward instance exists and is enabled.
        if (BoxReward.instance != null && BoxReward.instance.enabled)
        {
            BoxReward.instance.GiveReward();
        }

        // Raises the cached energy if the player's collision allowance grew; it never lowers it.
        if (currentEnergy < (int)GameMode.Instance.runbotPlayer.maxnumberOfCollisionsLeft)
        {
            currentEnergy = (int)GameMode.Instance.runbotPlayer.maxnumberOfCollisionsLeft;
        }

        OnBatteryChangedHandler(0, 0);
        GameHudCanvas.Instance.HandleRefreshLess();

        UpdateLevelTextHandler();
    }

    /// <summary>
    /// Starts the armor informer's animation.
    /// </summary>
    public void ActivateAnimationsArmorInformer()
    {
        armorInformer.ActiveAnimation(true);
    }

    /// <summary>
    /// Returns the armor informer's animation to its initial state.
    /// </summary>
    public void ResetAnimationsArmorInformer()
    {
        armorInformer.ResetAnimation();
    }

    /// <summary>
    /// Shows or hides the armor informer object.
    /// </summary>
    public void EnableArmorInfoermer(bool _enable)
    {
        armorInformer.gameObject.SetActive(_enable);
    }

    /// <summary>
    /// Shows the level-up informer, writes the new rounded rank into the first Text found under it,
    /// and starts the informer animation.
    /// </summary>
    public void ActiveLevelInformerAnimator()
    {
        if (!levelUpInformer.activeSelf)
        {
            levelUpInformer.SetActive(true);
        }

       
        ExperienceModule _experience = Blackboard.Instance.experienceModule;
        // A local that hides the field of the same name; the field is not updated here.
        int _playerLevel = _experience.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
        Text _txtResult = levelUpInformer.GetComponentInChildren<Text>();
        _txtResult.text = "等级 " + _playerLevel.ToString();

        StartCoroutine(PlayAnimLevelUp());
    }

    /// <summary>
    /// Plays "LevelUp_Particles" and waits until layer 0 reaches normalizedTime 1. It then
    /// subscribes CloseInformer and starts all six bars in highlight mode, so the informer closes
    /// only after the sixth bar reports.
    /// </summary>
    IEnumerator PlayAnimLevelUp()
    {
        Animator anim = levelUpInformer.GetComponent<Animator>();

        if (anim != null)
        {
            anim.Play("LevelUp_Particles");
        }

        while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
        {
            yield return null;
        }

        // CheckFinishedAnimations removes this subscription once it has fired it.
        onAllAnimationComplete += levelUpInformerScript.CloseInformer;

        SoundManager.Instance.Play2DSound(countSoundPows);

        StartCoroutine(AnimationEnergy(true));

        StartCoroutine(AnimationPowerUpJetPack(true));
        StartCoroutine(AnimationPowerUpMagnetic(true));

        StartCoroutine(AnimationPowerUpCoinMultiplier(true));

        StartCoroutine(AnimationPowerUpDistanceMultiplier(true));

        StartCoroutine(AnimationPowerUpSpeedMultiplier(true));

    }

    /// <summary>
    /// Each bar coroutine calls this exactly once when it ends. At the sixth call the event fires,
    /// the counter resets and CloseInformer is removed.
    /// </summary>
    private void CheckFinishedAnimations()
    {
        checks++;

        if (checks >= 6)
        {
            // Null check: the first AnimationText pass also reaches six calls, possibly with no
            // listeners.
            if (onAllAnimationComplete != null) onAllAnimationComplete();
            checks = 0;
            onAllAnimationComplete -= levelUpInformerScript.CloseInformer;
        }

    }

    /// <summary>
    /// Resets distance progress. If banked battery cells (run coins not counted) cover the next
    /// rank's cost, it sets experience to that rank, spends valueForNextRank, reports analytics and
    /// redraws the level UI.
    /// </summary>
    protected void LevelUpByCoins()
    {

        Blackboard.Instance.saveData.totalDistanceRun = 0;
        // Rank from the raw experience value, rounded to the nearest integer.
        int rank = (int)Mathf.Round(Blackboard.Instance.GetComponent<ExperienceModule>().GetRank(Blackboard.Instance.saveData.playerExperience));

        int currentCredits = (int)(Blackboard.Instance.saveData.batteryCells);
        if (currentCredits >= Blackboard.Instance.GetComponent<ExperienceModule>().GetLevelCoins(rank + 1))
        {
            int nextRank = rank + 1;
            Blackboard.Instance.saveData.playerExperience = Blackboard.Instance.GetComponent<ExperienceModule>().GetLevelExp(nextRank);
            // A negative amount withdraws the cost from the soft-coin bank.
            Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, -(valueForNextRank));

            //level up and lvl up to
            int _to = GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative) + Blackboard.Instance.saveData.batteryCells;
            // Percent fill at the moment of levelling, e.g. 0.5 gives "50". It is used as the
            // progression event name, with the coin total as its score.
            int _distProg = (int)(levelBar.fillAmount * 100);
            GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "Coin", valueForNextRank, "Level", nextRank.ToString()); //custom name of the area related to level progress
            GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GA_Progression.GAProgressionStatus.GAProgressionStatusComplete, _distProg.ToString(), _to);

            // The cost is now for the rank after the one just reached.
            valueForNextRank = experienceModule.GetLevelCoins(nextRank + 1);
            currentLevel.text = "等级: " + Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
            nextLevel.text = "等级: " + (Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience) + 1);

            // Sets the saved flag once the reached rank is 11 or higher.
            if (nextRank >= 11 && !Blackboard.Instance.saveData.fiksuGoodPlayerSended) Blackboard.Instance.saveData.fiksuGoodPlayerSended = true;

            if (levelBar.fillAmount >= 1)
            {
                if (GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative) + Blackboard.Instance.saveData.batteryCells >= valueForNextRank)
                {
                    ChangeColorLevelUp(true);
                }
                else
                {
                    ChangeColorLevelUp(false, true);
                }
            }
            else
            {
                ChangeColorLevelUp(false);
            }

            // Redraws the bar from the zeroed total; its end decides the final button state.
            StartCoroutine(OpenAnimation2());

            if (nextRank > rank)
            {
                // Adds 1 to mission progress "REACH_RANK".
                BravoMissionManager.Instance.IncreaseValue("REACH_RANK", 1.0f);
            }

        }

        // Runs whether or not the level-up happened.
        Blackboard.Instance.saveData.NumberOfPurchasableItems();

    }

    /// <summary>
    /// Grants the box reward without any of Reward's other steps.
    /// </summary>
    private void GiveRewardAnimation()
    {

        BoxReward.instance.GiveReward();
    }

    /// <summary>
    /// Entry point for the double-coins button; it goes through the GGInt-dependent flow in
    /// SpinADS3.
    /// </summary>
    public void WatchVideoLevelUp(GameObject Button)
    {
        SpinADS3(Button);
    }
		#region  看视频回调 


		/// <summary>
    /// gg激励视频回调
    /// </summary>
    /// <param name="popUp"></param>
    public void GGRevive(GameObject popUp)
    {
        GameObject obj = popUp.gameObject;

        obj.SetActive(false);

        OnVideoFinishedLevelUp();
        androidToast2();
    }
    //android接口方法
    public void androidToast2()
    {
        // JNI call of "Toast2" on the current Unity activity; Android only.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("Toast2");
    }
    /// <summary>
    /// GGInt "2" or "3": marks a pending reward, calls "Toast1", and grants coins only if the
    /// bridge's callback reports true (false only logs). Any other GGInt value grants at once.
    /// </summary>
    private void SpinADS3(GameObject popUp)
    {
        bool ggCase2 = GameAnalyticsSDK.GameAnalytics.GGInt == "2" || GameAnalyticsSDK.GameAnalytics.GGInt == "3";

        if (ggCase2)
        {//2和3 先看视频再弹框
            GameAnalyticsSDK.GameAnalytics.GGIsReward = true;
            androidToast1();
            
            Debug.Log("点击成功2");
            GameAnalyticsSDK.GameAnalytics.instance.androidGGinit(callback =>
            {
                Debug.Log("点击成功1");
                if (callback == true)
                {
                    GGRevive(popUp);
                    Debug.Log("点击成功");
                    GameAnalyticsSDK.GameAnalytics.GGIsReward = false;
                }
                else
                {
                    Debug.Log("点击失败");

                }
            });
        }
        else
        {//1 先弹框再看视频
            GGRevive(popUp);
        }
    }
    //android接口方法
    public void androidToast1()
    {
        // JNI call of "Toast1" on the current Unity activity; Android only.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("Toast1");
    }

    /// <summary>
    /// Fyber double-coins flow. Handlers are subscribed before the request so results reach them.
    /// Each call adds another set of subscriptions, and each delegate removal takes away one.
    /// </summary>
    public void WatchVideoLevelUp11(GameObject Button)
    {
        FyberCallback.AdFinished += this.OnVideoFinishedLevelUp11;
        FyberCallback.AdNotAvailable += this.OnVideoNotAvariable;
        FyberCallback.NativeError += this.OnVideoNotAvariable;
        FyberCallback.RequestFail += this.OnVideoNotAvariable;
        FyberCallback.VirtualCurrencyError += this.OnVideoNotAvariable;
        Button.SetActive(false);
        currentPopUp = Button;
        loadingVideoPupUp.SetActive(true);
        // Closes this screen's own popup while the video loads; the result handlers reopen it.
        GetComponent<PopUpController>().Close();
        _watchedVideo = true;
        FyberManager.Instance.RewardedVideoRequest();
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("VideoReward:TapDoubleCoins:DoubleCoins");
    }

    /// <summary>
    /// If Update has already marked the timer, the construction completes at once and the timer and
    /// save are reset. Otherwise the same Fyber request flow runs with OnVideoFinishedGetItNow as
    /// the finished handler.
    /// </summary>
    public void WatchVideoGetItNow(GameObject Button)
    {

        if (timeOut)
        {
            getItNow.gameObject.SetActive(false);
            Reward();
            Blackboard.Instance.saveData.inConstruction = false;
            Blackboard.Instance.SetTime(0, ref Blackboard.Instance.saveData.timeR, false);
            timeOut = true;
            Blackboard.Instance.SaveGame();
        }
        else
        {
            FyberCallback.AdFinished += this.OnVideoFinishedGetItNow;
            FyberCallback.AdNotAvailable += this.OnVideoNotAvariable;
            FyberCallback.NativeError += this.OnVideoNotAvariable;
            FyberCallback.RequestFail += this.OnVideoNotAvariable;
            FyberCallback.VirtualCurrencyError += this.OnVideoNotAvariable;
            Button.SetActive(false);
            currentPopUp = Button;
            loadingVideoPupUp.SetActive(true);
            GetComponent<PopUpController>().Close();
            _watchedVideo = true;
            FyberManager.Instance.RewardedVideoRequest();
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("VideoReward:TapGetItNow:GetItNow");
        }
    }

    private void VideoWatchedEditor()
    {
        if (cont < 1)
        {
            cont++;
            return;
        }

        loadingVideoPupUp.SetActive(false);
        GetComponent<PopUpController>().Open();
        coinsEarned.color = Color.green;
        Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Total));
        GameMode.Instance.TotalEarnedPoweritems += GameMode.Instance.TotalEarnedPoweritems;
        // Cancels any pending Invoke of this method by name.
        CancelInvoke("VideoWatchedEditor");

        _watchedVideo = true;
    }

    private void VideoWatchedEditorForGetItNow()
    {

        if (cont < 1)
        {
            cont++;
            return;

        }

        loadingVideoPupUp.SetActive(false);
        CancelInvoke("VideoWatchedEditorForGetItNow");
        GetComponent<PopUpController>().Open(() =>
        {
            getItNow.gameObject.SetActive(false);
            Reward();
            Blackboard.Instance.saveData.inConstruction = false;
            timeOut = true;
            Blackboard.Instance.SetTime(0, ref Blackboard.Instance.saveData.timeR, false);
            Blackboard.Instance.SaveGame();
            _watchedVideo = true;
        });
    }

    /// <summary>
    /// Zeroes the count-up labels so the next showing starts from 0.
    /// </summary>
    private void Reset()
    {
        coinsEarned.text = "0";
        experience.text = "0";
        distance.text = "0";
    }

    /// <summary>
    /// Generic so the same method can subscribe to Fyber events whose handlers take different
    /// argument types. It restores the popup and hidden button and removes every subscription,
    /// including both finished handlers.
    /// </summary>
    private void OnVideoNotAvariable<T>(T adFormat)
    {
        loadingVideoPupUp.SetActive(false);
        GetComponent<PopUpController>().Open();
        if (currentPopUp != null)
        {
            currentPopUp.SetActive(true);
        }
        FyberCallback.AdFinished -= this.OnVideoFinishedLevelUp11;
        FyberCallback.AdFinished -= this.OnVideoFinishedGetItNow;
        FyberCallback.AdNotAvailable -= this.OnVideoNotAvariable;
        FyberCallback.NativeError -= this.OnVideoNotAvariable;
        FyberCallback.RequestFail -= this.OnVideoNotAvariable;
        FyberCallback.VirtualCurrencyError -= this.OnVideoNotAvariable;
        _watchedVideo = true;
        // Logs the same design event as an aborted video.
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("VideoReward:CoinsX2:0");
        CancelInvoke("OnVideoNotAvariable");
    }

    /// <summary>
    /// Grants the doubled coins for the Android flow. _coinMultiply makes the next AnimationText
    /// play the particle burst.
    /// </summary>
    private void OnVideoFinishedLevelUp()
    {
        coinsEarned.color = Color.green;
        Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Total));
        GameMode.Instance.TotalEarnedPoweritems += GameMode.Instance.TotalEarnedPoweritems;
        _coinMultiply = true;

    }

    /// <summary>
    /// Handles a finished Fyber video. Only a rewarded-video result with message "CLOSE_FINISHED"
    /// grants the doubled coins; "CLOSE_ABORTED" hides the info popups and restores the button.
    /// </summary>
    private void OnVideoFinishedLevelUp11(AdResult result)
    {
        loadingVideoPupUp.SetActive(false);
        GetComponent<PopUpController>().Open();
        if (result.AdFormat == AdFormat.REWARDED_VIDEO)
        {
            Debug.Log("video closed with result: " + result.Status + "and message: " + result.Message);
            if (result.Message == "CLOSE_FINISHED")
            {
                coinsEarned.color = Color.green;
                Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Total));
                GameMode.Instance.TotalEarnedPoweritems += GameMode.Instance.TotalEarnedPoweritems;
                _coinMultiply = true;
                // Reports twice the total coins as a video-reward source for GameAnalytics.
                GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "Coin", GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Total) * 2f, "Reward", "Video_reward");
                //奖励激励视频完成
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("VideoReward:GetDoubleCoins:DoubleCoins");
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("VideoReward:CoinsX2:1");
            }

            if (result.Message == "CLOSE_ABORTED")
            {
                foreach (PopUpInfoCanvas _popUp in GetComponentsInChildren<PopUpInfoCanvas>())
                {
                    _popUp.gameObject.SetActive(false);
                }

                if (currentPopUp != null)
                {
                    currentPopUp.SetActive(true);
                }

                //中途跳出
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("VideoReward:CoinsX2:0");

            }
        }
        // Only these two subscriptions are removed here; the error subscriptions stay until
        // OnVideoNotAvariable runs.
        FyberCallback.AdFinished -= this.OnVideoFinishedLevelUp11;
        FyberCallback.AdNotAvailable -= this.OnVideoNotAvariable;
        _watchedVideo = true;
    }

    /// <summary>
    /// The result is handled inside the callback passed to Open. A rewarded video closed as
    /// finished completes the construction the same way WatchVideoGetItNow does.
    /// </summary>
    private void OnVideoFinishedGetItNow(AdResult result)
    {
        loadingVideoPupUp.SetActive(false);
        GetComponent<PopUpController>().Open(() =>
        {
            if (result.AdFormat == AdFormat.REWARDED_VIDEO)
            {
                Debug.Log("video closed with result: " + result.Status + "and message: " + result.Message);
                if (result.Message == "CLOSE_FINISHED")
                {
                    getItNow.gameObject.SetActive(false);
                    Reward();
                    Blackboard.Instance.saveData.inConstruction = false;
                    timeOut = true;
                    Blackboard.Instance.SetTime(0, ref Blackboard.Instance.saveData.timeR, false);
                    Blackboard.Instance.SaveGame();
                    //奖励激励视频完成
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("VideoReward:GetGetItNow:GetItNow");
                }

                if (result.Message == "CLOSE_ABORTED")
                {
                    foreach (PopUpInfoCanvas _popUp in GetComponentsInChildren<PopUpInfoCanvas>())
                    {
                        _popUp.gameObject.SetActive(false);
                    }

                    if (currentPopUp != null)
                    {
                        currentPopUp.SetActive(true);
                    }

                    //中途跳出
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("VideoReward:CoinsX2:0");
                }
            }
            // Removes the finished and not-available subscriptions from inside the same callback.
            FyberCallback.AdFinished -= this.OnVideoFinishedGetItNow;
            FyberCallback.AdNotAvailable -= this.OnVideoNotAvariable;
            _watchedVideo = true;
        });
    }

    private IEnumerator ShowArmorImage()
    {

        while (true)
        {

            yield return new WaitForSeconds(0);
            yield return new WaitForSeconds(0);

            yield return null;
        }

    }

    /// <summary>
    /// Refreshes the cached level and counts the level text up from 00 over about one second.
    /// </summary>
    private IEnumerator UpdateLevelText()
    {
        _playerExperience = Blackboard.Instance.experienceModule;
        _playerLevel = _playerExperience.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);


        float t = 0;
        float _aux = 0.0f;
        while (t < 1)
        {
            _aux = _playerLevel * t;
            experience.text = _aux.ToString("00");
            t += Time.deltaTime;
            yield return null;
        }

        experience.text = _playerLevel.ToString("00");
    }

    /// <summary>
    /// Wrapper so other code, such as Reward, can start the level recount without holding the
    /// coroutine.
    /// </summary>
    public void UpdateLevelTextHandler()
    {
        StartCoroutine(UpdateLevelText());
    }

    public void InfoArmorRewardImage()
    {
    }
		#endregion
}
