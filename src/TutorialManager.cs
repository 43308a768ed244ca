/*
 * Runs an in-game tutorial by restricting RobotInput to a single allowed action and slowing time.
 * Start subscribes to input and counts attempts only when Blackboard says to show the tutorial;
 * otherwise the component disables itself. Public step methods position a swipe prompt and call
 * ConfigureAction. A matching input in OnInputAction, a finished Chronometer, or ShieldPressed
 * then calls Reset to restore normal time and block input again. Update drives the prompt
 * animation in real time and handles the flying step's timing. When the player goes from Flying to
 * Running, Update ends the tutorial, restores upgrade stats and saves.
 */
using UnityEngine;
using System.Collections.Generic;
using GameAnalyticsSDK;

public class TutorialManager : MonoBehaviour
{
    public RobotInput robotInput;
    public RunbotPlayer runbotPlayer;
    public GameObject slideTutorial;
    private float lastRealTime = 0.0f;

    private ActionTypes.ACTIONS availibleAction = ActionTypes.ACTIONS.None;
    /// <summary>
    /// Awake sets the singleton and OnDestroy clears it; if several instances exist, the last one
    /// to wake wins.
    /// </summary>
    public static TutorialManager Instance { get; private set; }
    private void Awake() { Instance = this; }
    private void OnDestroy() { Instance = null; }
    private bool acelerometerState = false;
    private bool vertical = false, horizontal = false;
    private float acelerometerTime = 0f;
    private bool youPlayState = false;
    private bool _GAFinished = false;
    private RunbotPlayer.CHARACTER_STATES previousState;
    private float batteriesTutorialActiveTime = 0;
    private bool tutoFinish = false;
    Tween acelerometerTween;
    public PowerUp.POWERUP_TYPE powType;
    public TutorialElement pow;
    public TutorialElement card;
    public Animator hudPlayer;
    void Start()
    {
        if (Blackboard.Instance.showTutorial)
        {
            // Blocks all gameplay input until a step allows a single action.
            robotInput.singleAvailibleAction = ActionTypes.ACTIONS.IgnoreAll;
            robotInput.OnActionEvent += OnInputAction;
            // The counter persists in PlayerPrefs and starts from 0 when the key is missing. The
            // first run therefore sends "Tutorial:Game:01", and the tenth sends
            // "Tutorial:Game:010".
            var _numberTryTutorial = PlayerPrefs.GetInt("tutorialTry");
            _numberTryTutorial++;
            PlayerPrefs.SetInt("tutorialTry", _numberTryTutorial);

            GameAnalytics.NewDesignEvent("Tutorial:Game:0" + _numberTryTutorial);
        }
        else
        {
            enabled = false;
        }
    }

    public void TutorialSlideUp()
    {
        slideTutorial.gameObject.SetActive(true);
        // Each slide step resets slideTutorial's rotation to identity before rotating it, so its
        // rotations do not add up. handArrow is rotated relative to its current angle, so its
        // final angle depends on earlier steps.
        slideTutorial.transform.localPosition = Vector3.down * 200 + Vector3.forward * 200;
        slideTutorial.transform.localRotation = Quaternion.identity;
        handArrow.transform.Rotate(new Vector3(0, 0, -180));
        ConfigureAction(ActionTypes.ACTIONS.Up);

        GameAnalytics.NewDesignEvent("Tutorial:Game:4");
    }

    public void TutorialSlideDowm()
    {

        slideTutorial.gameObject.SetActive(true);
        slideTutorial.transform.localPosition = Vector3.up * 440 + Vector3.forward * 200;
        slideTutorial.transform.localRotation = Quaternion.identity;
        slideTutorial.transform.Rotate(Vector3.forward * 180);
        handArrow.transform.Rotate(new Vector3(0, 0, 180));
        ConfigureAction(ActionTypes.ACTIONS.Down);

        GameAnalytics.NewDesignEvent("Tutorial:Game:3");
    }

