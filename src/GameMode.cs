/*
 * Runs one play session in a game scene as a single shared instance that other scripts reach
 * through Instance. Awake and Start read the save data and server settings, apply one-shot
 * power-ups, find the player and HUD, then call StartPlaying; that either plays an intro sequence
 * and enters INTRO, or goes straight to IntroEnds, which sets RUNNING. While RUNNING, Update turns
 * player movement into distance score and feeds mission counters, friend score marks and the
 * hardcore timer. GameOver either uses a pending extra revive or banks the run's coins and shows
 * the result screen; Revive returns to RUNNING. Retry and ExitGame both save through
 * CommonActionToDoBeforeExit before loading another scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Events;
using GameAnalyticsSDK;

/// <summary>
/// Lives for one scene: Awake stores it in the static instance and OnDestroy clears it, so each
/// scene load starts with fresh counters and guards.
/// </summary>
public class GameMode : MonoBehaviour
{
    //! Maximum number of armors currently implemented in game
    private const int NUMBER_OF_ARMORS = 5;

    /// <summary>
    /// The integer values form a cycle that ChangeGameDirection steps through with plus or minus
    /// one and wraps at 0 and 3, so reordering or renumbering these members changes what a turn
    /// does.
    /// </summary>
    public enum GAME_DIRECTION
    {
        Right = 0,
        Forward = 1,
        Left = 2,
        Back = 3
    }

    /// <summary>
    /// A run moves INTRO, then RUNNING, then GAME_OVER, and returns to RUNNING after a revive;
    /// EXITING is set by ExitGame so a late GameOver call is ignored.
    /// </summary>
    public enum GAME_STATE
    {
        INTRO,
        RUNNING,
        GAME_OVER,
        EXITING
    }
    public enum RUNNING_PATHS
    {
        Left,
        Center,
        Right
    }
    /// <summary>
    /// Old is the bank value captured in StartPlaying, Relative is what was collected since the
    /// last death was banked, and Total is everything earned in this scene across revives.
    /// </summary>
    public enum COIN_TYPE
    {
        Old,
        Relative,
        Total
    }

    /// <summary>
    /// Reset to its minimum in Awake and Start, raised by ChangeDifficulty, lowered by one on each
    /// revive; reaching its max starts the hardcore timer in Update.
    /// </summary>
    public MinMax difficulty;
    //parametrizable for the different scenes
    public int distanceBetweenModules = 4;
    [HideInInspector]
    public int _distanceBetweenModules = 4;


    public float gameOverScreenDelay;
    public GameObject facebookFriendMark;

    public int powerItemsToAddFirstTime;
    public int gamesToDisablePasiveMode;
    public int difficultyToDisablePasiveMode;
    public int maxBoxInGame;
    private int _boxPicked = 0;
    /// <summary>
    /// Clamps on write: with maxBoxInGame at 3, assigning 4 stores 3. Start raises maxBoxInGame to
    /// 4 when the 4Card power-up is present.
    /// </summary>
    private int boxPicked
    {
        set
        {            
            _boxPicked = value >= maxBoxInGame ? maxBoxInGame : value;
        }
        get
        {
            return _boxPicked;
        }
    }

          
    /// <summary>
    /// Set by LoadPU from the Revive power-up key; the first GameOver call consumes it and
    /// schedules a free revive.
    /// </summary>
    private bool _extraRevive = false;

    public float probabilityBoxSpam;

    /// <summary>
    /// Together with numberOfMultiplierForMaxValue, sets the in-run score multiplier ramp in
    /// UpdateInGameMuliplierXp: the curve's x input reaches 1 after that many pickups and its
    /// output is scaled by this value.
    /// </summary>
    public float maxMultiplierToAdd = 5;
    public float numberOfMultiplierForMaxValue = 20;
    public AudioClip music;
    public GameObject introCamera;
    public delegate void DifficultyChangeHandler(MinMax _difficulty);
    public delegate void ExitGameHandler();
    [HideInInspector]
    public GAME_STATE gameState = GAME_STATE.RUNNING;
    [HideInInspector]
    public bool videoWatched = false;

    /// <summary>
    /// Assigned in Awake and cleared in OnDestroy, so Instance is null during play before Awake and
    /// after the object is destroyed.
    /// </summary>
    private static GameMode instance = null;
    public USSequencer sequence1;
    public USSequencer sequence2;
    private bool activateSunshafts = true;
    /// <summary>
    /// Becomes 0.5 in Start when hardcoded difficulty is disabled, halving every distance
    /// increment.
    /// </summary>
    private float scoreMultiplierByDificculty = 1.0f;
    /// <summary>
    /// Both server modifiers default to 1 and are replaced in Awake only when server data is
    /// present and enabled.
    /// </summary>
    private float serverDataPowerItemCoinModifier = 1.0f;
    private float serverDataPowerCoreCoinModifier = 1.0f;
    public AnimationCurve multiplierXPInGameIncrease;
    private float currentScoreMultiplier = 1.0f;
    private bool configureMultiplierFirstTime = true;
    private GAME_DIRECTION currentGameDirection;
    public BlurEffect blur;
    /// <summary>
    /// Grows each RUNNING frame by the scaled distance between lastPosition and the player's
    /// current position; it is not cleared by a death or a revive.
    /// </summary>
    private float accumulatedDistance;
    private Vector3 lastPosition;
    private int accumulatedPowerItems;
    private int accumulatedBravoCoins;
    private float accumulatedDistanceInLastTry;
    /// <summary>
    /// Filled by ScoresLoaded; _friendProfileShowed is the index of the next friend score the
    /// runner has not yet passed.
    /// </summary>
    private FacebookScores.Profile[] _friendProfiles;
    private int _friendProfileShowed;
    /// <summary>
    /// Guards UpdateGameDataOnlyOnce so the end-of-run save happens once per scene even if both
    /// Retry and ExitGame paths run.
    /// </summary>
    private bool gameDataUpdated = false;
    /// <summary>
    /// The three old values are bank and experience snapshots taken in StartPlaying, before
    /// anything from this run is added.
    /// </summary>
    private int oldPowerItems;
    private int oldBravoCoins;
    private float oldExperience;
    private int totalEarnedPoweritems;
    public int TotalEarnedPoweritems
    {
        get { return totalEarnedPoweritems; }
        set { totalEarnedPoweritems = value; }
    }
    private int totalEarnedBravoCoins;
    private Transform playerTransform;
    [HideInInspector]
    public RunbotPlayer runbotPlayer;
    private GameHud hudCamera;
    private GameHudCanvas hudCanvasCamera;
    /// <summary>
    /// Seconds spent at maximum difficulty; HardcoreMode turns on once this passes 120.
    /// </summary>
    private float timeToHardcoreMode = 0;
    private bool enableSunShaftAnimation = false;
    [HideInInspector]
    public bool introEnd1 = false;
    [HideInInspector]
    public bool introEnd2 = false;
    private float originalScoreMultiplier;
    private int multiplierXPItemsPickedInThisRun = 0;
    private int currentArmorNumber = -1;
    /// <summary>
    /// Counts battery pickups, not their quantity, for the HUD experience bar.
    /// </summary>
    private int _currentBatteriesPicked = 0;

    public HUDPlayerGamePlay hudGameplay;
    public  MoneyPauseGamePlay hudMoneygamePlay;
    /// <summary>
    /// Zero means no distance power-up; otherwise every distance increment is multiplied by this
    /// value.
    /// </summary>
    private float _distanceExtraMul = 0;
    public GameObject animationCardExtraRevive;

    public DateTime timeStart;
    public TimeSpan timeSinceStart;
    /// <summary>
    /// Baselines from the previous death, so each Game:Death analytics event reports distance and
    /// coins gained since the last death rather than running totals.
    /// </summary>
    private int _distanceAux = 0;
    private int _coinAux = 0;
    private int _deathCont = 0;

    //! Event to uptdate tutorial texts on disable
    public UnityEvent OnIntroModeDisable;

    /// <summary>
    /// Raised from Start and ChangeDifficulty with the current difficulty.
    /// </summary>
    public event DifficultyChangeHandler onDifficultyChangeEvent = null;
    public event ExitGameHandler onExitGame = null;

    /// <summary>
    /// Raised from AddSecretBoxPicked with the clamped box count.
    /// </summary>
    public event OnAddSecretBox onAddSecretBox;
    public delegate void OnAddSecretBox(int cont);
   

/// <summary>
/// Outside play mode, such as in the editor, it searches the scene instead of relying on the static
/// field, which only Awake fills.
/// </summary>
public static GameMode Instance
    {
        get
        {
            if (!Application.isPlaying)
            {
                return FindObjectOfType(typeof(GameMode)) as GameMode;
            }

            return instance;
        }
        private set
        {
            instance = value;
        }
    }

    /// <summary>
    /// Removes the SceneLoader subscription added in Awake; the static event would otherwise still
    /// call back into a destroyed object on the next scene load.
    /// </summary>
    private void OnDestroy()
    {
        instance = null;
        SceneLoader.OnSceneLoaded -= OnSceneLoadedFinished;
    }

    public bool IntroMode { get; protected set; }
    public bool HardcoreMode { get; protected set; }
    /// <summary>
    /// Derived from Time.timeScale, so whatever sets the time scale to zero counts as paused here.
    /// </summary>
    public bool IsPaused
    {
        get
        {
            return Time.timeScale == 0f;
        }
        private set
        {
            
        }
    }

    void Awake()
    {
        boxPicked = 0;
        _distanceBetweenModules = distanceBetweenModules;
        if (probabilityBoxSpam >= 100 && probabilityBoxSpam <= 0)
        {
            probabilityBoxSpam = probabilityBoxSpam < 0 ? 0 : 100;
        }

        // Start sets difficulty again, possibly raised by a power-up; this reset covers anything
        // that reads difficulty in between.
        difficulty.SetValue(difficulty.min);
        // Set in Awake so other scripts can use Instance from their own Start.
        Instance = this;

        if (introCamera != null)
        {
            introCamera.SetActive(true);
        }

        // Colocamos los multiplicadores que vienen del servidor
        if (LoadServerData.Instance != null && LoadServerData.Instance.serverDataSave != null
            && LoadServerData.Instance.serverDataSave.UseServerDataProperty)
        {
            serverDataPowerItemCoinModifier = LoadServerData.Instance.serverDataSave.BatteryCellsCoinsMultiplierProperty;
            serverDataPowerCoreCoinModifier = LoadServerData.Instance.serverDataSave.PowerCoresCoinsMultiplierProperty;
        }

        
        // OnSceneLoadedFinished records the start time and sends the start analytics once
        // SceneLoader reports that loading has finished.
        SceneLoader.OnSceneLoaded += OnSceneLoadedFinished;

        // Cargamos los datos necesarios para las skins en esta escena
        if (!Blackboard.Instance.demoVersion)
        {
            // Skins are skipped in the demo build; the Player tag must exist in the scene or
            // FindWithTag returns null and the call fails.
            SkinsManager.Instance.Initialize(GameObject.FindWithTag("Player").transform, true);
        }

        // Nos quedamos el numero del armor que se esta usando en la partida
        if (!String.IsNullOrEmpty(Blackboard.Instance.saveData.currentArmor))
        {
            // The armor name has the word Armor removed and the remainder parsed, so "Armor3"
            // gives 3; Int32.Parse throws a FormatException if the remainder is not a number.
            currentArmorNumber = Int32.Parse(Blackboard.Instance.saveData.currentArmor.Replace("Armor", String.Empty));
        }
        else 
        {
            currentArmorNumber = -1;
        }   

        // Avisamos del reinicio del juego a las misiones (Es necesario para guardar los datos de manera correcta)
        BravoMissionManager.Instance.InitializeOnPlayStart();
    }

    /// <summary>
    /// Waits 0.01 seconds before stopping the music.
    /// </summary>
    IEnumerator StopDelayedMusic()
	{
		yield return new WaitForSeconds(0.01f);
		MusicManager.Instance.Stop();
	}

    /// <summary>
    /// Handler for SceneLoader.OnSceneLoaded; timeStart is set here when loading finishes, not in
    /// Start.
    /// </summary>
    void OnSceneLoadedFinished()
    {
        timeStart = System.DateTime.Now;

        GameAnalytics.NewDesignEvent("Game:Start");
        GameAnalytics.NewDesignEvent("Game:Try:Initial");
    }

    // Use this for initialization
    void Start()
    {
        // A stored DificultExtra value raises the starting difficulty above the minimum, for
        // example min 1 plus 2 gives 3; the key is removed so the boost applies to one run only.
        if (Blackboard.Instance.saveData != null && Blackboard.Instance.saveData.extraPowerUp.ContainsKey("DificultExtra"))
        {
            difficulty.SetValue(difficulty.min + Blackboard.Instance.saveData.extraPowerUp["DificultExtra"]);
            Blackboard.Instance.saveData.extraPowerUp.Remove("DificultExtra");
            GameAnalytics.NewDesignEvent("Game:PowerUp:DificultExtra:1:initial");
        }
        else
        {
            difficulty.SetValue(difficulty.min);
        }
        gameState = GAME_STATE.RUNNING;

        // Every run starts facing Right, which ModulesManager receives as Vector3.right.
        SetGameDirection(GAME_DIRECTION.Right);

        // Lets listeners size content to the starting difficulty before the run begins.
        if (onDifficultyChangeEvent != null)
        {
            onDifficultyChangeEvent(difficulty);
        }

        playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        runbotPlayer = playerTransform.GetComponent<RunbotPlayer>();

        // Ponemos esto aqu�, porque si no son un marr�n y se hace el lag.
        Animator runbotAnimator = runbotPlayer.GetComponent<Animator>();
        // The animator stays off until the intro ends; StartPlaying enables it only when there are
        // no intro sequences and the scene name does not contain Game.
        runbotAnimator.enabled = false;

        if (GameObject.FindGameObjectWithTag("HudCamera") != null)
        {
            hudCamera = GameObject.FindGameObjectWithTag("HudCamera").GetComponent<GameHud>();
        }

        if (GameObject.FindGameObjectWithTag("GameHudCanvas") != null)
        {
            hudCanvasCamera = GameObject.FindGameObjectWithTag("GameHudCanvas").GetComponent<GameHudCanvas>();
        }

        // Seeding lastPosition with the spawn point keeps the first Update from scoring the
        // distance from the origin.
        lastPosition = playerTransform.position;

        // ScoresLoaded runs as the callback and fills _friendProfiles; this only happens when the
        // Facebook data is already available at start.
        if (BravoFacebookManager.AllInfoReady)
        {
            //! At start of game, update FB scores now, if we already have data.
            GameHudCanvas.Instance.facebookScores.RequestScores(BravoFacebookManager.Instance.facebookAppId, false, ScoresLoaded);
        }

        // Cargamos audio
        SoundManager.Instance.SetVolume(Blackboard.Instance.saveData.soundVolume);
        MusicManager.Instance.SetVolume(Blackboard.Instance.saveData.musicVolume);
        SoundManager.Instance.PrepareAudioSources();

        if (!Blackboard.Instance.hardcodeDifficultyEnabled)        
        {
            // Without hardcoded difficulty the distance score is halved; see the Update formula.
            scoreMultiplierByDificculty = 0.5f;
        }

        if (introCamera != null)
        {
            introCamera.GetComponent<Camera>().depth = 10;
        }

        Debug.Log("PASIVE MODE: " + IsPasiveTutorialMode());

        // The first call to UpdateInGameMuliplierXp only copies this rank-based base value into
        // currentScoreMultiplier.
        originalScoreMultiplier = Blackboard.Instance.multiplierXPModule.GetRankNumber(Blackboard.Instance.saveData.currentMuliplierXP);
        UpdateInGameMuliplierXp();

        // Reseteamos el material de las cartas en la interfaz
        SkinsManager.Instance.ReloadCompleteMaterialCategoryElement();

        Debug.LogWarning("Veces jugadas hasta ahora: " + Blackboard.Instance.saveData.timesPlayed);
        #region PrePlayAssignCoins
        // Grants the starting soft coins once; clearing the flag prevents repeats on later plays.
        if (Blackboard.Instance.saveData.firstTimeCoinsAssigned) 
        {
            Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, powerItemsToAddFirstTime);
            Blackboard.Instance.saveData.firstTimeCoinsAssigned = false;
        }
        #endregion

        #region PowerUpExtra
        // The 4Card power-up raises the secret box cap for this run and is consumed.
        if (Blackboard.Instance.saveData.extraPowerUp.ContainsKey("4Card")) {

            maxBoxInGame = 4;
            Blackboard.Instance.saveData.extraPowerUp.Remove("4Card");
            GameAnalytics.NewDesignEvent("Game:PowerUp:4Card:1:initial");
        }

        LoadPU();
        
        #endregion
        // Runs after the power-ups and references above are set, because StartPlaying uses
        // runbotPlayer and captures the old bank values.
        StartPlaying();


        // The progression start event carries money as this run's batteries, which is zero at this
        // point, plus the banked battery cells.
        int thislevelPlayer = (int)Mathf.Round(Blackboard.Instance.GetComponent<ExperienceModule>().GetRank(Blackboard.Instance.saveData.playerExperience));
        int money = GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative) + Blackboard.Instance.saveData.batteryCells;

        GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusStart,
            Blackboard.Instance.saveData.currentDistProg.ToString(), money);
    }

    /// <summary>
    /// Consumes the one-shot run power-ups from the save data. If both distance multipliers are
    /// stored, MultiDistanceX15 wins and MultiDistanceX2 stays in the dictionary for a later run;
    /// the stored number becomes the multiplier itself.
    /// </summary>
    public void LoadPU()
    {
        #region PowerUpExtra
        if (Blackboard.Instance.saveData.extraPowerUp.ContainsKey("Revive"))
        {
            _extraRevive = true;
            Blackboard.Instance.saveData.extraPowerUp.Remove("Revive");
            GameAnalytics.NewDesignEvent("Game:PowerUp:Revive:1:initial");
        }

        if (Blackboard.Instance.saveData.extraPowerUp.ContainsKey("MultiDistanceX15"))
        {
            _distanceExtraMul = Blackboard.Instance.saveData.extraPowerUp["MultiDistanceX15"];
            Blackboard.Instance.saveData.extraPowerUp.Remove("MultiDistanceX15");
            GameAnalytics.NewDesignEvent("Game:PowerUp:MultiDistanceX15:1:initial");
        }
        else if (Blackboard.Instance.saveData.extraPowerUp.ContainsKey("MultiDistanceX2"))
        {
            _distanceExtraMul = Blackboard.Instance.saveData.extraPowerUp["MultiDistanceX2"];
            Blackboard.Instance.saveData.extraPowerUp.Remove("MultiDistanceX2");
            GameAnalytics.NewDesignEvent("Game:PowerUp:MultiDistanceX2:1:initial");
        }

        #endregion
    }

    void Update()
    {
        // While sequence1 plays, holding the mouse button or a touch switches to sequence2, except
        // on the very first play outside the editor.
        if (gameState == GAME_STATE.INTRO)
        {
            if (sequence1.IsPlaying)
            {
                if (Input.GetMouseButton(0))
                {
                    if (!Blackboard.Instance.firstTime || Application.isEditor)
                    {
                        if (!sequence2.IsPlaying)
                        {
                            sequence2.Play();
                            sequence1.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        // Nothing is scored during the first two seconds after the level loads.
        if (gameState == GAME_STATE.RUNNING && Time.timeSinceLevelLoad > 2.0f)
        {
            // Example: a 0.3 unit step with a difficulty factor of 0.5, a score multiplier of 2
            // and a distance upgrade of 1 gives 0.3; a _distanceExtraMul of 2 then makes it 0.6.
            float changeDistanceScore = (playerTransform.position - lastPosition).magnitude * scoreMultiplierByDificculty * currentScoreMultiplier * Blackboard.Instance.saveData.powerUpDistance.currentValue;

            if (_distanceExtraMul > 0)
            {
                changeDistanceScore *= _distanceExtraMul;
            }

            accumulatedDistance += changeDistanceScore;

            // The canvas distance readout is updated only while a GameHud instance exists.
            if (GameHud.Instance != null)
            {
                GameHudCanvas.Instance.SetDistance(GetDistance());
            }

            // Mission counters are raised only on frames with movement, so standing still sends no
            // zero increments.
            if (changeDistanceScore != 0)
            {
                BravoMissionManager.Instance.IncreaseValue("MISSION_SCORE", changeDistanceScore);
                BravoMissionManager.Instance.IncreaseValue("MISSION_SCORE_IN_A_PLAY", changeDistanceScore);

                // The per-armor mission key is built from the armor name itself, such as
                // SCORE_USING_ARMOR_Armor3.
                if (currentArmorNumber != -1 && currentArmorNumber <= GameMode.NUMBER_OF_ARMORS)
                {
                    BravoMissionManager.Instance.IncreaseValue(String.Format("SCORE_USING_ARMOR_{0}", Blackboard.Instance.saveData.currentArmor), changeDistanceScore);
                }
            }
        }
        //! If there are friends scores and we can check
        if (_friendProfiles != null && GameDirector.Instance.currentModule != null 
            && _friendProfiles.Length > 0 && _friendProfileShowed < _friendProfiles.Length
            && gameState != GAME_STATE.GAME_OVER)
        {
            //! If it is the next friend score we are reaching
            bool myNextFriendScore = GetDistance() > _friendProfiles[_friendProfileShowed].score 
                                     && _friendProfiles[_friendProfileShowed].score > 0;

            // Passing the next friend's score places a mark; scores of zero are never treated as
            // passed, and SetupFriendMark advances the index, so at most one friend is handled per
            // frame.
            if (myNextFriendScore)
            {
                SetupFriendMark(GameDirector.Instance.currentModule, _friendProfiles[_friendProfileShowed]);
                    
            }
        }

        // The timer is checked before it is increased, so HardcoreMode turns on during the first
        // frame after more than 120 seconds at max difficulty; nothing here turns it off.
        if (difficulty.currentValue >= difficulty.max && HardcoreMode == false)
        {
            if (timeToHardcoreMode > 120)
            {
                HardcoreMode = true;
            }

            timeToHardcoreMode += Time.deltaTime;
        }

        // If the player object was replaced, it is found again by tag before its position is read.
        if (playerTransform == null)
        {
            playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        }

        // Updated every frame in every state, so movement during intro, game over or a revive
        // teleport is never scored later.
        lastPosition = playerTransform.position;

        // Almacenamos el tiempo de juego
        if (gameState == GAME_STATE.RUNNING)
        {
            // Play time is counted only while RUNNING.
            Blackboard.Instance.saveData.totalPlayedSeconds += Time.deltaTime;
        }
    }

    public GAME_DIRECTION GetGameDirection()
    {
        return currentGameDirection;
    }

    private void SetGameDirection(GAME_DIRECTION _newDirection)
    {
        currentGameDirection = _newDirection;
        ModulesManager.Instance.SetGameDirection(GetGameDirectionVector());
    }

    /// <summary>
    /// Forward maps to Vector3.back and Back to Vector3.forward, while Left and Right map to their
    /// matching axes; a value outside the four members gives Vector3.zero.
    /// </summary>
    public Vector3 GetGameDirectionVector()
    {
        switch (currentGameDirection)
        {
            case GAME_DIRECTION.Forward:
                return Vector3.back;
            case GAME_DIRECTION.Back:
                return Vector3.forward;
            case GAME_DIRECTION.Left:
                return Vector3.left;
            case GAME_DIRECTION.Right:
                return Vector3.right;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Turning right adds one and turning left subtracts one, wrapping at the ends: from Back (3) a
    /// right turn gives 4, which wraps to Right (0); from Right (0) a left turn gives -1, which
    /// wraps to Back (3).
    /// </summary>
    public GAME_DIRECTION ChangeGameDirection(bool _right)
    {
        int newGameDirection = -1;

        if (_right)
        {
            newGameDirection = 1;
        }

        newGameDirection += (int) currentGameDirection;

        if (newGameDirection > 3)
            newGameDirection = 0;
        else if (newGameDirection < 0)
            newGameDirection = 3;

        currentGameDirection = (GAME_DIRECTION) newGameDirection;
        ModulesManager.Instance.SetGameDirection(GetGameDirectionVector());

        return currentGameDirection;
    }

    /// <summary>
    /// Batteries scale by the server modifier and are truncated to int for the run counters, but
    /// added as floats to the lifetime total: a quantity of 3 with a modifier of 1.5 adds 4 to the
    /// counters and 4.5 to totalBatteriesPicked. A power core adds one scaled coin, so a modifier
    /// of 1.5 still gives 1.
    /// </summary>
    public void AddPowerItemPoints(PowerItem _powerItem)
    {
        if (!_powerItem.bravoCoin)
        {
            accumulatedPowerItems += (int)(_powerItem.powerQuantity * serverDataPowerItemCoinModifier);
            totalEarnedPoweritems += (int)(_powerItem.powerQuantity * serverDataPowerItemCoinModifier);
			Blackboard.Instance.saveData.totalBatteriesPicked += (_powerItem.powerQuantity * serverDataPowerItemCoinModifier);

            // The experience bar compares this scene's battery pickups plus the banked battery
            // cells against the coin cost of the next rank.
            if (hudCanvasCamera.GetComponentInChildren<HUDPlayerGamePlay>())
            {
                
                _currentBatteriesPicked++;
                int sRank = Blackboard.Instance.GetComponent<ExperienceModule>().GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience) + 1;
                hudCanvasCamera.GetComponentInChildren<HUDPlayerGamePlay>().HandleExperienceBar(_currentBatteriesPicked + Blackboard.Instance.saveData.batteryCells, Blackboard.Instance.experienceModule.GetLevelCoins(sRank));
            
                Debug.LogWarning("TOTAL BATTERIES PICKED: " + Blackboard.Instance.saveData.totalBatteriesPicked);
            }

            BravoMissionManager.Instance.IncreaseValue("GET_BATTERIES", 1);
            BravoMissionManager.Instance.IncreaseValue("GET_BATTERIES_IN_A_PLAY", 1);
        }
        else
        {
            BravoMissionManager.Instance.IncreaseValue("GET_POWERCORES", 1);
            accumulatedBravoCoins += (int)(1 * serverDataPowerCoreCoinModifier);
            totalEarnedBravoCoins += (int)(1 * serverDataPowerCoreCoinModifier);
			Blackboard.Instance.saveData.totalBravocoinsPicked += (1 * serverDataPowerCoreCoinModifier);
        }

        GameHudCanvas.Instance.SetPowerItems(accumulatedPowerItems);
    }

    /// <summary>
    /// Increments the clamped box count, then raises onAddSecretBox and starts the card animation
    /// when the HUD has a CardAnimation component.
    /// </summary>
    public void AddSecretBoxPicked(SecretBox _powerItem)
    {
        boxPicked += 1;
        onAddSecretBox(boxPicked);
        if(hudMoneygamePlay.GetComponent<CardAnimation>()){

            hudMoneygamePlay.GetComponent<CardAnimation>().HandleAnimationCard();
        }

    }

    public int GetBoxPicked()
    {
        return boxPicked;
    }

    /// <summary>
    /// Returns -1 for a value outside the three COIN_TYPE members; GetBravoCoins follows the same
    /// pattern.
    /// </summary>
    public int GetPowerItems(COIN_TYPE _type)
    {
        switch (_type)
        {
            case COIN_TYPE.Old:

                return oldPowerItems;

            case COIN_TYPE.Relative:

                return accumulatedPowerItems;

            case COIN_TYPE.Total:

                return totalEarnedPoweritems;
        }

        return -1;
    }

    public int GetBravoCoins(COIN_TYPE _type)
    {
        switch (_type)
        {
            case COIN_TYPE.Old:

                return oldBravoCoins;

            case COIN_TYPE.Relative:

                return accumulatedBravoCoins;

            case COIN_TYPE.Total:

                return totalEarnedBravoCoins;
        }

        return -1;
    }

    public float GetOldExperience()
    {
        return oldExperience;
    }

    public float GetDistance()
    {
        return accumulatedDistance;
    }

    //! Save run values, which will be updated to save file on next game-opening.
    public void UpdateGameDataEachTimeWeDie()
    {
        // 1. Update bank if we did some score
        int coinsMultiplier = 1;
        // The soft-coin multiplier stacks: an active battery time bonus and the purchased double
        // coins give 4, and premium multiplies that again. With a multiplier of 4, 30 run
        // batteries bank as 120; power cores are banked without any multiplier.
        List<RunbotSaveGame.TIME_BONUS_TYPES> timeBonustTypes = Blackboard.Instance.saveData.CheckIfThereIsAnyActiveBonus();
        if (timeBonustTypes.Count > 0)
        {
            if (timeBonustTypes.Contains(RunbotSaveGame.TIME_BONUS_TYPES.Batteries))
            {
                coinsMultiplier *= 2;
            }
        }

        if (Blackboard.Instance.saveData.doubleCoinsPurchased == true)
        {
            coinsMultiplier *= 2;
        }
        if (Blackboard.Instance.premiumVersion == true)
        {
            coinsMultiplier *= Blackboard.Instance.premiumVersionCoinsMultiplier;
        }

        Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, accumulatedPowerItems * coinsMultiplier);
        Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Hard, accumulatedBravoCoins);
        Blackboard.Instance.saveData.NumberOfPurchasableItems();

        // 2. Save values needed next time game is starting.
        accumulatedPowerItems = 0;
        // The run counters are cleared after banking, so after a revive only the new pickups are
        // banked at the next death; the Total counters keep growing.
        accumulatedBravoCoins = 0;
        accumulatedDistanceInLastTry = GetDistance();

        // 3. Check if we got record in this run, post score, save data
        if ((int)Blackboard.Instance.saveData.bestRecord < (int)GetDistance())
        {
            // The record check compares truncated values, so a 99.7 run against a 99 record is not
            // a new record; only a new record triggers the save and the Facebook post.
            Blackboard.Instance.saveData.bestRecord = GetDistance();

            Blackboard.Instance.SaveGame(); // No need to save 3 times per update, this is enough

            // Post new global score to Facebook
            GameHudCanvas.Instance.facebookScores.PostFacebookScores((int)Blackboard.Instance.saveData.bestRecord);
        }

        Blackboard.Instance.saveData.totalDistanceRun += GetDistance();

        //Game:Death: distancia: coins que corresponden a lo que cogi en la partida que acabo: numero de muertes en lo que va de juego
        GameAnalytics.NewDesignEvent("Game:Death:" + (int)(GetDistance() - _distanceAux) + ":" + (Instance.GetPowerItems(GameMode.COIN_TYPE.Total) - _coinAux) + ":" + _deathCont);
        // These baselines are what make the next death event report deltas; _deathCont counts
        // deaths in this scene.
        _distanceAux = (int)GetDistance();
        _coinAux = Instance.GetPowerItems(GameMode.COIN_TYPE.Total);
        _deathCont++;
    }

    //! Save run values, which will be updated to save file
    public void UpdateGameDataOnlyOnce(bool _gameEnded)
    {
        // The flag is set before any work, so a second call in the same scene does nothing.
        // EndGame receives the run counters as they stand at this moment.
        if (!gameDataUpdated)
        {
            gameDataUpdated = true;

            //Temporal, to unlock missions
            Blackboard.Instance.saveData.UpdateCharge(RunbotSaveGame.ROBOT_UPGRADES.SystemAfterBurner, 0, false);
            bool errorUpdateRemote = Blackboard.Instance.showTutorial;
			
			if (_gameEnded)
			{
				// 2. Update experience, save missions, update distance in mission, update multi XP
                if (Blackboard.Instance.saveData.EndGame(accumulatedPowerItems, accumulatedBravoCoins, GetDistance()))
                {
                }
            }

            Blackboard.Instance.SaveGame(); // No need to save 3 times per update, this is enough
        }
    }

    /// <summary>
    /// Gets the power items interval.
    /// </summary>
    /// <returns>The power items interval.</returns>
    /// <param name="_batteries">Batteries.</param>
    private string GetPowerItemsInterval(int _batteries)
    {
        // Finds the first multiple of 25 that is at least _batteries minus 25: 60 gives "[50,75]"
        // and 0 gives "[0,25]". Values beyond the loop's range leave the empty string.
        string powerItemsInterval = string.Empty;
        for(int i=0;i<2000000;i+=25)
        {
            if(i>=_batteries-25)
            {
                powerItemsInterval = "[" + i + "," + (i+25) + "]";
                break;
            }
        }

        return powerItemsInterval;
    }

    /// <summary>
    /// Each call after the first counts one more multiplier pickup. Example: after 5 pickups with
    /// 20 for the max value, x is 0.25; if the curve gives 0.4 there, then 0.4 times 5 is 2,
    /// floored to 2 and added to the base multiplier.
    /// </summary>
    public void UpdateInGameMuliplierXp()
    {
        float multiplierAux = 0;

        if (configureMultiplierFirstTime)
        {
            configureMultiplierFirstTime = false;
            currentScoreMultiplier = originalScoreMultiplier;
            return;
        }

        // Vamos aumentando el multiplicador
        multiplierXPItemsPickedInThisRun++;
       
        float xValue = multiplierXPItemsPickedInThisRun / numberOfMultiplierForMaxValue;
        
        float multiplierValue = multiplierXPInGameIncrease.Evaluate(xValue) * maxMultiplierToAdd;
        currentScoreMultiplier = originalScoreMultiplier + Mathf.Floor(multiplierValue);

        // Mostramos el aumento de multiplicador
        multiplierAux = BravoMaths.GetFloatDecimalPart(multiplierValue);
    }

    public float GetCurrentScoreMultiplier()
    {
        return currentScoreMultiplier;
    }

    public void ChangeDifficulty(int _newDifficulty)
    {
        // Zero and negative values are rejected with an error log and leave difficulty unchanged.
        if (_newDifficulty <= 0)
        {
            Debug.LogError("Difficulty must be major than 0");
            return;
        }
       
        difficulty.SetValue(_newDifficulty);
        // Reaching difficulty 4 or more before gamesToDisablePasiveMode plays marks the player as
        // good, which makes IsPasiveTutorialMode return false from then on.
        if (Blackboard.Instance.saveData.timesPlayed < gamesToDisablePasiveMode && _newDifficulty >= 4)
        {
            Blackboard.Instance.saveData.goodPlayer = true;
            GameAnalytics.NewDesignEvent("Tutorial:Game:14");

        }

        if (onDifficultyChangeEvent != null)
        {
            onDifficultyChangeEvent(difficulty);
        }
 
    }

    /// <summary>
    /// The game-over blur is removed right away; the coroutine repositions the player and restores
    /// the run.
    /// </summary>
    public void Revive()
    {
        blur.enabled = false;
        StartCoroutine(ReviveCoroutine());
    }

    /// <summary>
    /// Fades to white, forces the camera smoothing to 150 while the player is moved and then
    /// restores it, clears obstacles, lowers difficulty by one and gives one charge of auto armor,
    /// shield and shoot. It then fades back, waits 2.5 seconds, revives the player, restores the
    /// HUD and sets RUNNING.
    /// </summary>
    private IEnumerator ReviveCoroutine()
    {
        MusicManager.Instance.SetVolume(Blackboard.Instance.saveData.musicVolume, 1.0f);  
        Camera.main.GetComponent<CameraFade>().StartFade(Color.white, 0.4f);

        SoundManager.Instance.Play3DSound(runbotPlayer.sounds.reviveSound, 10f, 50f, runbotPlayer.transform.position);

        float tempSmooth = Camera.main.GetComponent<BravoCamera>().smooth;
        Camera.main.GetComponent<BravoCamera>().smooth = 150;

        yield return new WaitForSeconds(0.4f);
    
        if (GameDirector.Instance.currentModule != null)
        {
            // A grounded death respawns 5 units back along the current module's forward axis,
            // clearing the previous module's obstacles first; a death while flying respawns at the
            // module's origin.
            if (runbotPlayer.stateBeforeDiying != RunbotPlayer.CHARACTER_STATES.Flying)
            {
                if (GameDirector.Instance.currentModule != null && GameDirector.Instance.currentModule.GetPreviousModule() != null)
                {
                    GameDirector.Instance.currentModule.GetPreviousModule().DisableAllObstacles();
                }

                runbotPlayer.transform.position = GameDirector.Instance.currentModule.transform.position + GameDirector.Instance.currentModule.transform.forward * (-5);
            }
            else
            {
                runbotPlayer.transform.position = GameDirector.Instance.currentModule.transform.position;
            }
        }

        // Resetting lastPosition after the teleport keeps the jump from being scored as distance
        // in Update.
        lastPosition = runbotPlayer.transform.position;

        Camera.main.GetComponent<BravoCamera>().smooth = tempSmooth;

        if (GameDirector.Instance.currentModule != null)
        {
            GameDirector.Instance.currentModule.DisableAllObstacles();
        }
        else
        {
            Debug.LogError("Current module obstacles couldn't be disabled because there is no current module. Ignore this if you are in developer mode");
        }

        difficulty.SetValue(difficulty.currentValue - 1);

        runbotPlayer.UpdateAutoArmor(1);
        runbotPlayer.UpdateAutoShield(1);
        runbotPlayer.UpdateAutoShoot(1);

        float altitudeMult = 1f;

		// Particles spawn one unit up for a grounded revive and at the player's position when
		// flying; only the grounded case resets the camera corner state.
		if (runbotPlayer.stateBeforeDiying==RunbotPlayer.CHARACTER_STATES.Flying)
		{
			altitudeMult = 0f;
		}
		else
		{
			Camera.main.GetComponent<RunbotCamera> ().ResetCameraExitFromCorner ();
		}
		ParticleSystem reciviParticles=PoolManager.Instance.GetPool(runbotPlayer.robotParticles.reviveParticles.gameObject).GetElement(runbotPlayer.transform.position + Vector3.up * altitudeMult,Quaternion.identity).GetComponent<ParticleSystem>();
		reciviParticles.gameObject.SetActive (true);
		reciviParticles.Play ();

        Camera.main.GetComponent<CameraFade>().StartFade(new Color(1, 1, 1, 0), 0.7f);

        yield return new WaitForSeconds(2.5f);

        runbotPlayer.Revive();       

        hudCanvasCamera.gameObject.SetActive(true);
        hudMoneygamePlay.gameObject.SetActive(true);
        if (hudCanvasCamera.transform.FindChild("Contain"))
        {
            hudCanvasCamera.transform.FindChild("Contain").gameObject.SetActive(true);
            Debug.Log("ACTIVANDO HUD!!");
        }

        if (hudGameplay != null)
        {
            hudGameplay.Reset();
        }

        gameState = GAME_STATE.RUNNING;
        Blackboard.Instance.saveData.showTutorialsaved = false;
    }

    /// <summary>
    /// Starts the player and turns on the camera effects and pursuit voices. When
    /// aheadStartAfterburnerTime is -1 there is no head start and intro mode ends here; otherwise
    /// intro mode stays on after this method.
    /// </summary>
    public void IntroEnds()
    {
        runbotPlayer.StartPlaying();
        if (runbotPlayer.robotSpecs.aheadStartAfterburnerTime == -1)
        {
            // No distance intro
            Instance.ToggleIntroMode(false);
        }
        Camera.main.GetComponent<CameraFade>().enabled = true;
        Camera.main.GetComponent<CameraBobbing>().enabled = true;
        Camera.main.GetComponent<RunbotCamera>().InitializeCameraShake();
        gameState = GAME_STATE.RUNNING;

        if (Blackboard.Instance.showTutorial)
            GameAnalytics.NewDesignEvent("Tutorial:Game:1");

        GetComponent<PursuitVoices>().enabled = true;
        // Called by name, so renaming DisableIntroAssets breaks this five-second delayed call
        // without a compile error.
        Invoke("DisableIntroAssets", 5.0f);

        if (music != null)
        {
            MusicManager.Instance.Play(music);
        }

        introEnd1 = true;

        if (Blackboard.Instance.showTutorial)
            GameAnalytics.NewDesignEvent("Tutorial:Game:2");
    }

    /// <summary>
    /// Hides the object named INTRO if it is still in the scene.
    /// </summary>
    private void DisableIntroAssets()
    {
        if (GameObject.Find("INTRO") != null)
        {
            GameObject.Find("INTRO").SetActive(false);
        }
    }

    /// <summary>
    /// Does its setup only while gameState is RUNNING, which is the field's default and what Start
    /// leaves it as. Without intro sequences it goes straight to IntroEnds; otherwise it plays
    /// sequence1 on the first game or sequence2 later, enters intro mode, captures the old bank
    /// values and switches to INTRO.
    /// </summary>
    public void StartPlaying()
    {
        GetComponent<PursuitVoices>().enabled = false;

        if (gameState == GAME_STATE.RUNNING)
        {
            runbotPlayer.InitializePlayerAttributes();

            // The PlayerPrefs counter persists across sessions and grows on every start, so the
            // analytics event names run Tutorial:Game:01, Tutorial:Game:02 and so on.
            int tutorialTry = PlayerPrefs.GetInt("tutorialTry");
            tutorialTry++;
            PlayerPrefs.SetInt("tutorialTry", tutorialTry);
            GameAnalytics.NewDesignEvent("Tutorial:Game:0" +  tutorialTry);

            //if there is no sequence it is being played from precentaje we should start runbot animation
            if (sequence1 == null && sequence2 == null)
            {
                if (!Application.loadedLevelName.Contains("Game"))
                {
                    Animator animator = runbotPlayer.GetComponent<Animator>();
                    animator.enabled = true;
                }
                IntroEnds();
                return;
            }
            #region STOP_GAMEPLAY_INTRO

            if (Blackboard.Instance.firstGame)
            {
                if (sequence1!=null)
                {
                    
                    sequence1.Play();
                }
                
            }
            else
            {

                if (sequence2 != null)
                {
                   sequence2.Play();
                    
                }
                
            }
            #endregion

            ToggleIntroMode(true);
            oldBravoCoins = Blackboard.Instance.saveData.bravoCoins;
            oldPowerItems = Blackboard.Instance.saveData.batteryCells;
            oldExperience = Blackboard.Instance.saveData.playerExperience;

            gameState = GAME_STATE.INTRO;
        }
    }

    /// <summary>
    /// With the revive card it shows the card and waits 2 seconds; without it the wait is 4
    /// seconds. Either way it then calls Revive.
    /// </summary>
    private IEnumerator WaitBeforeRevive()
    {
        if (animationCardExtraRevive != null)
        {
            animationCardExtraRevive.SetActive(true);
            if (animationCardExtraRevive.GetComponentInChildren<Animator>())
                animationCardExtraRevive.GetComponentInChildren<Animator>().Play("Extra_Ravive_Appear");
        }
        else
        {
            yield return new WaitForSeconds(2);
        }

        yield return new WaitForSeconds(2);
        if (animationCardExtraRevive != null)
            animationCardExtraRevive.SetActive(false);
        Revive();
    }

    /// <summary>
    /// A pending extra revive takes priority: the HUD is hidden and the revive is scheduled without
    /// changing gameState or banking coins. Otherwise the state check stops repeated calls and
    /// calls made during exit.
    /// </summary>
    public void GameOver()
    {
        if (_extraRevive)
        {
            GameHudCanvas.Instance.ToggleHud(false);
            StartCoroutine(WaitBeforeRevive());            
            _extraRevive = false;
            return;
        }

        if (gameState != GAME_STATE.GAME_OVER && gameState != GAME_STATE.EXITING)
        {
            gameState = GAME_STATE.GAME_OVER;

            if (Blackboard.Instance.firstTime)
            {
                Camera.main.GetComponent<RunbotCamera>().GameOver();
            }

            //Update only distance and coins. This changes al giving loot,
            //because we want to show player the amount of coins he earned.
            UpdateGameDataEachTimeWeDie();

            StartCoroutine(GameOverCoroutine());

            Blackboard.Instance.firstGame = false;
            MusicManager.Instance.SetVolume(0);
            GameHud.Instance.DisableAllPasiveArrows();
        }
    }

    /// <summary>
    /// Waits gameOverScreenDelay, then hides the HUD, blurs the view, calculates the result and
    /// opens the save-me popup.
    /// </summary>
    private IEnumerator GameOverCoroutine()
    {
        yield return new WaitForSeconds(gameOverScreenDelay); // 3

        GameHudCanvas.Instance.ToggleHud(false);
        blur.enabled = true;

        // 4. Calculate Result, which updated coins to file
        GameHudCanvas.Instance.CalculateResult();

        GameHudCanvas.Instance.SaveMePopUp();
    }

    /// <summary>
    /// Saves through the shared exit steps, then loads a random level; that scene has its own
    /// GameMode, so the once-only guard starts fresh.
    /// </summary>
    public void Retry(bool _gameEnded)
    {
        CommonActionToDoBeforeExit(_gameEnded);

        SceneLoader.LoadScene(Blackboard.Instance.GetRandomLevelName());
    }

    public void ExitGame(string _sceneToExit, bool _gameEnded)
    {
        // Set before anything else so a GameOver arriving while exiting is ignored.
        gameState = GAME_STATE.EXITING;

        CommonActionToDoBeforeExit(_gameEnded);

        // Only PoseEditor is recognised; any other name logs an error and loads MainMenu.
        if (_sceneToExit == "PoseEditor")
        {
            SceneLoader.LoadScene("PoseEditor");
        }
        else
        {
            Debug.LogError("Not recognized scene: " + _sceneToExit);
            SceneLoader.LoadScene("MainMenu");
        }
    }

    private void CommonActionToDoBeforeExit(bool _gameEnded)
    {
        // Saving comes first, so the end-of-run data is stored before music stops and the scene
        // changes.
        UpdateGameDataOnlyOnce(_gameEnded);

        MusicManager.Instance.Stop();

        Blackboard.Instance.SaveDailyRewardData(Instance.GetDistance());

        // Reclamamos adwords only
        if (!Blackboard.Instance.firstTime)
        {
            // Interstitials are considered only for players who are not on their first time, have
            // not purchased, have interstitials enabled and did not just watch a video.
            if (!Blackboard.Instance.saveData.isPurchased && Blackboard.Instance.enableIntersitials && !videoWatched)
            {

                Debug.Log("AdsManager showing ads");
                StartCoroutine(DelayedShowFullScreenAd(0.3f));

            }
        }
        else
        {
            // On the first time, the banked battery cells are raised to at least the soft cost of
            // the EnergyPowerCore upgrade level.
            RobotUpgradesDefinition.UpgradeLevelDefinition AuxDef = Blackboard.Instance.robotUpgradesDefinition.GetAttributeLevelData(RunbotSaveGame.ROBOT_UPGRADES.EnergyPowerCore);
            if (Blackboard.Instance.saveData.batteryCells < AuxDef.costSoft)
            {
                Blackboard.Instance.saveData.batteryCells = AuxDef.costSoft;
            }
        }

        if (Blackboard.Instance.adsEnabled)
        {
            Debug.Log("Ads ForceBannerRefresh");
        }

        videoWatched = false;

        // Listeners hear about the exit last, after saving and the ad and bank handling.
        if (onExitGame != null)
        {
            onExitGame();
        }
    }

    private IEnumerator DelayedShowFullScreenAd(float _delay)
    {
        yield return new WaitForSeconds(_delay);
    }

    /// <summary>
    /// Toggles the intro mode.
    /// </summary>
    /// <param name="_enable">If set to <c>true</c> enable.</param>
    public void ToggleIntroMode(bool _enable)
    {
        // Player input is off while intro mode is on. The sunshaft flags change only for quality
        // settings strictly between High and Ultra, and the controller axes are zeroed so no held
        // input carries into the next mode.
        IntroMode = _enable;
        hudCanvasCamera.ToggleIntroMode(_enable);
        runbotPlayer.GetComponent<RobotInput>().enabled = !_enable;
        
        if ((int)QualitySettingsConfigurator.Instance.currentQualitySetting > (int)QualitySettingsConfigurator.Quality.High &&
            (int)QualitySettingsConfigurator.Instance.currentQualitySetting < (int)QualitySettingsConfigurator.Quality.Ultra)
        {
            activateSunshafts = _enable;
            enableSunShaftAnimation = true;
        }
        runbotPlayer.GetComponent<RunBotController>().horizontalAxis = 0;
        runbotPlayer.GetComponent<RunBotController>().verticalAxis = 0;

        if (_enable) 
        {
            runbotPlayer.DisableShield();            
        }

        // Update tex in dialogs (tutorial ones) etc
        if (_enable == false)
        {
            // Leaving intro mode raises OnIntroModeDisable.
            OnIntroModeDisable.Invoke();
        }
    }


    /// <summary>
    /// True only while the player is under both the play-count and difficulty limits and is not
    /// marked good. Example: with a limit of 3 games and difficulty 4, a player on game 2 at
    /// difficulty 2 gets passive mode.
    /// </summary>
    public bool IsPasiveTutorialMode()
    {
        bool value = false;

        if ((Blackboard.Instance.saveData.timesPlayed < gamesToDisablePasiveMode && difficulty.currentValue < difficultyToDisablePasiveMode))
        {
            if (!Blackboard.Instance.saveData.goodPlayer)
            {
                value = true;
            }
        }

        return value;
    }

	/// <summary>
	/// Raises the application pause event
	/// </summary>
	/// <param name="_pause">If set to <c>true</c> pause.</param>
	void OnApplicationPause(bool _pause)  
	{
        //Guardamos en los datos del juego si estaba activo el tutorial de revive en el momento que salio el boton pausa
        bool showTutorialsaved = Blackboard.Instance.saveData.showTutorialsaved;
        // The flag is read before the pause branch changes it, so the check below uses the value
        // from before this pause.
        bool firstTimeInterstitial = Blackboard.Instance.saveData.firstTimeInterstitial;
        
		if(_pause == false)
		{
            Debug.Log("Hemos vuelto del segundo plano");

            if (!showTutorialsaved)
            {
                Blackboard.Instance.saveData.showTutorialsaved = false;
                Debug.Log("Se ha vuelto a ejecutar el juego: " + showTutorialsaved);
            }
		}
		else
		{
			if(gameState==GAME_STATE.RUNNING && Blackboard.Instance.showTutorial==false)
			{
                Debug.Log("Background");
				
			}

            // While reward cards are pending, the saved tutorial flag is set; on the first such
            // pause, SetBankData is also called with zero for soft coins. The game is saved on
            // every pause.
            if (Blackboard.Instance.saveData.firstTimeRewardCard == true) 
            {
                Blackboard.Instance.saveData.showTutorialsaved = true;
                Debug.Log("El juego est� pausado: " + showTutorialsaved + "Las cartas est�n por cogerse: " + Blackboard.Instance.saveData.firstTimeRewardCard);
                
                //Limpiamos las cartas que se coger�n; para que no se repita
                if (showTutorialsaved == false)
                {
                    Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, 0);
                }
            }

            Blackboard.Instance.SaveGame();
		}
	}

    void ScoresLoaded()
    {
        _friendProfiles = GameHudCanvas.Instance.facebookScores.GetScoresProfile();

        Debug.Log("[FACEBOOK] Scores loaded: " + _friendProfiles.Length);

        //Reverse scores to loop smoother, show scores from first to last.
        int halfTable = _friendProfiles.Length / 2;
        // Reverses the array in place by swapping mirrored pairs: a length of 5 gives halfTable 2,
        // swapping 0 with 4 and 1 with 3 while 2 stays. Zero scores found at the front indexes
        // below halfTable move the start index forward. Profile pictures are requested for those
        // same indexes.
        for (int i = 0; i < halfTable; i++)
        {
            FacebookScores.Profile temp = _friendProfiles[i];
            _friendProfiles[i] = _friendProfiles[_friendProfiles.Length - 1 - i];
            _friendProfiles[_friendProfiles.Length - 1 - i] = temp;

            if (_friendProfiles[i].score == 0)
            {
                _friendProfileShowed++;
            }
            if (BravoFacebookManager.Instance != null)
            {
                
                BravoFacebookManager.Instance.RequestProfilePicture(_friendProfiles[i].id);
            }
        }

        for (int i = 0; i < _friendProfiles.Length; i++)
        {
            Debug.Log("[FACEBOOK] Friend: " + _friendProfiles[i].name + " " + _friendProfiles[i].score);
        }
    }
    /// <summary>
    /// The index advances before any check, so the user's own profile and a call with no module
    /// still use up one entry. A single existing mark object is moved, not copied.
    /// </summary>
    private void SetupFriendMark(Module _module, FacebookScores.Profile _profile)
    {
        Debug.Log("[FACEBOOK] SETUP FRIEND PROFILE: " + _profile.name + " Index: " + _friendProfileShowed);

        _friendProfileShowed++;

        if (_profile.id == BravoFacebookManager.UserId)
        {

            return;
        }
        if (_module == null)
        {
            return;
        }

        FacebookFriendMark newMark = facebookFriendMark.GetComponent<FacebookFriendMark>();

        // A corner module passes the mark to its previous module. The mark faces up in the flying
        // zone and against the module's forward elsewhere, and sits two units along its own
        // forward from the next attach point.
        if (_module.cornerType != Module.CORNER_TYPE.None)
        {
            _module = _module.GetPreviousModule();
        }

        if (GameDirector.Instance != null)
        {
            if (GameDirector.Instance.currentZone == ModulesManager.ZONE.FLYING)
            {
                newMark.transform.forward = Vector3.up;
            }
            else
            {
                newMark.transform.forward = _module.transform.forward * -1;
            }
        }

        AltitudeChangeModule alt = _module.GetComponentInChildren<AltitudeChangeModule>();
        ChangeZoneTrigger zone = _module.GetComponentInChildren<ChangeZoneTrigger>();
        if (alt != null)
        {
            newMark.transform.position = alt.nextModulePosition.position + newMark.transform.forward * 2;
        }
        else if (zone != null)
        {
            
            newMark.transform.position = zone._nextModulePosition.position + newMark.transform.forward * 2;
        }
        else
        {
            newMark.transform.position = _module.GetNextModuleAttachPosition() + newMark.transform.forward * 2;
        }

        newMark.Initialize(_profile);
    }
    

    /// <summary>
    /// Removes spent coin and money power-up keys, logging analytics for each. For each pair only
    /// one key is removed per call: ExtraCoinsX2 over ExtraCoinsX3 and Money50 over Money100.
    /// </summary>
    public void ResetExtraPowerKeys()
    {
        #region ResetPowerUp
        if (Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraCoinsX2"))
        {
            Blackboard.Instance.saveData.extraPowerUp.Remove("ExtraCoinsX2");
            GameAnalytics.NewDesignEvent("Game:PowerUp:ExtraCoinsX2:1:initial");
        }
        else if (Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraCoinsX3"))
        {
            Blackboard.Instance.saveData.extraPowerUp.Remove("ExtraCoinsX3");
            GameAnalytics.NewDesignEvent("Game:PowerUp:ExtraCoinsX3:1:initial");
        }
        if (Blackboard.Instance.saveData.extraPowerUp.ContainsKey("Money50"))
        {
            Blackboard.Instance.saveData.extraPowerUp.Remove("Money50");
            GameAnalytics.NewDesignEvent("Game:PowerUp:Money50:1:initial");
        }
        else if (Blackboard.Instance.saveData.extraPowerUp.ContainsKey("Money100"))
        {
            Blackboard.Instance.saveData.extraPowerUp.Remove("Money100");
            GameAnalytics.NewDesignEvent("Game:PowerUp:Money100:1:initial");
        }
        #endregion
    }
}
