using UnityEngine;
using System;
using System.Collections;
using GameAnalyticsSDK;
using System.Collections.Generic;
using uSequencer.Sequencer;
using System.Linq;

/// <summary>
/// Handles the RunBot Behaviour
/// </summary>
public class RunbotPlayer : MonoBehaviour
{
    private const float AUTO_SHOOT_DELAY_TIME = 2;
    //Robot specs variables
    ///<summary>
    /// Initial state of this instance
    /// </summary>
    public CHARACTER_STATES initialState;

    [HideInInspector]
    public float initialAnimationTimeRetarget;
    [HideInInspector]
    public float finalAnimationTimeRetarget;
    [HideInInspector]
    public Transform movementTargetPosition;
    ///<summary>
    /// The animator part to start the retargeting to.
    /// </summary>
    [HideInInspector]
    public AvatarTarget partTarget;
    /// <summary>
    /// Current speed of the robot
    /// </summary>
    public float botSpeed;
    /// <summary>
    /// Material to change when the sticks are enabled
    /// </summary>
    public GameObject actionsEnabledMaterial;
    /// <summary>
    /// Color to change to when the sticks are disabled
    /// </summary>
    public Color actionDisabledColor;
    /// <summary>
    /// Color to change to when the sticks are enabled
    /// </summary>
    public Color actionEnabledColor;
    /// <summary>
    /// Runbot Specs
    /// </summary>
    public RobotSpecs robotSpecs;
    /// <summary>
    /// Runbot audio clips
    /// </summary>
    public RobotAudioClips sounds;
    /// <summary>
    /// Runbot particle systems
    /// </summary>
    public RobotParticleSistems robotParticles;
    /// <summary>
    /// Current state of the Character
    /// </summary>
    [HideInInspector]
    public CHARACTER_STATES currentState = CHARACTER_STATES.Running;
    /// <summary>
    /// Skips the next shoot action (bullet/missile)
    /// </summary>
    [HideInInspector]
    public bool skipShootAction = false;
    /// <summary>
    /// Is the energy decreasing?
    /// </summary>
    public bool energyLoss = true;
    /// <summary>
    /// Is overdrive mode activated?
    /// </summary>
    [HideInInspector]
    public bool overdriveMode = false;
    private float _numberOfCollisionsLeft;
    public float maxnumberOfCollisionsLeft = 2;
    /// <summary>
    /// GameObject that represents the energy bar
    /// </summary>
    public GameObject lifeBarMaterial;
	/// <summary>
	/// The color of the maximum power.
	/// </summary>
	public Color maxPowerColor;
    /// <summary>
    /// The medium power color
    /// </summary>
    public Color mediumPowerColor;
    /// <summary>
    /// The minimum power color.
    /// </summary>
    public Color minPowerColor;
    /// <summary>
    /// Initial position of the character on the screen along the X axis
    /// </summary>
    public float screenOffset = 0f;
    /// <summary>
    /// Bot weapon itself
    /// </summary>
    public WeaponAbstract botWeapon;
    /// <summary>
    /// Player auto-shoot weapon instance
    /// </summary>
    public WeaponAbstract autoShootWeapon;
    /// <summary>
    /// Player shield GameObject
    /// </summary>
    public ShieldAnimation shield;
    /// <summary>
    /// Aim reticle instance
    /// </summary>
    public GameObject aimReticle;
    /// <summary>
    /// Shadow GameObject
    /// </summary>
    public GameObject shadow;
    /// <summary>
    /// Robot moves
    /// </summary>
    private Transform myTransform;
    /// <summary>
    /// Instance to Gamemode
    /// </summary>
    private GameMode gameMode;
    /// <summary>
    /// Instance to runbot camera
    /// </summary>
    private RunbotCamera runbotCamera;
    /// <summary>
    /// Reference to the runbot controller script
    /// </summary>
    private RunBotController runbotController;
    /// <summary>
    /// AudioSource for the player
    /// </summary>
    private AudioSource movingLoopAudioSource;
    /// <summary>
    /// AudioSource for the energy warning (loop)
    /// </summary>
    private AudioSource energyWarningAudioSource;
    /// <summary>
    /// Available obstacles in range
    /// </summary>
    private List<Obstacle> currentAvailableActions = new List<Obstacle>();
    /// <summary>
    /// Pool for facilitating the simultaneous action sounds
    /// </summary>
    private List<AudioSource> audioSourcePool = new List<AudioSource>();
    /// <summary>
    /// Current targets to shoot at
    /// </summary>
    private List<Transform> currentAdquiredTargets = new List<Transform>();
    /// <summary>
    /// if the player is in warning life or not
    /// </summary>
    private bool isInWarningLife = false;
    /// <summary>
    /// Shield renderer
    /// </summary>
    private Renderer shieldRenderer;
    /// <summary>
    /// Robot renderer
    /// </summary>
    public Renderer robotRenderer;
    /// <summary>
    /// Color to change to when hitting the head
    /// </summary>
    private Color colorToChangeTo;
    /// <summary>
    /// Original color of the robot
    /// </summary>
    private Color originalColor;
    /// <summary>
    /// Change color to infinite
    /// </summary>
    private bool changeColorEnable = false;
    /// <summary>
    /// Robot material
    /// </summary>
    private Material robotMaterial;
    /// <summary>
    /// Current Magnetic Time
    /// </summary>
    private float currentMagneticFieldTime;
    /// <summary>
    /// Is the magnetic field enabled?
    /// </summary>
    private bool magneticFieldEnabled = false;
    /// <summary>
    /// Time when the magnectic field must be turned off
    /// </summary>
    private float magneticFieldTurnOffTimeStamp;
    /// <summary>
    /// Current Afterburner Time
    /// </summary>
    private float currentAfterBurnerTime;
    /// <summary>
    /// Time when the afterburner must be turned off
    /// </summary>
    private float afterBurnerTime;
    /// <summary>
    /// is the after burner enabled?
    /// </summary>
    private bool afterBurnerOn;
    /// <summary>
    /// Time between before use of powerUp Magnetic
    /// </summary>
    float maxTimeMagnetic;
    /// <summary>
    /// Time between before use of powerUp Afterbunener
    /// </summary>
    float maxTime;
    /// <summary>
    /// Transform of the shield
    /// </summary>
    private Transform shieldTransform;
    /// <summary>
    /// Initial Value For Burner
    /// </summary>
    private float _valBurner;
    /// <summary>
    /// Initial Value For Magnet
    /// </summary>
    private float _valMagnet;
    /// <summary>
    /// Contine Value Of Extra Afterburner
    /// </summary>
    private float _burnerKey;
    /// <summary>
    /// Contine Value Of Extra Afterburner
    /// </summary>
    private float _magnetKey;
    /// <summary>
    /// Lastest Player Action
    /// </summary>
    private ActionTypes.ACTIONS lastPlayerAction;
    /// <summary>
    /// Distance between bot and Obstacle
    /// </summary>
    private float toObstacleDistance;
    /// <summary>
    /// Referenceto the current obstacle to use
    /// </summary>
    private Obstacle currentObstacle;
    /// <summary>
    /// Absortion mode consumption in time
    /// </summary>
    private float currentTimeToRemovePower;
    /// <summary>
    /// LifeModule instance
    /// </summary>
    private LifeModule lifeModule;
    /// <summary>
    /// Time before the next shield will be activated
    /// </summary>
    private float currentShieldActiveTime;
    /// <summary>
    /// Is waiting for the player to wait to activate the next shield?
    /// </summary>
    private bool waitingForCooldownTime = false;
    /// <summary>
    /// Robot upgrades data
    /// </summary>
    private RobotUpgradesDefinition robotUpgradesDefinition;
    /// <summary>
    /// Time Bot is in overdrive mode
    /// </summary>
    private float currentOverdriveTime;
    /// <summary>
    /// Force the robot to fly after a delay
    /// </summary>
    private bool delayedForceFly = false;
    /// <summary>
    /// Delay between auto-shield activations
    /// </summary>
    private float delayBetweenAutoShieldActivations;
    public bool useSavedAttributes = true;
    public float botMaxSpeed = 2.0f;
    public float botAcceleration = 10.0f;
    /// <summary>
    /// Time without finding floor before kill the player
    /// </summary>
    private float timeWithoutFloorBeforeKillPlayer = 0.0f;
    /// <summary>
    /// Instantiated dead explosion system
    /// </summary>
    private GameObject instantiatedDeadExplosion;
    /// <summary>
    /// Explosion mark instance
    /// </summary>
    public GameObject explosionMark;
    /// <summary>
    /// Number of retries of the current robot
    /// </summary>
    [HideInInspector]
    public int numberOfRetries = 0;
    /// <summary>
    /// What State Was the Bot When it Died
    /// </summary>
    public CHARACTER_STATES stateBeforeDiying = CHARACTER_STATES.Running;

    private ActionTypes.ACTIONS lastAction;
    /// <summary>
    /// Reference to the hudplayer and colors used on the pause
    /// </summary>
    public HUDPlayerGamePlay hudPlayer;
    private float _moduleValuePowerUp;
    /// <summary>
    /// Reference to point converter;
    /// </summary>
    public PointConverter coinsAnimation;

    public ParticleForceEditor particleCoinsAnimation;

    public GameObject hudTutorialFly;
    /// <summary>
    /// Easter Egg txt of year
    /// </summary>
    public GameObject canvasNumber;//Text