    public void TutorialSlideLeft()
    {
        slideTutorial.gameObject.SetActive(true);
        slideTutorial.transform.localPosition = Vector3.right * 300 + Vector3.forward * 200;
        slideTutorial.transform.localRotation = Quaternion.identity;
        slideTutorial.transform.Rotate(Vector3.forward * 90);
        handArrow.transform.Rotate(new Vector3(0, 0, -90));
        ConfigureAction(ActionTypes.ACTIONS.Left);

        // Unlike the other slide steps, this one sends its analytics event only while showTutorial
        // is still set.
        if (Blackboard.Instance.showTutorial)
        {
            GameAnalytics.NewDesignEvent("Tutorial:Game:5");
        }

    }

    public void TutorialSlideRight()
    {
        slideTutorial.gameObject.SetActive(true);
        slideTutorial.transform.localPosition = Vector3.left * 300 + Vector3.forward * 200;
        slideTutorial.transform.localRotation = Quaternion.identity;
        slideTutorial.transform.Rotate(Vector3.forward * 270);
        handArrow.transform.Rotate(new Vector3(0, 0, 180));

        ConfigureAction(ActionTypes.ACTIONS.Right);
        GameAnalytics.NewDesignEvent("Tutorial:Game:6");
    }

    public void TutorialShield()
    {
        // Sets the allowed action to None, the same value Update writes when the tutorial ends.
        robotInput.singleAvailibleAction = ActionTypes.ACTIONS.None;
    }

    void ShieldPressed(InputManager.TouchCollision _collisionInfo)
    {
        // Unsubscribing first makes this handler run only once per subscription.
        GameHud.Instance.shield.onTouchUp -= ShieldPressed;
        // Reset restores timeScale to 1 before the 4.5-second Invoke, which counts in scaled time.
        Reset();
        Invoke("TutorialShoot", 4.5f);
    }

    public void TutorialDestroyableWall()
    {

        // Requires a DestroyableWallSingle in the scene; otherwise wall is null.
        DestroyableWallSingle wall = FindObjectOfType(typeof(DestroyableWallSingle)) as DestroyableWallSingle;
        Vector3 destroyPoint = Camera.main.WorldToViewportPoint(wall.transform.position + Vector3.up * 1.2f);

        // Moves the player to the center path before blocking input.
        robotInput.transform.GetComponent<RunBotController>().ChangePathState(GameMode.RUNNING_PATHS.Center);

        robotInput.singleAvailibleAction = ActionTypes.ACTIONS.IgnoreAll;
    }

    void TapOnDestroyableWall(InputManager.TouchCollision _collisionInfo)
    {
        GameObject.FindGameObjectWithTag("Player").GetComponent<RunBotController>().Shoot();

        DestroyableWallSingle wall = FindObjectOfType(typeof(DestroyableWallSingle)) as DestroyableWallSingle;
        // The mine is killed only if it is not already dying, so the kill is not triggered twice;
        // this object is passed as the killer.
        if (!wall.mine1.IsDiying())
        {
            wall.Mine1Killed(gameObject);
        }
        Reset();
    }

    public void TutorialAcelerometer()
    {
        // God mode stays on through the flying step and is cleared in Update's ending block.
        Blackboard.Instance.godMode = true;
        acelerometerState = true;
        RunBotController player = GameObject.FindGameObjectWithTag("Player").GetComponent<RunBotController>();
        player.horizontalAxis = 0;
        player.verticalAxis = 0;
        // The start is recorded in real time because the next line stops scaled time completely.
        acelerometerTime = Time.realtimeSinceStartup;
        Time.timeScale = 0.0f;

        GameAnalytics.NewDesignEvent("Tutorial:Game:10");
        flyTutorial.SetActive(true);
        MoneyPauseGamePlay.instance.gameObject.SetActive(false);
        flyTutorial.GetComponentInChildren<Animator>().Play("OpenTutorial");
        Blackboard.Instance.saveData.firstFlyingTutorial = false;
    }

    public void SetTutorialFinish()
    {
        // Update reads this flag to restart time and close the flying prompt.
        tutoFinish = true;
        MoneyPauseGamePlay.instance.gameObject.SetActive(true);
    }

    public void PassiveTutorialBoth()
    {
        GameHud.Instance.DisableAllPasiveArrows();
        GameHud.Instance.TogglePasiveLeft(true);
        GameHud.Instance.TogglePasiveRight(true);
    }

    public void PassiveTutorialLeft()
    {
        GameHud.Instance.DisableAllPasiveArrows();
        GameHud.Instance.TogglePasiveLeft(true);
    }
    public void PassiveTutorialRight()
    {
        GameHud.Instance.DisableAllPasiveArrows();
        GameHud.Instance.TogglePasiveRight(true);
    }

    public void PassiveTutorialDown()
    {
        GameHud.Instance.DisableAllPasiveArrows();
        GameHud.Instance.TogglePasiveDown(true);
    }
    public void PassiveTutorialUp()
    {
        GameHud.Instance.DisableAllPasiveArrows();
        GameHud.Instance.TogglePasiveUp(true);
    }

    void DelayedResetTutorialBatteries()
    {
        // Reset restores normal time first, so the 2-second Invoke runs at timeScale 1.
        Reset();
        Invoke("Delayed2DisableTutorialBatteries", 2f);
    }

    void Update()
    {
        if (Blackboard.Instance.saveData.firstFlyingTutorial == true && runbotPlayer.currentState == RunbotPlayer.CHARACTER_STATES.Flying)
        {
        }

        if (slideTutorial.gameObject.activeSelf)
        {
            // The prompt clip is stepped by hand because it is shown while the game is nearly
            // frozen.
            AnimationState state = slideTutorial.GetComponent<Animation>()["AniCirculoTutorial"];
            UpdateAnimation(state);
        }
        if (acelerometerState)
        {
            RunBotController player = GameObject.FindGameObjectWithTag("Player").GetComponent<RunBotController>();
            if (Mathf.Abs(player.horizontalAxis) > 0.03f) horizontal = true;
            if (Mathf.Abs(player.verticalAxis) > 0.03f) vertical = true;

            // This block repeats until _GAFinished is set, which happens only on a pass where
            // flyTutorial is still active.
            if (tutoFinish && !_GAFinished)
            {

                Time.timeScale = 1f;
                if (flyTutorial.activeSelf)
                {
                    flyTutorial.GetComponentInChildren<Animator>().speed = 1f;
                    _GAFinished = true;

                }
                flyTutorial.SetActive(false);

                GameAnalytics.NewDesignEvent("Tutorial:Game:11");
                Debug.Log("GA TUTORIAL FINALIZADO");
            }

            // The flying state clears once time runs at 1 again and 7 real seconds have passed
            // since TutorialAcelerometer. For example, finishing at 3 seconds hides the prompt at
            // once, and the state clears at 7 seconds.
            if (Time.timeScale == 1 && Time.realtimeSinceStartup - acelerometerTime > 7)
            {
                if (flyTutorial.activeSelf)
                {
                    flyTutorial.GetComponentInChildren<Animator>().speed = 1f;
                }
                flyTutorial.SetActive(false);
                acelerometerState = false;
            }
        }


        // previousState holds the last frame's state, written at the end of Update, so this
        // detects the Flying-to-Running transition exactly once.
        if (previousState == RunbotPlayer.CHARACTER_STATES.Flying && runbotPlayer.currentState == RunbotPlayer.CHARACTER_STATES.Running)
        {
            youPlayState = true;
            Blackboard.Instance.showTutorial = false;
        }

        if (youPlayState)
        {
            Blackboard.Instance.godMode = false;
            Time.timeScale = 1;
            youPlayState = false;
            // Disabling the component stops Update, so this ending block runs only once.
            enabled = false;
            robotInput.singleAvailibleAction = ActionTypes.ACTIONS.None;

            if (!Blackboard.Instance.demoVersion)
            {
                // Demo builds keep their current power consumption; other builds take it from the
                // upgrade level.
                GameMode.Instance.runbotPlayer.robotSpecs.powerConsumption = Blackboard.Instance.GetComponent<RobotUpgradesDefinition>().GetAttributeLevelData(RunbotSaveGame.ROBOT_UPGRADES.EnergyPowerCore).improvement;
            }

            GameMode.Instance.runbotPlayer.robotSpecs.shieldActiveTime = Blackboard.Instance.GetComponent<RobotUpgradesDefinition>().GetAttributeLevelData(RunbotSaveGame.ROBOT_UPGRADES.DefenseShieldCapacitor).improvement;
            // Specs and power are set before InitializeBars, so the HUD bars are built from the
            // restored values.
            GameMode.Instance.runbotPlayer.AddPower(99999);
            GameMode.Instance.runbotPlayer.ResetCollisionsLeft();
            GameMode.Instance.hudGameplay.InitializeBars();
            slideTutorial.transform.localPosition = Vector3.down * 200 + Vector3.forward * 200;
            slideTutorial.transform.localRotation = Quaternion.identity;
            handArrow.transform.Rotate(new Vector3(0, 0, -90));
            Blackboard.Instance.saveData.showTutorialsaved = false;
            Blackboard.Instance.SaveGame();
            flyTutorial.SetActive(false);
            GameAnalytics.NewDesignEvent("Tutorial:Game:13");
        }
        previousState = runbotPlayer.currentState;
    }