    public delegate void MagneticBatteriesControl(bool _isEnable);
    public event MagneticBatteriesControl onMagneticBateriesPickupConfig;
    private float shields;
    public float Shields
    {
        get { return shields; }
        set { shields = value; }
    }
    private bool infiniteMagnet;
    public float maxTimePowerUp = 7f;
    public float currentTimePowerUp = 2f;
    public delegate void OnFlyingState(bool active);
    public event OnFlyingState onFlyingState;
    private void Awake()
    {
        onFlyingState += ChangeCanvasNumber;
        if (Blackboard.Instance.saveData.playerLifeCollisions > 0) {
            maxnumberOfCollisionsLeft = Blackboard.Instance.saveData.playerLifeCollisions;
        }
        _numberOfCollisionsLeft = maxnumberOfCollisionsLeft;
        if (robotParticles.weaponHitObject != null)
        {
            PoolManager.Instance.Register(robotParticles.weaponHitObject);
        }
        if (robotParticles.hitFloor != null)
        {
            PoolManager.Instance.Register(robotParticles.hitFloor);
        }
        if (aimReticle != null)
        {
            PoolManager.Instance.Register(aimReticle);
        }
        if (robotParticles.reviveParticles != null)
        {
            PoolManager.Instance.Register(robotParticles.reviveParticles.gameObject);
        }
        runbotController = GetComponent<RunBotController>();
        myTransform = transform;
        runbotCamera = Camera.main.GetComponent<RunbotCamera>();
        GameMode.Instance.onDifficultyChangeEvent += OnDifficultyChange;
        botWeapon = GetComponent<WeaponAbstract>();
        if (!useSavedAttributes) {
            InitializeLifeModule();
        }
        instantiatedDeadExplosion = Instantiate(robotParticles.deadExplosion, myTransform.position + Vector3.up, robotParticles.deadExplosion.transform.rotation) as GameObject;
        explosionMark = instantiatedDeadExplosion.transform.FindChild("ExplosionMark").gameObject;
        instantiatedDeadExplosion.SetActive(false);
        robotMaterial = robotRenderer.material;
        originalColor = robotMaterial.color;
        movingLoopAudioSource = GetComponent<AudioSource>();
        audioSourcePool.Add(gameObject.AddComponent<AudioSource>());
        audioSourcePool[0].rolloffMode = movingLoopAudioSource.rolloffMode;
        audioSourcePool[0].minDistance = movingLoopAudioSource.minDistance;


        energyWarningAudioSource = gameObject.AddComponent<AudioSource>();
        energyWarningAudioSource.rolloffMode = movingLoopAudioSource.rolloffMode;
        energyWarningAudioSource.minDistance = movingLoopAudioSource.minDistance;
        energyWarningAudioSource.loop = true;
        energyWarningAudioSource.clip = sounds.energyWarning;
        energyWarningAudioSource.playOnAwake = false;



        if (Blackboard.Instance.saveData.currentArmor != null) {
            SkinsManager.ElementDefinition previousArmorValue = SkinsManager.Instance.GetElementFromCollection(Blackboard.Instance.saveData.currentArmor);
            extraImprovemenets.Add(previousArmorValue.improvementId, previousArmorValue.improvementValue);
        }

        if (Blackboard.Instance.saveData.extraPowerUp == null) {
            Blackboard.Instance.saveData.extraPowerUp = new Dictionary<string, float>();
        }
        foreach (KeyValuePair<string, float> item in Blackboard.Instance.saveData.extraPowerUp) {
            if (!extraImprovemenets.ContainsKey(item.Key)) {
                extraImprovemenets.Add(item.Key, item.Value);
            }
        }
        robotUpgradesDefinition = Blackboard.Instance.GetComponent<RobotUpgradesDefinition>();
        ChangeState(initialState);

    }
    private Dictionary<string, float> extraImprovemenets = new Dictionary<string, float>();
    private void OnDifficultyChange(MinMax _difficulty)
    {
        // Setting flight speed down
        robotSpecs.flightSpeedDown.SetPercentage(GameMode.Instance.difficulty.GetPercentage());
        // Setting animator speed
        if (extraImprovemenets.ContainsKey("ExtraMaxSpeed")) {
        } else {
            runbotController.animSpeed = robotSpecs.animatorSpeed.SetPercentage(GameMode.Instance.difficulty.GetPercentage());
        }
        // Setting energy loss on obstacle hit
        robotSpecs.energyLossOnObstacleHit.SetPercentage(GameMode.Instance.difficulty.GetPercentage());
    }
    // Use this for initialization
    void Start()
    {
        shieldTransform = shield.transform;
        shieldRenderer = shield.GetComponent<Renderer>();
        gameMode = GameMode.Instance;
        SoundManager.Instance.PrepareAudioSources();
        // Set for the first time
        if (extraImprovemenets.ContainsKey("ExtraArmor")) {
            shield.activateShield = true;
            GameAnalytics.NewDesignEvent("Game:PowerUp:Shield:1:initial");
        }
            _robotMesh = GameObject.Find("Robot2Mesh").GetComponent<SkinnedMeshRenderer>();
        SetExtraPowerUpValues();
    }

    private void SetExtraPowerUpValues() {
        _valBurner = Blackboard.Instance.saveData.powerUpJetpack.currentValue;
        _valMagnet = Blackboard.Instance.saveData.powerUpMagnetic.currentValue;
        if (Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraAfterburnerTime15")) {
            _valBurner *= Blackboard.Instance.saveData.extraPowerUp["ExtraAfterburnerTime15"];
            _burnerKey = Blackboard.Instance.saveData.extraPowerUp["ExtraAfterburnerTime15"];
            Blackboard.Instance.saveData.extraPowerUp.Remove("ExtraAfterburnerTime15");
            GameAnalytics.NewDesignEvent("Game:PowerUp:ExtraAfterburnerTime15:1:initial");
        } else {
            if (Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraAfterburnerTime2")) {
                _valBurner *= Blackboard.Instance.saveData.extraPowerUp["ExtraAfterburnerTime2"];
                _burnerKey = Blackboard.Instance.saveData.extraPowerUp["ExtraAfterburnerTime2"];
                Blackboard.Instance.saveData.extraPowerUp.Remove("ExtraAfterburnerTime2");
                GameAnalytics.NewDesignEvent("Game:PowerUp:ExtraAfterburnerTime2:1:initial");
            }
        }
        if (Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraMagnetTime15")) {
            _valMagnet *= Blackboard.Instance.saveData.extraPowerUp["ExtraMagnetTime15"];
            _magnetKey = Blackboard.Instance.saveData.extraPowerUp["ExtraMagnetTime15"];
            Blackboard.Instance.saveData.extraPowerUp.Remove("ExtraMagnetTime15");
            GameAnalytics.NewDesignEvent("Game:PowerUp:ExtraMagnetTime15:1:initial");
        } else {
            if (Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraMagnetTime2")) {
                _valMagnet *= Blackboard.Instance.saveData.extraPowerUp["ExtraMagnetTime2"];
                _magnetKey = Blackboard.Instance.saveData.extraPowerUp["ExtraMagnetTime2"];
                Blackboard.Instance.saveData.extraPowerUp.Remove("ExtraMagnetTime2");
                GameAnalytics.NewDesignEvent("Game:PowerUp:ExtraMagnetTime2:1:initial");
            }
        }
        robotSpecs.afterBurnerTime = _valBurner;
        robotSpecs.magneticFieldTime = _valMagnet;
    }

    private SkinnedMeshRenderer _robotMesh;
    private void ReactivateMeshRenderer() {
        if (_robotMesh == null) {
            _robotMesh = GameObject.Find("Robot2Mesh").GetComponent<SkinnedMeshRenderer>();
            if (!_robotMesh.enabled) {
                _robotMesh.enabled = true;
            }
        }
        if (_robotMesh.gameObject != null) {
            if (!_robotMesh.gameObject.activeSelf) {
                _robotMesh.gameObject.SetActive(true);
            }
            if (_robotMesh != null) {
                if (!_robotMesh.enabled) {
                _robotMesh.enabled = true;
                }
            }
        }
    }

    private void InitializeLifeModule()
    {
        lifeModule = GetComponent<LifeModule>();
        lifeModule.SetMaxLife(robotSpecs.maxEnergy);
        lifeModule.OnKilled += Kill;
        lifeModule.OnLifeModified += LifeModified;
        UpdatePowerBar(_numberOfCollisionsLeft/maxnumberOfCollisionsLeft);
    }

    // Update is called once per frame
    void Update()
    {
        // A robot dead in flight stays active with its renderers off
        if (currentState != CHARACTER_STATES.Dead)
        {
            ReactivateMeshRenderer();
        }
        if (shield.gameObject.activeSelf) {
            shield.transform.position =  GameObject.Find("Hips").transform.position;
        }
        if (GameMode.Instance.IsPaused)
        {
            return;
        }
        if (IsShieldEnabled() && currentShieldActiveTime <= 0) {
            currentShieldActiveTime = 0;
            DisableShield();
        } else if (IsShieldEnabled() && currentShieldActiveTime > 0)
        {
            currentShieldActiveTime -= Time.deltaTime;
            if (currentState == CHARACTER_STATES.Flying) {
                shieldTransform.position = myTransform.position - myTransform.up * 0.15f;

            }else
                shieldTransform.position = myTransform.position + myTransform.up;
        }
        // Magnetic field
        if (!infiniteMagnet && magneticFieldEnabled && Time.timeSinceLevelLoad > magneticFieldTurnOffTimeStamp)
        {
            ConfigMagneticObjectPicked(false);
        }

        if (magneticFieldEnabled && Time.timeSinceLevelLoad < magneticFieldTurnOffTimeStamp)
        {
            hudPlayer.Magnetic.fillAmount = (magneticFieldTurnOffTimeStamp - Time.timeSinceLevelLoad) / maxTimeMagnetic;
        }
        // Afterburner
        if (afterBurnerOn && Time.timeSinceLevelLoad > afterBurnerTime)
        {
            // Stop burning!!
            hudPlayer.jetpack.fillAmount = 1;
            hudPlayer.jetpack.gameObject.SetActive(false);
            hudTutorialFly.SetActive(false);
            robotSpecs.afterBurnerTime = _valBurner;
            ForceLand();
        }
        if (afterBurnerOn && Time.timeSinceLevelLoad < afterBurnerTime)
        {
            hudPlayer.jetpack.color = hudPlayer.enable;
            hudPlayer.jetpack.gameObject.SetActive(true);
            if (Blackboard.Instance.saveData.firstTimePowJetPack)
            {

            }
            hudPlayer.jetpack.fillAmount = (afterBurnerTime - Time.timeSinceLevelLoad)/maxTime;
        }
        // Change color
        if (changeColorEnable)
        {
            robotMaterial.color = Color.Lerp(robotMaterial.color, colorToChangeTo, Time.deltaTime * 5);
            if (robotMaterial.color.grayscale == colorToChangeTo.grayscale)
            {
                changeColorEnable = false;
            }
        }

        // After burner
        if(botMaxSpeed - botSpeed < 0.1f && robotSpecs.aheadStartAfterburnerTime > 0.0f && currentState != CHARACTER_STATES.Flying && GameMode.Instance.introEnd1 && GameMode.Instance.introEnd2)
        {
            StartCoroutine(DelayedForceFly(0.4f,true));
        }
        if (delayedForceFly && currentState == CHARACTER_STATES.Running ) {
            delayedForceFly = false;
            ForceFly(false);
        }
		if (GameMode.Instance.gameState == GameMode.GAME_STATE.RUNNING && currentState == CHARACTER_STATES.Running) 
    	{
			if (Physics.Raycast (new Ray (myTransform.position + myTransform.up * 2, Vector3.down), 999)) {
				timeWithoutFloorBeforeKillPlayer = 0.0f;
			} else {
				timeWithoutFloorBeforeKillPlayer += Time.deltaTime;
				if (timeWithoutFloorBeforeKillPlayer > 5.0f) {
					Kill (gameObject);
				}
			}
		}
    }