    public void ChronometerHandle(float _timeToGo, float _timeScale)
    {
        StartCoroutine(Chronometer(_timeToGo, _timeScale));
    }

    /// <summary>
    /// Counts frames, not seconds: each frame subtracts _timeScale. For example, 3 with 0.5 takes 6
    /// frames before Reset, whatever Time.timeScale is.
    /// </summary>
    System.Collections.IEnumerator Chronometer(float _timeToGo, float _timeScale)
    {

        while (_timeToGo > 0)
        {
            _timeToGo -= _timeScale;
            yield return null;
        }

        Reset();
    }

    void UpdateAnimation(AnimationState _state)
    {
        _state.weight = 1;
        _state.enabled = true;
        // Advances by real elapsed time and wraps to 0 at the clip's end, dropping any remainder
        // instead of carrying it over.
        _state.time += Time.realtimeSinceStartup - lastRealTime;
        if (_state.time >= _state.length) _state.time = 0;
        lastRealTime = Time.realtimeSinceStartup;
    }

    public GameObject flyTutorial;
    public GameObject handArrow;

    void ConfigureAction(ActionTypes.ACTIONS _action)
    {
        availibleAction = _action;
        robotInput.singleAvailibleAction = availibleAction;
        // Slows the game almost to a stop while the prompt waits; Reset sets timeScale back to 1.
        Time.timeScale = 0.00001f;

    }

    void OnInputAction(ActionTypes.ACTIONS _action)
    {
        // Any other action is ignored, and the prompt stays up.
        if (_action == availibleAction)
            Reset();
    }

    void Reset()
    {
        availibleAction = ActionTypes.ACTIONS.None;
        // Returns to IgnoreAll rather than None, so input stays blocked between steps.
        robotInput.singleAvailibleAction = ActionTypes.ACTIONS.IgnoreAll;
        Time.timeScale = 1;
        slideTutorial.gameObject.SetActive(false);

    }
}

/// <summary>
/// Serializable pair of a string key and an int quantity, used as the type of the pow and card
/// fields.
/// </summary>
[System.Serializable]
public class TutorialElement
{
    public string keyModule;
    public int quantity;
}