    /// <summary>
    /// Setups the input for the next action
    /// </summary>
    /// <param name="_action">Action type to attempt</param>
    public bool PlayerAction(ActionTypes.ACTIONS _action)
    {
        
        Debug.DrawRay(myTransform.position + myTransform.up, -myTransform.up, Color.red);
        // If action is tap always performs the same
        if (_action == ActionTypes.ACTIONS.Tap)
        {
            DoAction(_action);
            return false;
        }
        if (currentState != CHARACTER_STATES.Running || !CheckDistanceToFloor(1.5f))
        {
            // Check for snap inputs later
            return false;
        }
        lastAction = _action;
        if (currentAvailableActions.Count > 0)
        {
            // Check for an obstacle that accepts this input
            bool freeActionDone = false; // once, however many obstacles do not accept it
            foreach (var item in currentAvailableActions)
            {
                if (!ActionTypes.CompareActionVsObstacle(_action, item.obstacleType))
                {
                    if (!freeActionDone)
                    {
                        DoAction(_action);
                    }
                    freeActionDone = true;
                }
                else
                {
                    if (item.passPoint != null)
                    {
                        movementTargetPosition = item.passPoint;
                        toObstacleDistance = (item.passPoint.position - myTransform.position).sqrMagnitude;
                    }
                    else {
                        // Check if the obstacle is a corner obstacle and has one of the correct turn points
                        if (item.obstacleType != ActionTypes.OBSTACLES.JumpChangeZone && item.obstacleType != ActionTypes.OBSTACLES.Dodge) {
                            if (_action == ActionTypes.ACTIONS.Left && item as CornerObstacle != null) {
                                movementTargetPosition = (item as CornerObstacle).turnPointLeft;
                            }
                            else if (_action == ActionTypes.ACTIONS.Right && item as CornerObstacle != null) {
                                movementTargetPosition = (item as CornerObstacle).turnPointRight;
                            }
                            runbotController.centerRailPosition = movementTargetPosition.position;
                        }
                    }
                    lastPlayerAction = _action;
                    item.DisableOnAction();
                    DoObstacleAction(item, _action);
                    GetComponent<RobotInput>().ObstacleActionDone();
                    break;
                }
            }
        }
        else
        {
            DoAction(_action);
        }
        return true;
    }
    private bool CheckDistanceToFloor(float _distance)
    {
        Ray floorRay = new Ray(myTransform.position + myTransform.up, -myTransform.up);
        if (Physics.Raycast(floorRay, _distance, 1 << LayerMask.NameToLayer("Floor")))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Do the obstacle action
    /// </summary>
    /// <param name="_obstacle">Obstacle to get action from</param>
    /// <param name="_action">Input provided (for change direction)</param>
    private void DoObstacleAction(Obstacle _obstacle, ActionTypes.ACTIONS _action)
    {
        currentObstacle = _obstacle;
        float jumpForce = 0;

        switch (_obstacle.obstacleType)
        {
            case ActionTypes.OBSTACLES.JumpHigh:
                if (toObstacleDistance > 20)
                {
                    jumpForce = 7.0f;
                    initialAnimationTimeRetarget = 0.28f;
                    finalAnimationTimeRetarget = 0.38f;
                }
                else
                {
                    jumpForce = 4.0f;
                    initialAnimationTimeRetarget = 0.2f;
                    finalAnimationTimeRetarget = 0.3f;
                }
                partTarget = AvatarTarget.LeftHand;
                runbotController.Jump(jumpForce);
                runbotCamera.JumpHighState(2f);
                break;

            case ActionTypes.OBSTACLES.JumpMedium:
                if (toObstacleDistance > 16)
                {
                    jumpForce = 6.0f;
                    initialAnimationTimeRetarget = 0.19f;
                    finalAnimationTimeRetarget = 0.566f;
                }
                else
                {
                    jumpForce = 5;
                    initialAnimationTimeRetarget = 0.1f;
                    finalAnimationTimeRetarget = 0.4f;
                }
                partTarget = AvatarTarget.LeftHand;
                runbotController.Jump(jumpForce);
                runbotCamera.JumpHighState(1f);
                break;

            case ActionTypes.OBSTACLES.JumpWithHands:
                int jumpType;
                if (toObstacleDistance > 24)
                {
                    // Long jump
                    jumpType = 1;
                }
                else if(toObstacleDistance < 24 && toObstacleDistance > 11)
                {
                    // Medium jump
                    jumpType = 2;
                }
                else
                {
                    // Short jump
                    jumpType = 3;
                }
                switch (jumpType)
                {
                    case 1:
                        // Long jump
                        jumpForce = 1f;
                        initialAnimationTimeRetarget = 0.2f;
                        finalAnimationTimeRetarget = 0.6f;
                        partTarget = AvatarTarget.LeftHand;
                        runbotCamera.JumpOver(1f);
                        break;
                    case 2:
                        // Medium jump
                        jumpForce = 2f;
                        initialAnimationTimeRetarget = 0.2f;
                        finalAnimationTimeRetarget = 0.57f;
                        partTarget = AvatarTarget.LeftHand;
                        runbotCamera.JumpOver(0.7f);
                        break;
                    case 3:
                        // Short jump
                        jumpForce = 3f;
                        initialAnimationTimeRetarget = 0.3f;
                        finalAnimationTimeRetarget = 0.55f;
                        partTarget = AvatarTarget.RightHand;
                        runbotCamera.JumpOver(0.5f);
                        break;
                }
                runbotController.Jump(jumpForce);
                break;

            case ActionTypes.OBSTACLES.SlideUnder:
                
                if (toObstacleDistance > 18)
                {
                    // Normal jump
                    jumpForce = 1;
                }
                else
                {
                    // Short jump
                    jumpForce = 0;
                }
                if (jumpForce == 0)
                {
                    initialAnimationTimeRetarget = 0.2f;
                    finalAnimationTimeRetarget = 0.5f;
                    runbotCamera.SlideUnder(0.7f);
                }
                else
                {
                    initialAnimationTimeRetarget = 0.1f;
                    finalAnimationTimeRetarget = 0.5f;
                    runbotCamera.SlideUnder(1f);
                }
                partTarget = AvatarTarget.RightHand;
                runbotController.Slide(jumpForce);
                break;

            case ActionTypes.OBSTACLES.ChangeDirectionLeft:
                gameMode.ChangeGameDirection(false);
                initialAnimationTimeRetarget = 0.3f;
                finalAnimationTimeRetarget = 0.95f;
                partTarget = AvatarTarget.Root;

                runbotController.ChangeModuleDirection(false);
                runbotCamera.ChangeDirectionLeft();
                break;

            case ActionTypes.OBSTACLES.ChangeDirectionRight:
                gameMode.ChangeGameDirection(true);
                initialAnimationTimeRetarget = 0.3f;
                finalAnimationTimeRetarget = 0.95f;
                partTarget = AvatarTarget.Root;
                runbotController.ChangeModuleDirection(true);
                runbotCamera.ChangeDirectionRight();
                break;

            case ActionTypes.OBSTACLES.ChangeDirectionBoth:
                bool right = false;
                if (lastPlayerAction == ActionTypes.ACTIONS.Right)
                {
                    right = true;
                }
                gameMode.ChangeGameDirection(right);
                initialAnimationTimeRetarget = 0.3f;
                finalAnimationTimeRetarget = 0.95f;
                partTarget = AvatarTarget.Root;
                runbotController.ChangeModuleDirection(right);
                if(right)
                    runbotCamera.ChangeDirectionRight();
                else
                    runbotCamera.ChangeDirectionLeft();
                break;

            case ActionTypes.OBSTACLES.JumpDownLow:
                initialAnimationTimeRetarget = 0.3f;
                finalAnimationTimeRetarget = 0.44f;
                partTarget = AvatarTarget.RightFoot;
                runbotController.JumpDown(0);
                runbotCamera.JumpDownLow();
                break;

            case ActionTypes.OBSTACLES.JumpDownHigh:
                initialAnimationTimeRetarget = 0.3f;
                finalAnimationTimeRetarget = 0.4f;
                partTarget = AvatarTarget.RightFoot;
                runbotController.JumpDown(1);
                runbotCamera.SlideUnder(1.5f);
                break;

            case ActionTypes.OBSTACLES.JumpChangeZone:
                AltitudeJumpObstacle jump = (_obstacle as AltitudeJumpObstacle);
                runbotController.JumpChangeZone(jump.jumpForce);

                break;

            case ActionTypes.OBSTACLES.FlyDown:
                runbotController.Fly(true);
                StartCoroutine(runbotCamera.Flying(1));
                if (GameDirector.Instance.currentModule != null)
                {
                    ModulesManager.specialFinalModuleOrientation = GameDirector.Instance.currentModule.transform.forward;
                }
                else
                {
                    ModulesManager.specialFinalModuleOrientation = Vector3.right;
                }
                break;

            case ActionTypes.OBSTACLES.FlyStraight:
                runbotController.Fly(false);
                StartCoroutine(runbotCamera.Flying(1));
                break;

            case ActionTypes.OBSTACLES.Land:
                runbotController.Fly(false, true);
                runbotCamera.ChangeCameraToNormalMode();

                StartCoroutine(runbotCamera.LandAfterFly(1.5f));
                break;

            case ActionTypes.OBSTACLES.Dodge:
                if (_action == ActionTypes.ACTIONS.Right ||
                    _action == ActionTypes.ACTIONS.UpRightSide ||
                    _action == ActionTypes.ACTIONS.UpRightJump ||
                    _action == ActionTypes.ACTIONS.DownRightSide ||
                    _action == ActionTypes.ACTIONS.DownRightSlide)
                {
                    // Change to the right path
                    runbotController.ChangePath(true);
                }
                else if (_action == ActionTypes.ACTIONS.Left ||
                    _action == ActionTypes.ACTIONS.UpLeftSide ||
                    _action == ActionTypes.ACTIONS.UpLeftJump ||
                    _action == ActionTypes.ACTIONS.DownLeftSide ||
                    _action == ActionTypes.ACTIONS.DownLeftSlide)
                {
                    // Change to the left path
                    runbotController.ChangePath(false);
                }
                break;
        }
    }

    /// <summary>
    /// Make an action without obstacle
    /// </summary>
    /// <param name="_action">Action type</param>
    private void DoAction(ActionTypes.ACTIONS _action)
    {
        if (_action == ActionTypes.ACTIONS.Up ||
            _action == ActionTypes.ACTIONS.UpLeftJump ||
            _action == ActionTypes.ACTIONS.UpRightJump)
        {
            runbotController.JumpWithoutObstacle();
        }
        else if (_action == ActionTypes.ACTIONS.Down || 
            _action == ActionTypes.ACTIONS.DownLeftSlide || 
            _action == ActionTypes.ACTIONS.DownRightSlide)
        {
            runbotController.SlideWithoutObstacle();
        }
        else if (_action == ActionTypes.ACTIONS.Right || 
            _action == ActionTypes.ACTIONS.UpRightSide || 
            _action == ActionTypes.ACTIONS.DownRightSide)
        {
            runbotController.ChangePath(true);
        }
        else if (_action == ActionTypes.ACTIONS.Left ||
            _action == ActionTypes.ACTIONS.UpLeftSide ||
            _action == ActionTypes.ACTIONS.DownLeftSide)
        {
            runbotController.ChangePath(false);
        }
        else if (_action == ActionTypes.ACTIONS.Tap)
        {

            if (skipShootAction)
            {
                if (Time.timeScale >= 0.5f)
                {
                    skipShootAction = false;
                }
            }
            else if (!skipShootAction && GameMode.Instance.gameState == GameMode.GAME_STATE.RUNNING)
            {
                runbotController.Shoot();
            }
        }
    }
    /// <summary>
    /// Changes the state of the bot
    /// </summary>
    /// <param name="_stateToChange">New state of the bot</param>
    public void ChangeState(CHARACTER_STATES _stateToChange)
    {

        StopCoroutine("ChangeVolumeInTime");
        switch (_stateToChange)
        {
            case CHARACTER_STATES.Idle:
                currentState = CHARACTER_STATES.Idle;
                movingLoopAudioSource.loop = false;
                botSpeed = 0;
                break;
            case CHARACTER_STATES.Running:
                currentState = CHARACTER_STATES.Running;

                // Changing material to on state
                actionsEnabledMaterial.GetComponent<Renderer>().material.color = actionEnabledColor;

                movingLoopAudioSource.clip = sounds.running;
                movingLoopAudioSource.loop = true;
                movingLoopAudioSource.Play();
                SoundManager.Instance.Play3DSound(sounds.running, movingLoopAudioSource);
                PlaySound(sounds.actionReady, 1f);
                CancelInvoke("ResetCurrentObstacle");
                Invoke("ResetCurrentObstacle", 0.5f);
                break;
            case CHARACTER_STATES.Dead:
                currentState = CHARACTER_STATES.Dead;

                // Changing material to on state
                actionsEnabledMaterial.GetComponent<Renderer>().material.color = actionDisabledColor;

                StopMovingLoop();
                break;
            case CHARACTER_STATES.OnAction:
                currentState = CHARACTER_STATES.OnAction;
                PlaySound(sounds.action, UnityEngine.Random.Range(0.8f, 1.4f));

                // Changing material to off state
                actionsEnabledMaterial.GetComponent<Renderer>().material.color = actionDisabledColor;

                // Do not loop the moving music
                movingLoopAudioSource.loop = false;
                break;
            case CHARACTER_STATES.Flying:
                currentState = CHARACTER_STATES.Flying;
                GetComponent<Rigidbody>().useGravity = false;
                onFlyingState(false);
                return;
            default:
                break;
        }
        onFlyingState(true);
    }

    /// <summary>
    /// Resets the current obstacle to null
    /// </summary>
    public void ResetCurrentObstacle()
    {
        if (currentObstacle != null)
        {
            currentObstacle = null;
        }
    }

    /// <summary>
    /// Forces the robot to fly after a delay
    /// </summary>
    /// <param name="_time">Time to wait</param>
    /// <param name="_isAheadStart">Is for ahead starter (instant fly)?</param>
    /// <returns>Enumeration</returns>
    private IEnumerator DelayedForceFly(float _time,bool _isAheadStart)
    {
        yield return new WaitForSeconds(_time);
        ForceFly(_isAheadStart);
    }
    /// <summary>
    /// Forces the robot to fly
    /// </summary>
    /// <param name="_isAheadStart">Is for ahead starter?</param>
    public void ForceFly(bool _isAheadStart)
    {
        GameHud.Instance.DisableAllPasiveArrows();
        hudPlayer.jetpack.color = hudPlayer.enable;
        hudPlayer.jetpack.gameObject.SetActive(false);
        if (Blackboard.Instance.saveData.firstTimePowJetPack) {
            robotSpecs.afterBurnerTime = 15;
            hudTutorialFly.SetActive(true);
            hudTutorialFly.GetComponentInChildren<Animator>().speed = 1;
            hudTutorialFly.GetComponentInChildren<Animator>().Play("OpenTutorial");
            
            Blackboard.Instance.saveData.firstTimePowJetPack = false;
        }
        _moduleValuePowerUp = (currentTimePowerUp + robotSpecs.afterBurnerTime/2) / (robotSpecs.afterBurnerTime + robotSpecs.afterBurnerTime / 2);
        float _calculation = (robotSpecs.afterBurnerTime + robotSpecs.afterBurnerTime / 2) * _moduleValuePowerUp;
        _calculation = _calculation <= 3 ? 7 : _calculation;
        if (currentState != CHARACTER_STATES.Running && !_isAheadStart) {
            delayedForceFly = true;
        } else {
            if (_isAheadStart) {
                _calculation = robotSpecs.aheadStartAfterburnerTime;
                // Change to zero so it wont force the fly again
                robotSpecs.aheadStartAfterburnerTime = 0.0f;
            }
            if (_calculation == 0) {
                hudPlayer.jetpack.gameObject.SetActive(false);
                return;
            }

            // Set the zone to sky
            GameDirector.Instance.CurrentZone = ModulesManager.ZONE.ROOFS;
            StartCoroutine(ForceFlyFadeCoroutine(_isAheadStart));


            EnemiesManager.Instance.RemoveEnemiesFromScreen();
            // Stop loosing energy
            energyLoss = false;
            // Change animation
            runbotController.Fly(false);
            afterBurnerOn = true;
            // Max time of afterburner
            int _maxUpgradeLevel = 5;
            int _playerUpgradeLevel = 0;

            if (_isAheadStart) {
                _playerUpgradeLevel = Blackboard.Instance.saveData.GetUpgradeLevel(RunbotSaveGame.ROBOT_UPGRADES.SystemAfterBurner);
            } else {
                _playerUpgradeLevel = Blackboard.Instance.saveData.GetUpgradeLevel(RunbotSaveGame.ROBOT_UPGRADES.SystemsJetpack);
            }
            robotSpecs.flightStraightSpeed.SetPercentage((float)_playerUpgradeLevel / _maxUpgradeLevel);

            afterBurnerTime = Time.timeSinceLevelLoad + _calculation;
            maxTime = _calculation;
            GameDirector.Instance.FlyMode = true;

            foreach (var item in FindObjectsOfType(typeof(Module))) {
                (item as Module).ResetModule();
            }
            GameDirector.Instance.lastModule.PlaceObstaclesAndItems();
            currentAvailableActions.Clear();
            Blackboard.Instance.godMode = true;
            runbotCamera.AfterBurnerCamera();
            Debug.Log("AFTER BURNER CAMERA");
        }
    }
    private IEnumerator ForceFlyFadeCoroutine(bool _isAheadStart) {
        // Configurasion of the ahead start camera
        GameMode.Instance.ToggleIntroMode(true);
        Camera.main.GetComponent<CameraFade>().StartFade(Color.white, 0.3f);
        yield return new WaitForSeconds(0.3f);
        if (!_isAheadStart) {
            ModulesManager modulesManager = FindObjectOfType(typeof(ModulesManager)) as ModulesManager;

            // Check if it comes from a transition
            bool transitionModule = false;
            if (GameDirector.Instance.lastModule.transitionZone != ModulesManager.ZONE.NONE) {
                // If it comes from a transition module, 
                // get the first module from the new zone
                transitionModule = true;
            }
            // Gets the modules from the correct zone
            Debug.Log("1: " + GameDirector.Instance.currentModule);
            Debug.Log("2: " + GameDirector.Instance.lastModule);
            ModulesManager.ZoneModulesCollection modulesOfCurrentZone = ModulesManager.Instance.GetAllModulesFromZone(GameDirector.Instance.CurrentZone);
            Module previousModule = GameDirector.Instance.currentModule.GetPreviousModule();
            GameDirector.Instance.currentModule.DisableModule();
            GameDirector.Instance.lastModule.DisableModule();

            Module nextModule = modulesManager.GetModule(modulesOfCurrentZone.normalModules, previousModule, true);
            Module nextInstancedModule = modulesManager.GetInstantiatedModuleFromPool(nextModule);
            // Place next module
            modulesManager.EnableModule(nextInstancedModule, previousModule, false, null);
            if (previousModule.transitionZone != ModulesManager.ZONE.NONE) {
                // Switch the position
                previousModule.gameObject.SetActive(true);
                ChangeZoneTrigger czt = previousModule.GetComponentInChildren<ChangeZoneTrigger>();
                if (czt != null) {
                    nextInstancedModule.transform.position = czt._nextModulePosition.position;
                }
                previousModule.gameObject.SetActive(false);
            }
            Debug.Log("3: " + nextInstancedModule);
            nextInstancedModule.GetComponentInChildren<ModuleEnterTrigger>().SetAsUsed();
            // Check for the last module, if its a corner
            // Make a 1:1 copy of the last module
            if (previousModule.cornerType == Module.CORNER_TYPE.Both) {
                nextInstancedModule.transform.position = GameDirector.Instance.currentModule.transform.position;
                nextInstancedModule.transform.rotation = GameDirector.Instance.currentModule.transform.rotation;
            }
            // Gets the next module
            previousModule = nextInstancedModule;
            nextModule = modulesManager.GetModule(modulesOfCurrentZone.normalModules, previousModule, true);
            // Place the module and instantiate next module
            nextInstancedModule = modulesManager.GetInstantiatedModuleFromPool(nextModule);
            modulesManager.EnableModule(nextInstancedModule, previousModule, false, null);

            Debug.Log("4: " + nextInstancedModule);
            if (transitionModule) {
                // Change another time
                previousModule = nextInstancedModule;
                nextModule = modulesManager.GetModule(modulesOfCurrentZone.normalModules, previousModule, true);
                nextInstancedModule = modulesManager.GetInstantiatedModuleFromPool(nextModule);
                modulesManager.EnableModule(nextInstancedModule, previousModule, false, null);
                GameDirector.Instance.SkipNextModule = true;
                Debug.Log("5: Another one" + nextInstancedModule);
            }
        }

        Camera.main.GetComponent<CameraFade>().StartFade(new Color(1,1,1,0), 0.3f);
        yield return new WaitForSeconds(0.8f);
        GameMode.Instance.ToggleIntroMode(false);

        
    }
    public void ForceLand()
    {
        energyLoss = true;
        GameDirector.Instance.FlyMode = false;
        runbotCamera.ChangeSmooth(20f, 0.3f);

        // Place correctly in the floor
        Ray floorRay = new Ray(myTransform.position, Vector3.down);
        RaycastHit hit;
        if (Physics.Raycast(floorRay, out hit, 999999f, 1 << LayerMask.NameToLayer("Floor")))
        {
            Debug.Log("Has hit floor");
        }
        else
        {
            Debug.Log("Error NO HE TOCADO EL SUELO DESPUES DE SALTAR");
        }
        myTransform.position = new Vector3(myTransform.position.x, hit.point.y + 1, myTransform.position.z);



        runbotController.Fly(false, true);
        runbotCamera.ResetCameraExitFromCorner();
        runbotCamera.ChangeCameraToNormalMode();
        StartCoroutine(runbotCamera.LandAfterFly(0.8f));

        // Stop burning!!
        afterBurnerOn = false;
        // Reset triggers
        GameDirector.Instance.currentModule.ResetModule();
        GameDirector.Instance.lastModule.DisableModule();


        // Place the correct module afterwards
        Module module = ModulesManager.Instance.moduleToLandWithJetpack;
        Module instantiatedModule = ModulesManager.Instance.GetInstantiatedModuleFromPool(module);
        ModulesManager.Instance.EnableModule(instantiatedModule, 
            GameDirector.Instance.currentModule,false,null);
        instantiatedModule.ResetModule();


        // Place obstacles
        instantiatedModule.PlaceObstaclesAndItems(true);

        // Force enter trigger
        instantiatedModule.GetComponentInChildren<ModuleEnterTrigger>().ForceTriggerEnter();
        
        Blackboard.Instance.godMode = false;
        runbotController.UnblockAllPaths();
    }

    /// <summary>
    /// The game starts, so changes state
    /// </summary>
    public void StartPlaying()
    {
        ChangeState(CHARACTER_STATES.Running);
    }
    /// <summary>
    /// Emits the particle for the feet
    /// </summary>
    public void EmitJumpParticles()
    {
        foreach (ParticleSystem jumpFeetParticle in robotParticles.highJumpParticles)
        {
            jumpFeetParticle.gameObject.SetActive(true);
            jumpFeetParticle.Play();
        }
    }
    #region COLLISION
    /// <summary>
    /// Registers an obstacle availability
    /// </summary>
    /// <param name="_obstacle">Obstacle to check availability</param>
    public void RegisterObstacle(Obstacle _obstacle)
    {
        if (currentAvailableActions.IndexOf(_obstacle) != -1)
        {
            return;
        }
        timeCollisioningWithSameObstacle = 0;
        if (!_obstacle.autoPlay)
        {
            currentAvailableActions.Add(_obstacle);
        }
        else
        {
            // Obstacles that activate on collision enter
            // like obstacles without input or free fall
            switch (_obstacle.obstacleType)
            {
                case ActionTypes.OBSTACLES.FreeFall:
                    runbotController.FallDown();
                    break;
                default:
                    movementTargetPosition = _obstacle.passPoint;
                    DoObstacleAction(_obstacle, ActionTypes.ACTIONS.None);
                    break;
            }
        }
    }
    /// <summary>
    /// Unregisters an obstacle availability
    /// </summary>
    /// <param name="_obstacle">Obstacle to uncheck availability</param>
    public void UnRegisterObstacle(Obstacle _obstacle)
    {
        if (!_obstacle.autoPlay)
        {
            currentAvailableActions.Remove(_obstacle);
        }
    }
    /// <summary>
    /// Checks if the collision is a valid one
    /// </summary>
    /// <param name="_sourceObstacle">Obstacle to check the collision from</param>
    public bool IsValidObstacleCollision(Obstacle _sourceObstacle)
    {
        // Safe from this collision?
        if (runbotController.SafeCollisionAgainstState(_sourceObstacle.obstacleType) ||
            _sourceObstacle == currentObstacle)
        {
            // Check if it is colliding with the same obstacle for too long
            if (_sourceObstacle == currentObstacle && !runbotController.SafeCollisionAgainstState(_sourceObstacle.obstacleType))
            {
                timeCollisioningWithSameObstacle += Time.deltaTime;
            }
            else
            {
                timeCollisioningWithSameObstacle = 0;
            }
            if (timeCollisioningWithSameObstacle >= 0.3f)
            {
                ResetCurrentObstacle();
                timeCollisioningWithSameObstacle = 0;
                return false;
            }
            return true;
        }
        timeCollisioningWithSameObstacle = 0;
        return false;
    }
    private float timeCollisioningWithSameObstacle;
    /// <summary>
    /// Deal an obstacle effect on the player and plays the effect
    /// </summary>
    /// <param name="_obstacle">Obstacle to obtain the effect and play on the player</param>
    public void ObstacleCollision(Obstacle _obstacle)
    {
        bool _cz = false;
        bool _cs = false;
        bool _ca = false;
        if (!_obstacle.isDestroyable && !_obstacle.destroyWithShield)
        {
            // Kill player
            Kill(_obstacle.gameObject);
        }
        else if (_obstacle.destroyWithShield)
        {
            if (IsShieldEnabled())
            {
                _obstacle.DestroyOnCollision();
                robotParticles.autoArmor.SetActive(true);
                SoundManager.Instance.Play3DSound(sounds.obstacleExplosion, 30f, 2f, myTransform.position);
                runbotCamera.Shake(0.3f);
                _cs = true;
                shield.activateShield = false;
            }
            else if (robotSpecs.currentAutoShieldCharges != 0)
            {
                AutoShieldHit();
                robotParticles.autoArmor.SetActive(true);
                SoundManager.Instance.Play3DSound(sounds.obstacleExplosion, 30f, 2f, myTransform.position);
                _obstacle.DestroyOnCollision();
                runbotCamera.Shake(0.3f);
                _cz = true;
            }
            else
            {
                _obstacle.FxOnCollision(myTransform.position);
                PlaySound(sounds.obstacleRay, UnityEngine.Random.Range(0.8f, 1.3f));
                RecieveDamage(robotSpecs.energyLossOnObstacleHit.currentValue * robotSpecs.damageDifficultyModifier, _obstacle.gameObject, false);
            }
        }
        else if (_obstacle.isDestroyable)
        {
            if (robotSpecs.currentAutoArmorCharges != 0 || Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraArmor"))
            {
                robotParticles.autoArmor.SetActive(true);
                runbotCamera.Shake(0.3f);
                _ca = true;
                if (Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraArmor"))
                {
                    shields = Blackboard.Instance.saveData.extraPowerUp["ExtraArmor"];
                    shields--;
                    GameAnalytics.NewDesignEvent("Game:PowerUp:ExtraArmor:1:initial");

                }
                else {
                    shields = 0f;
                }

                if (shields <= 0f) {
                    Blackboard.Instance.saveData.extraPowerUp.Remove("ExtraArmor");
                } else
                {
                    Blackboard.Instance.saveData.extraPowerUp["ExtraArmor"] = shields;
                }
                if (robotSpecs.currentAutoArmorCharges != 0) {
                UpdateAutoArmor(-1);
                }
                hudPlayer.Armor.gameObject.SetActive(false);
                shield.activateShield = false;
            }
            else
            {
                RecieveDamage(robotSpecs.energyLossOnObstacleHit.currentValue * robotSpecs.damageDifficultyModifier, _obstacle.gameObject, false);
            }
            SoundManager.Instance.Play3DSound(sounds.obstacleExplosion,30f,2f,myTransform.position);
            _obstacle.DestroyOnCollision();
        }

        // local analytics tracking
        string _obstacleType = _obstacle.name.Substring(0, _obstacle.name.Length - 1);
        string moduleStr = "";
        string presetStr = "";

        if (GameDirector.Instance.currentModule != null)
        {
            moduleStr = GameDirector.Instance.currentModule.moduleId;
            if (GameDirector.Instance.currentModule.CurrentLoadedPreset != null)
            {
                presetStr = GameDirector.Instance.currentModule.CurrentLoadedPreset.name;
            }

            float diffAMM = GameMode.Instance.difficulty.currentValue;
        }
    }
    #endregion
    public void PowerUpArmorRevive()
    {
        if (Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraArmor"))
        {
            shields += 2;
            Blackboard.Instance.saveData.extraPowerUp["ExtraArmor"] = shields;
        }
    }
    /// <summary>
    /// Kills the bot and broadcast an event if necessary
    /// </summary>
    /// <param name="_killer">The one who killed the robot (it can be null)</param>
    public void Kill(GameObject _killer)
    {
        if (!Blackboard.Instance.godMode)
        {
            if (currentState != CHARACTER_STATES.Dead)
            {
                stateBeforeDiying = currentState;
                ChangeState(CHARACTER_STATES.Dead);
                instantiatedDeadExplosion.transform.position = myTransform.position + Vector3.up;
                instantiatedDeadExplosion.SetActive(true);
                instantiatedDeadExplosion.GetComponentInChildren<ParticleSystem>().Play();
                explosionMark.SetActive(true);
                SoundManager.Instance.Play2DSound(sounds.botExplode);
                if (stateBeforeDiying != CHARACTER_STATES.Flying)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    Renderer[] meshes = GetComponentsInChildren<Renderer>();
                    foreach (Renderer mesh in meshes)
                    {
                        mesh.enabled = false;
                    }
                    explosionMark.SetActive(false);
                }
                energyWarningAudioSource.Stop();
                currentAvailableActions.Clear();
                runbotController.anim.InterruptMatchTarget();
                EnemiesManager.Instance.RemoveEnemiesFromScreen();
                if (GameDirector.Instance.currentModule == null)
                {
                    return;
                }
                string _obstacleType = _killer.name.Substring(0, _killer.name.Length - 1);
                float diffAMM = GameMode.Instance.difficulty.currentValue;
                string moduleStr = GameDirector.Instance.currentModule.moduleId;
                string presetStr = string.Empty;
                int enemies = 0; 
                if (GameDirector.Instance.currentModule.CurrentLoadedPreset != null)
                {
                    presetStr = GameDirector.Instance.currentModule.CurrentLoadedPreset.name;
                }
                var arrayAux = FindObjectsOfType(typeof(FlyingEnemy));
                if (arrayAux != null) {
                    enemies = arrayAux.Length;
                }

                string _hc;
                if (Blackboard.Instance.hardcodeDifficultyEnabled)
                {
                    _hc = "Hardcore";
                }
                else
                {
                    _hc = "Casual";
                }
                if (_obstacleType != "RobotCyborg") {
                    
                    GameAnalytics.NewDesignEvent("Game:Hit:" + _obstacleType + ":" + lastAction + ":" + runbotController.GetCurrentPath());
                }
                TipsManager.Instance.SetLastDead(_killer);

                ConfigMagneticObjectPicked(false);
                GameMode.Instance.GameOver();
            }
        }
    }
    /// <summary>
    /// Puts the robot to the initial state
    /// </summary>
    public void Revive()
    {
        runbotController.UnblockAllPaths();

        if (stateBeforeDiying != CHARACTER_STATES.Flying)
        {
            gameObject.SetActive(true);
        }
        else
        {
            Renderer[] meshes = GetComponentsInChildren<Renderer>();
            foreach (Renderer mesh in meshes)
            {
                mesh.enabled = true;
            }
        }
        if (stateBeforeDiying != CHARACTER_STATES.Flying) {
            ChangeState(CHARACTER_STATES.Running);
            GetComponent<RunBotController>().ChangePathState(GameMode.RUNNING_PATHS.Center);

        } else {
            ChangeState(CHARACTER_STATES.Flying);

        }
        movingLoopAudioSource.Play();
        lifeModule.Reset();
        ResetCollisionsLeft();
        // Reset camera
        if (stateBeforeDiying != CHARACTER_STATES.Flying) {
            runbotController.ChangePathState(GameMode.RUNNING_PATHS.Center);
            Camera.main.GetComponent<RunbotCamera>().ResetCamera();
        }
        // Overdrive
        overdriveMode = false;
        ChangeColor(Color.white);

        numberOfRetries++;

		currentOverdriveTime = 0;
		runbotController.usingIkHands = false;
    }
    /// <summary>
    /// Gets the revive quote
    /// </summary>
    /// <returns>The revive quote</returns>
    public int GetReviveCost()
    {
        if (numberOfRetries == 0)
        {
            return Mathf.Clamp(robotSpecs.reviveCost - robotSpecs.reviveCostReduction, 1, 99);
        }
        else
        {
            return Mathf.Clamp((robotSpecs.reviveCost * (robotSpecs.reviveCostMultiplierOnRetry * numberOfRetries) - robotSpecs.reviveCostReduction), 1, 99);
        }
    }
    /// <summary>
    /// Change the core indicators references on the hud
    /// </summary>
    /// <param name="_currentValue">Current Value of life or whatever</param>
    /// <param name="_source">From wich game Object this value is coming</param>
    private void LifeModified(float _currentValue, GameObject _source)
    {
        if (currentState == CHARACTER_STATES.Dead)
        {
            return;
        }
        UpdatePowerBar(_numberOfCollisionsLeft / maxnumberOfCollisionsLeft);
        if (_source != this.gameObject)
        {
            runbotCamera.Shake(0.3f);
        }
    }
    /// <summary>
    /// Adds the power to the bot
    /// </summary>
    /// <param name="_power">Energy to add to the bot</param>
    public void AddPower(float _power)
    {
        if (!overdriveMode)
        {
            lifeModule.AddLife(_power * robotSpecs.itemToLifeMultiplier, this.gameObject);
            UpdatePowerBar(_numberOfCollisionsLeft / maxnumberOfCollisionsLeft);
            robotParticles.pickupEnergy.gameObject.SetActive(true);
            robotParticles.pickupEnergy.Play();
        }
    }
    /// <summary>
    /// Updates the power bar based on a percentage
    /// </summary>
    /// <param name="_percentage">Current percentage of the bar (0-1)</param>
    private void UpdatePowerBar(float _percentage)
    {
        lifeBarMaterial.GetComponent<Renderer>().material.color = GetLifeColor(_percentage);
    }
    /// <summary>
    /// Get the life color in a scale of given percentage
    /// </summary>
    /// <param name="_percentage">Percentage of the color to represent</param>
    /// <returns>A color in a scale</returns>
    public Color GetLifeColor(float _percentage)
    {
        Color color = Color.white;
        if (_percentage >= 0.5f)
        {
            float percentageToOne = 2 * _percentage - 1;
            color = Color.Lerp(mediumPowerColor, maxPowerColor, percentageToOne);
        }
        else
        {
            float percentageToZero = 2 * _percentage;
            color = Color.Lerp(minPowerColor, mediumPowerColor, percentageToZero);
        }
        return color;
    }

    /// <summary>
    /// Substracts life on hit
    /// </summary>
    /// <param name="_damageQuantity">Hit quantity to take</param>
    /// <param name="_whoDoesTheDamage">Which bullet does damage</param>
    /// <param name="_canBeBloquedByShield">If this hit can be blocked by a shield</param>
    public void RecieveDamage(float _damageQuantity, GameObject _whoDoesTheDamage, bool _canBeBloquedByShield)
    {
        if (_damageQuantity < 0)
        {
            return;
        }
		if (_whoDoesTheDamage.GetComponent<TracklaserObstacle>() != null) 
		{
			runbotController.usingIkHands = true;
            StopCoroutine("DisableHandProtectionCounter");
            StartCoroutine("DisableHandProtectionCounter");
		}
        if (_canBeBloquedByShield)
        {
            if (!IsShieldEnabled())
            {
                if (AutoShieldHit())
                {
                    if (!Blackboard.Instance.showTutorial)
                    {
                        ReportMissionDamage(_damageQuantity);
                        UpdateNumberOfCollisions();
                    }
                    runbotCamera.Shake(0.3f);
                }
            }
        }
        else
        {
            runbotCamera.Shake(0.3f);
            if (!Blackboard.Instance.showTutorial)
            {
                UpdateNumberOfCollisions();
                ReportMissionDamage(_damageQuantity);
            }
            if (Blackboard.Instance.showTutorial)
            {
                UpdateNumberOfCollisions();
            }
                
        }
        // Set again the shield active, since it dissapears when taking life
        if (Blackboard.Instance.saveData.extraPowerUp.ContainsKey("ExtraArmor"))
        {
            shield.activateShield = true;
        }
    }
    private void ReportMissionDamage(float _damageQuantity)
    {
        BravoMissionManager.Instance.IncreaseValue("TAKE_ACUCUMALTED_DAMAGE", _damageQuantity);
        BravoMissionManager.Instance.IncreaseValue("TAKE_ACUCUMALTED_DAMAGE_IN_A_PLAY", _damageQuantity);
    }
    private IEnumerator DisableHandProtectionCounter()
	{
		yield return new WaitForSeconds (0.5f);
		runbotController.usingIkHands = false;
	}
    /// <summary>
    /// Turn on the shield for some seconds
    /// </summary>
    public void EnableShield(bool _quick)
    {
        // if quick = turn it on for the whole animation duration
        if (!waitingForCooldownTime || _quick)
        {
            if (_quick)
            {
                currentShieldActiveTime = 1 + robotSpecs.maxAutoShieldCharges * 0.2f;
            }
            else
            {
                currentShieldActiveTime = robotSpecs.shieldActiveTime;
            }
            waitingForCooldownTime = true;
            shield.activateShield = true;
            PlaySound(sounds.enableShield, 1f);
        }

    }
    /// <summary>
    /// Turn off the bot shield
    /// </summary>
    public void DisableShield()
    {
        if (waitingForCooldownTime)
        {
            waitingForCooldownTime = false;
            shield.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Check if the shield is enabled
    /// </summary>
    /// <returns>Is shield enabled?</returns>
    public bool IsShieldEnabled()
    {
        return shield.activateShield;
    }
    /// <summary>
    /// Use the shield effect on the shield
    /// </summary>
    /// <param name="_targetPosition">Position of the hit source</param>
    public void DamageShield(Vector3 _targetPosition)
    {
        Vector3 shieldHitDirection = (myTransform.position - _targetPosition).normalized;
        shieldRenderer.material.SetVector("_echoHitVector0", new Vector4(shieldHitDirection.x, shieldHitDirection.y, shieldHitDirection.z, 1));
        shieldRenderer.material.SetFloat("_echoHitMix0", -0.8f);
        StopCoroutine("DamageShieldFxEffect");
        StartCoroutine(DamageShieldFxEffect());
    }
    /// <summary>
    /// Damage the shield effect smooth change
    /// </summary>
    /// <returns>Enumeration</returns>
    private IEnumerator DamageShieldFxEffect()
    {
        yield return new WaitForEndOfFrame();
        float fxValue = shieldRenderer.material.GetFloat("_echoHitMix0");
        fxValue = Mathf.Lerp(fxValue, -1.1f, Time.deltaTime * 2);
        shieldRenderer.material.SetFloat("_echoHitMix0", fxValue);
        if (fxValue > -1) {
            StartCoroutine(DamageShieldFxEffect());
        } else {
            shieldRenderer.material.SetFloat("_echoHitMix0", -1.1f);
        }
    }
    /// <summary>
    /// Aim to an specific target
    /// </summary>
    /// <param name="_targetTransform">Transform from the target to aim</param>
    /// <param name="_isTargeteable">Is its position is targeteable (i.e. not behind the camera)?</param>
    /// <param name="_isAutoShootable">Is weapon auto shootable?</param>
    public void AimTarget(Transform _targetTransform,bool _isTargeteable,bool _isAutoShootable)
    {
        if(_isTargeteable && !currentAdquiredTargets.Contains(_targetTransform))
        {
            if (currentState != CHARACTER_STATES.Flying)
            {
                runbotController.LookAtTarget(_targetTransform);
            }
            currentAdquiredTargets.Add(_targetTransform);
            GameObject reticle = PoolManager.Instance.GetPool(aimReticle).GetElement().gameObject;
            reticle.GetComponent<AimReticle>().SetTargetToFollow(_targetTransform);
            PlaySound(sounds.targetSelected, 1f);
            _targetTransform.GetComponent<LifeModule>().OnKilled += EnemyKilled;
            if (_isAutoShootable)
            {
                AutoShoot(_targetTransform);
            }
        }
    }
    /// <summary>
    /// Handle the enemies kill
    /// </summary>
    /// <param name="_killer">The killer instance</param>
    private void EnemyKilled(GameObject _killer)
    {
        GameObject target = null;
        if (_killer.GetComponent<BulletAbstract>() != null)
        {
            target = _killer.GetComponent<BulletAbstract>().GetSource();
        }
        else {
            target = _killer;
        }
        // The event names the killer: the killed one is the aimed target whose life has run out
        Transform killed = currentAdquiredTargets.Find(t => t.GetComponent<LifeModule>().GetLife() <= 0);
        if (killed != null) {
            target = killed.gameObject;
        }
        if (target.GetComponent<LifeModule>() != null)
        {
            target.GetComponent<LifeModule>().OnKilled -= EnemyKilled;
            currentAdquiredTargets.Remove(target.transform);
        }
        else
        {
            Debug.LogError("Killer must have a LifeModule attached: " + target.name);
        }
        // Remove target
        runbotController.LookAtTarget(null);
    }
    /// <summary>
    /// Removes the aim target from this collection
    /// </summary>
    public void RemoveAimTarget(GameObject _targetToRemove)
    {
        currentAdquiredTargets.Remove(_targetToRemove.transform);
    }
    /// <summary>
    /// Initialize player attributes with the serverdata sheet and with the current upgrade level
    /// </summary>
    public void InitializePlayerAttributes() {
        if (!useSavedAttributes) {
            return;
        }
        RunbotSaveGame saveData = Blackboard.Instance.saveData;

        // Power consumption
        robotSpecs.powerConsumption = robotUpgradesDefinition.GetAttributeLevelData(RunbotSaveGame.ROBOT_UPGRADES.EnergyPowerCore).improvement;
        if (Blackboard.Instance.showTutorial || Blackboard.Instance.demoVersion) {
            robotSpecs.powerConsumption /= 2;
        }
        if (LoadServerData.Instance != null && LoadServerData.Instance.serverDataSave != null && 
            LoadServerData.Instance.serverDataSave.UseServerDataProperty) {
            robotSpecs.powerConsumption *= LoadServerData.Instance.serverDataSave.EnergyLossModifierProperty;
            if (extraImprovemenets.ContainsKey("ExtraPowerConsumptionMultiplier")) {
                robotSpecs.powerConsumption *= extraImprovemenets["ExtraPowerConsumptionMultiplier"];
            }
            // Difficulty modifier
            robotSpecs.energyLossOnObstacleHit.min = LoadServerData.Instance.serverDataSave.EnergyLossOnObstacleHitMinProperty;
            robotSpecs.energyLossOnObstacleHit.max = LoadServerData.Instance.serverDataSave.EnergyLossOnObstacleHitMaxProperty;

            robotSpecs.damageDifficultyModifier = LoadServerData.Instance.serverDataSave.ServerObstacleHitDifficultyMultiplierProperty;

        }
        if (!Blackboard.Instance.hardcodeDifficultyEnabled)
        {
            robotSpecs.damageDifficultyModifier = 1f;
        }
        // Power
        robotSpecs.maxEnergy = robotUpgradesDefinition.GetAttributeLevelData(RunbotSaveGame.ROBOT_UPGRADES.EnergyBateryCells).improvement;
        // PowerRecover
        robotSpecs.itemToLifeMultiplier = robotUpgradesDefinition.GetAttributeLevelData(RunbotSaveGame.ROBOT_UPGRADES.EnergyConversor).improvement;
        // Power Conversor
        robotSpecs.cineticGenerator = robotUpgradesDefinition.GetAttributeLevelData(RunbotSaveGame.ROBOT_UPGRADES.EnergyCineticGenerator).improvement;
        // Overdrive
        robotSpecs.timeToLiveWithoutEnergy = robotUpgradesDefinition.GetAttributeLevelData(RunbotSaveGame.ROBOT_UPGRADES.EnergyOverdrive).improvement;
        // Shield capacitor
        robotSpecs.shieldActiveTime = robotUpgradesDefinition.GetAttributeLevelData(RunbotSaveGame.ROBOT_UPGRADES.DefenseShieldCapacitor).improvement;
        if (Blackboard.Instance.showTutorial)
        {
            robotSpecs.shieldActiveTime = 5.5f;
        }
        // Shield generator
        robotSpecs.shieldCooldown = robotUpgradesDefinition.GetAttributeLevelData(RunbotSaveGame.ROBOT_UPGRADES.DefenseShieldGenerator).improvement;
        // Armor plates
        robotSpecs.damageReductionMultiplier = robotUpgradesDefinition.GetAttributeLevelData(RunbotSaveGame.ROBOT_UPGRADES.DefenseArmorPlates).improvement;
        if (extraImprovemenets.ContainsKey("ExtraDamageReducer"))
        {
            robotSpecs.damageReductionMultiplier *= extraImprovemenets["ExtraDamageReducer"];
        }
        // Auto shield
        robotSpecs.maxAutoShieldCharges = (int)robotUpgradesDefinition.GetAttributeLevelData(RunbotSaveGame.ROBOT_UPGRADES.DefenseAutoShield).improvement;
        robotSpecs.currentAutoShieldCharges = saveData.GetCharges(RunbotSaveGame.ROBOT_UPGRADES.DefenseAutoShield);
        // Auto armor
        robotSpecs.maxAutoArmorCharges = (int)robotUpgradesDefinition.GetAttributeLevelData(RunbotSaveGame.ROBOT_UPGRADES.DefenseReactiveArmor).improvement;
        robotSpecs.currentAutoArmorCharges = saveData.GetCharges(RunbotSaveGame.ROBOT_UPGRADES.DefenseReactiveArmor);
        // Weapon power
        robotSpecs.weaponDamage = robotUpgradesDefinition.GetAttributeLevelData(RunbotSaveGame.ROBOT_UPGRADES.WeaponsPowerLaser).improvement;
        botWeapon.shootDamage = robotSpecs.weaponDamage;
        // Auto shoot missiles
        robotSpecs.maxAutoShootCharges = 5;
        robotSpecs.currentAutoShootCharges = 5;
        if (extraImprovemenets.ContainsKey("ExtraInfiniteAutoMissiles")) {
            robotSpecs.maxAutoShootCharges = 5;
            robotSpecs.currentAutoShootCharges = 5;
        }
        // Ahead start afterburner time
        int _afterBurnerCharges = saveData.GetCharges(RunbotSaveGame.ROBOT_UPGRADES.SystemAfterBurner);
        robotSpecs.aheadStartAfterburnerTime = robotUpgradesDefinition.
                                        GetAttributeInfo(RunbotSaveGame.ROBOT_UPGRADES.SystemAfterBurner,_afterBurnerCharges).improvement;
        if (extraImprovemenets.ContainsKey("ExtraAfterburner")) {
            if (robotSpecs.aheadStartAfterburnerTime == -1) {
                robotSpecs.aheadStartAfterburnerTime = 0;
            }
            robotSpecs.aheadStartAfterburnerTime += extraImprovemenets["ExtraAfterburner"];
            Blackboard.Instance.saveData.extraPowerUp.Remove("ExtraAfterburner");
            GameAnalytics.NewDesignEvent("Game:PowerUp:Jetpack:1:initial");

        }

        if (extraImprovemenets.ContainsKey("ExtraMagnetic")) {
            InfiniteMagnetic();
            Blackboard.Instance.saveData.extraPowerUp.Remove("ExtraMagnetic");
            GameAnalytics.NewDesignEvent("Game:PowerUp:Magnetic:1:initial");
        }
        // Radar item probability
        robotSpecs.specialItemProbability = robotUpgradesDefinition.GetAttributeLevelData(RunbotSaveGame.ROBOT_UPGRADES.SystemRadar).improvement;
        // Revive cost reduction
        robotSpecs.reviveCostReduction = (int)robotUpgradesDefinition.GetAttributeLevelData(RunbotSaveGame.ROBOT_UPGRADES.SystemNanoMachines).improvement;
        
        InitializeLifeModule();
    }
    private IEnumerator InitializeExtraMagnetic() {
        int time = UnityEngine.Random.Range(50, 150);
        yield return new WaitForSeconds(time);
        ConfigMagneticObjectPicked(true);
        Blackboard.Instance.saveData.extraPowerUp.Remove("ExtraMagnetic");

    }
    /// <summary>
    /// Updates the auto armor charge value
    /// </summary>
    /// <param name="_quantity">Charges to add (negative to use them)</param>
    public void UpdateAutoArmor(int _quantity)
    {
        robotSpecs.currentAutoArmorCharges += _quantity;
        hudPlayer.Armor.color = hudPlayer.enable;
        hudPlayer.Armor.gameObject.SetActive(true);
        GameHudCanvas.Instance.armorCharges.UpdateCharges(_quantity);
        Blackboard.Instance.saveData.UpdateCharge(RunbotSaveGame.ROBOT_UPGRADES.DefenseReactiveArmor, robotSpecs.currentAutoArmorCharges, false);
    }
    /// <summary>
    /// Updates the auto shield charge value
    /// </summary>
    /// <param name="_quantity">Charges to add (negative to use them)</param>
    public void UpdateAutoShield(int _quantity)
    {
        robotSpecs.currentAutoShieldCharges += _quantity;
        GameHudCanvas.Instance.shieldCharges.UpdateCharges(_quantity);
        Blackboard.Instance.saveData.UpdateCharge(RunbotSaveGame.ROBOT_UPGRADES.DefenseAutoShield, robotSpecs.currentAutoShieldCharges, false);
    }
    /// <summary>
    /// Updates the auto shoot charge value
    /// </summary>
    /// <param name="_quantity">Charges to add (negative to use them; the infinite missiles bonus keeps them)</param>
    public void UpdateAutoShoot(int _quantity)
    {
        if (!extraImprovemenets.ContainsKey("ExtraInfiniteAutoMissiles") && _quantity < 0 || _quantity > 0) {
            robotSpecs.currentAutoShootCharges += _quantity;
            GameHudCanvas.Instance.shootsCharges.UpdateCharges(_quantity);
            robotSpecs.currentAutoShootCharges = Mathf.Clamp(robotSpecs.currentAutoShootCharges, 0, robotSpecs.maxAutoShootCharges);
            Blackboard.Instance.saveData.UpdateCharge(RunbotSaveGame.ROBOT_UPGRADES.WeaponsAutoTargetMissiles, robotSpecs.currentAutoShootCharges, false);
        }
    }
    /// <summary>
    /// Turns the magnetic field on
    /// </summary>
    private void InfiniteMagnetic() {
        infiniteMagnet = true;
        robotParticles.magneticField.SetActive(true);
        robotParticles.magneticField.GetComponent<ParticleSystem>().Play();
        _moduleValuePowerUp = Blackboard.Instance.setInitTimeMagnetic /robotSpecs.magneticFieldTime ;
        magneticFieldTurnOffTimeStamp = robotSpecs.magneticFieldTime * _moduleValuePowerUp;
        maxTimeMagnetic = robotSpecs.magneticFieldTime * _moduleValuePowerUp;
        hudPlayer.Magnetic.color = hudPlayer.enable;
        hudPlayer.Magnetic.gameObject.SetActive(true);
        magneticFieldEnabled = true;
        onMagneticBateriesPickupConfig(true);
    }
    /// <summary>
    /// Turns the magnetic field on
    /// </summary>
    public void ConfigMagneticObjectPicked(bool _isEnable)
    {
        if (_isEnable)
        {
            robotParticles.magneticField.SetActive(true);
            robotParticles.magneticField.GetComponent<ParticleSystem>().Play();
			_moduleValuePowerUp = 1f;
            magneticFieldTurnOffTimeStamp = Time.timeSinceLevelLoad + robotSpecs.magneticFieldTime * _moduleValuePowerUp;
            maxTimeMagnetic = robotSpecs.magneticFieldTime * _moduleValuePowerUp;
            hudPlayer.Magnetic.color = hudPlayer.enable;
            hudPlayer.Magnetic.gameObject.SetActive(true);
        }
        else {
            robotParticles.magneticField.SetActive(false);
            robotParticles.magneticField.GetComponent<ParticleSystem>().Stop();
            magneticFieldTurnOffTimeStamp = Time.timeSinceLevelLoad;
            hudPlayer.Magnetic.gameObject.SetActive(false);
            hudPlayer.Magnetic.fillAmount = 1;
            if (Blackboard.Instance.saveData.firstTimePowMagnetic && currentState != CHARACTER_STATES.Dead)
            {
                particleCoinsAnimation.AbsortionParticlesHandler();
                Blackboard.Instance.saveData.firstTimePowMagnetic = false;
            }
        }

        magneticFieldEnabled = _isEnable;
        onMagneticBateriesPickupConfig(_isEnable);
    }
    /// <summary>
    /// Auto shield event
    /// </summary>
    /// <returns>Must the hit still be taken (no auto shield was activated)?</returns>
    public bool AutoShieldHit()
    {
        if(IsShieldEnabled())
        {
            return false;
        }
        bool returnValue = true;
        float minDelayToActivateShieldAgain = 1 + robotSpecs.maxAutoShieldCharges * 0.2f;
        if (Time.timeSinceLevelLoad - delayBetweenAutoShieldActivations > minDelayToActivateShieldAgain + 0.5f) {
            if (robotSpecs.currentAutoShieldCharges > 0)
            {
                returnValue = false;
                EnableShield(true);
                if (!GameMode.Instance.IntroMode) {
                    delayBetweenAutoShieldActivations = Time.timeSinceLevelLoad;
                    UpdateAutoShield(-1);
                }
            }
        }
        return returnValue;
    }
    /// <summary>
    /// Auto shoot event
    /// </summary>
    /// <param name="_target">Target to shoot at</param>
    private void AutoShoot(Transform _target)
    {
        if(robotSpecs.currentAutoShootCharges > 0)
        {
            if (currentAdquiredTargets.Contains(_target) && !_target.name.Contains("FlyingEnemy"))
            {
                if (!GameMode.Instance.IntroMode) {
                    autoShootWeapon.Shoot(_target, this.gameObject,true);
                    GameAnalytics.NewDesignEvent("Game:Laser:1:" + _target.gameObject.name);
                    currentAdquiredTargets.Remove(_target);
                }
            }
            else if (currentAdquiredTargets.Contains(_target) && _target.name.Contains("FlyingEnemy")) {
                StartCoroutine(AutoShootDelay(_target));
                GameAnalytics.NewDesignEvent("Game:Laser:1:" + _target.gameObject.name);
                if (Blackboard.Instance.showTutorial && _target.gameObject.name.Contains("lyingEnemyforTutorial")) 
                    GameAnalytics.NewDesignEvent("Tutorial:Game:7");
            }
        }
    }
    /// <summary>
    /// Auto-shoot delay
    /// </summary>
    /// <param name="_target">Target transform instance</param>
    /// <returns>Enumeration</returns>
    private IEnumerator AutoShootDelay(Transform _target) {
        yield return new WaitForSeconds(AUTO_SHOOT_DELAY_TIME);
        if (!GameMode.Instance.IntroMode)
        {
            autoShootWeapon.Shoot(_target, this.gameObject, true);
            GameAnalytics.NewDesignEvent("Game:Laser:1:" + _target.gameObject.name);
            currentAdquiredTargets.Remove(_target);
            GameMode.Instance.OnIntroModeDisable.RemoveAllListeners();
        }
        else
        {
            GameMode.Instance.OnIntroModeDisable.AddListener(() => { 
                AutoShootHandler(
                _target); });
        }
    }
    /// <summary>
    /// Auto-shoot handler
    /// </summary>
    /// <param name="_target">Target transform instance</param>
    private void AutoShootHandler(Transform _target) { 
        AutoShoot(_target); }
    /// <summary>
    /// Updates the number of collisions and update the ui for it
    /// </summary>
    private void UpdateNumberOfCollisions()
    {
        _numberOfCollisionsLeft = (_numberOfCollisionsLeft -= 1) > 0 ? _numberOfCollisionsLeft-- : 0;
        float valueAffectLife = ((_numberOfCollisionsLeft / maxnumberOfCollisionsLeft) * lifeModule.maxLife);
        UpdatePowerBar(_numberOfCollisionsLeft / maxnumberOfCollisionsLeft);
        hudPlayer.HandleEnergyBar(_numberOfCollisionsLeft, maxnumberOfCollisionsLeft);
        lifeModule.KillBotByCollisions(this.gameObject, valueAffectLife);
    }
    /// <summary>
    /// Plays a sound to a selected audiosource in the AudiosourcePool or a new one
    /// </summary>
    /// <param name="_clip">Audioclip to play</param>
    /// <param name="_pitch">Pitch to change to</param>
    public void PlaySound(AudioClip _clip, float _pitch)
    {
        bool audiosourceFound = false;
        foreach (AudioSource audio in audioSourcePool)
        {
            if (!audio.isPlaying)
            {
                audio.pitch = _pitch;
                SoundManager.Instance.Play3DSound(_clip, audio);
                audiosourceFound = true;
                break;
            }
        }
        if (!audiosourceFound)
        {
            audioSourcePool.Add(gameObject.AddComponent<AudioSource>());
            audioSourcePool[audioSourcePool.Count - 1].rolloffMode = audioSourcePool[0].rolloffMode;
            audioSourcePool[audioSourcePool.Count - 1].minDistance = audioSourcePool[0].minDistance;
            audioSourcePool[audioSourcePool.Count - 1].pitch = _pitch;
            SoundManager.Instance.Play3DSound(_clip, audioSourcePool[audioSourcePool.Count - 1]);
        }
    }
    /// <summary>
    /// Delays a focused sound don't use in the most common cases
    /// </summary>
    /// <param name="_clip">Clip to play</param>
    /// <param name="_timeToWait">Time to wait before playing sound</param>
    public void PlayDelayedSound(AudioClip _clip, float _timeToWait)
    {
        StartCoroutine(DelaySoundPlay(_clip, _timeToWait));
    }
    /// <summary>
    /// Enumeration class for the last method
    /// </summary>
    /// <param name="_clip">Audioclip to play</param>
    /// <param name="_timeToWait">Time to wait before playing sound</param>
    /// <returns>Enumeration</returns>
    private IEnumerator DelaySoundPlay(AudioClip _clip, float _timeToWait)
    {
        yield return new WaitForSeconds(_timeToWait);
        PlaySound(_clip, 1f);
    }
    /// <summary>
    /// Delays a particular moving loop sound, for example footsteps or flying
    /// </summary>
    /// <param name="_clip">Clip to set on the movingloop audiosource</param>
    /// <param name="_timeToWait">Time to wait before setting the clip</param>
    public void PlayDelayedMovingLoopSound(AudioClip _clip, float _timeToWait)
    {
        StartCoroutine(DelayedMovingLoopSound(_clip, _timeToWait));
    }
    /// <summary>
    /// Plays a moving loop sound
    /// </summary>
    /// <param name="_clip">The sound to play</param>
    /// <param name="_timeToWait">Time to wait before setting the sound</param>
    /// <returns>Enumeration</returns>
    private IEnumerator DelayedMovingLoopSound(AudioClip _clip, float _timeToWait)
    {
        yield return new WaitForSeconds(_timeToWait);
        movingLoopAudioSource.clip = _clip;
        SoundManager.Instance.Play3DSound(_clip, movingLoopAudioSource);
    }
    /// <summary>
    /// Stops the moving loop sound
    /// </summary>
    public void StopMovingLoop()
    {
        movingLoopAudioSource.Stop();
    }
    /// <summary>
    /// Stops a sound by taking a certain amount of time to change it's volume to 0
    /// </summary>
    /// <param name="_audioSourceToStop">Audiosource to analyze</param>
    /// <param name="_speedToStop">Speed for changing the volume</param>
    /// <param name="_toNoneVolume">Change the volume to 0?</param>
    /// <returns></returns>
    private IEnumerator ChangeVolumeInTime(AudioSource _audioSourceToStop, float _speedToStop, bool _toNoneVolume)
    {
        if (_toNoneVolume)
        {
            if (_audioSourceToStop.volume < 0.1)
            {
                _audioSourceToStop.Stop();
                yield return null;
            }
            else
            {
                _audioSourceToStop.volume = Mathf.Lerp(_audioSourceToStop.volume, 0, Time.deltaTime * _speedToStop);
                yield return new WaitForEndOfFrame();
                StartCoroutine(ChangeVolumeInTime(_audioSourceToStop, _speedToStop, _toNoneVolume));
            }
        }
        else
        {
            if (_audioSourceToStop.volume >= 1)
            {
                yield return null;
            }
            else
            {
                _audioSourceToStop.volume = Mathf.Lerp(_audioSourceToStop.volume, 1, Time.deltaTime * _speedToStop);
                yield return new WaitForEndOfFrame();
                StartCoroutine(ChangeVolumeInTime(_audioSourceToStop, _speedToStop, _toNoneVolume));
            }
        }
    }
    /// <summary>
    /// Plays a random sound of the playernear sound collection
    /// </summary>
    public void PassNearPlaySound()
    {
        SoundManager.Instance.Play2DSound(sounds.passNear[UnityEngine.Random.Range(0, sounds.passNear.Length)], UnityEngine.Random.Range(0.8f, 1.3f), 0f, 1f);
    }
    /// <summary>
    /// Change the color of the robot smothly
    /// </summary>
    /// <param name="_colorToChange">Color to change to</param>
    public void ChangeColor(Color _colorToChange)
    {
        if(_colorToChange == Color.white)
        {
            colorToChangeTo = originalColor;
        }
        else
        {
            colorToChangeTo = _colorToChange;
        }
        changeColorEnable = true;
    }
    /// <summary>
    /// Enables the color
    /// </summary>
    /// <param name="_enable">If the shadow is enabled</param>
    public void ToggleShadow(bool _enable)
    {
        shadow.SetActive(_enable);
    }
    public void ResetCollisionsLeft()
    {
        _numberOfCollisionsLeft = maxnumberOfCollisionsLeft;
    }
    [Serializable]
    public class RobotSpecs
    {
        /// <summary>
        /// Animator speed a range value
        /// </summary>
        public MinMax animatorSpeed;
        /// <summary>
        /// Flies down speed a range value
        /// </summary>
        public MinMax flightSpeedDown;
        /// <summary>
        /// Straight flight speed a range value
        /// </summary>
		public MinMax flightStraightSpeed;
        public float weaponDamage = 10;
        public float flightmanoeuvrability = 3;
        public float shieldActiveTime;
        public float shieldCooldown;
        public float damageDifficultyModifier = 2;
        public int maxAutoShieldCharges;
        public int maxAutoShootCharges;
        /// <summary>
        /// Maximum charges of a found extra
        /// </summary>
        public int maxAutoArmorCharges;
        public int currentAutoShieldCharges;
        public int currentAutoShootCharges;
        public int currentAutoArmorCharges;
        /// <summary>
        /// Magnetic Time
        /// </summary>
        public float magneticFieldTime;
        /// <summary>
        /// Magnetic field size
        /// </summary>
        public float magneticFieldSize;
        /// <summary>
        /// How much the ahead start will lasts?
        /// </summary>
        public float aheadStartAfterburnerTime;
        /// <summary>
        /// How much the afterburner will lasts
        /// </summary>
        public float afterBurnerTime;
        /// <summary>
        /// Time due to remove powers [deprecated]
        /// </summary>
        public float timeToRemovePower;
        /// <summary>
        /// Power comsumption
        /// </summary>
        public float powerConsumption;
        /// <summary>
        /// Power
        /// </summary>
        public float maxEnergy;
        /// <summary>
        /// Special item probability
        /// </summary>
        public float specialItemProbability;
        /// <summary>
        /// Ammount of life to add when picking an item
        /// </summary>
        public float itemToLifeMultiplier;
        /// <summary>
        /// How much to convert the bot speed to life?
        /// </summary>
        public float cineticGenerator;
        /// <summary>
        /// Time of overdrive mode when bot has collisioned but on-power
        /// </summary>
        public float timeToLiveWithoutEnergy;
        /// <summary>
        /// Damage to substract when collisioned with an obstacle
        /// </summary>
        public MinMax energyLossOnObstacleHit;
        /// <summary>
        /// How much the armor will reduce damage?
        /// </summary>
        public float damageReductionMultiplier;
        /// <summary>
        /// How much radius enemies will have to shoot at correct direction
        /// </summary>
        public float enemyColliderRadius;
        /// <summary>
        /// Quote of revive for the game
        /// </summary>
        public int reviveCost;
        /// <summary>
        /// How much the revive cost will increase on each family revive
        /// </summary>
        public int reviveCostMultiplierOnRetry;
        /// <summary>
        /// How much will reduce the cost based on nanomachines upgrade
        /// </summary>
        public int reviveCostReduction;
    }
    [Serializable]
    public class RobotAudioClips
    {
        public AudioClip running;
        public AudioClip action;
        public AudioClip hardLanding;
        public AudioClip softLanding;
        public AudioClip actionReady;
        public AudioClip flyStart;
        public AudioClip flyLoop;
        public AudioClip flyEnd;
        public AudioClip footStep;
        public AudioClip sliding;
        public AudioClip airDrag;
        public AudioClip botExplode;
        public AudioClip obstacleExplosion;
        public AudioClip obstacleRay;
        public AudioClip enableShield;
        public AudioClip targetSelected;
        public AudioClip[] passNear;
        public AudioClip reviveSound;
        public AudioClip energyWarning;
    }
    [Serializable]
    public class RobotParticleSistems
    {
        public GameObject hitFloor;
        public GameObject muzzleFlash;
        public GameObject weaponHitObject;
        public GameObject deadExplosion;
        public ParticleSystem afterBurner;
        public ParticleSystem airBrake;
        public ParticleSystem sparks;
        public ParticleSystem pickupEnergy;
        public ParticleSystem reviveParticles;
        public GameObject autoArmor;
        public GameObject magneticField;
        public ParticleSystem[] highJumpParticles;
    }
    public enum CHARACTER_STATES
    {
        Running,
        OnAction,
        Dead,
        Idle,
        Flying,
    }
    /// <summary>
    /// This line to change the Text name of Easter Egg
    /// </summary>
    private void ChangeCanvasNumber(bool active) {
        canvasNumber.SetActive(active);
    }
}
