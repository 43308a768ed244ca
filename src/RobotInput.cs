/*
 * Turns touch input into runner actions and hands them to RunbotPlayer. Each frame it drives a
 * virtual joystick from the drag, classifies a swipe by angle into an ActionTypes direction, and
 * treats short releases or touches on enemies as taps. A swipe is stored and retried every frame
 * for maxTimeToStoreInput seconds until PlayerAction accepts it, and then OnActionEvent fires.
 * singleAvailibleAction can narrow input to one action, and an optional trail on the HUD camera
 * follows the finger.
 */
using UnityEngine;

public class RobotInput : MonoBehaviour 
{

    public AnimationCurve acceleromterSensitiviy;

    const float VALID_GESTURE_TIME = 0.8f;
    /// <summary>
    /// Swipe length is compared squared and in viewport units: 0.0004 means a drag of 0.02 of the
    /// viewport, and the phone value about 0.027. Awake picks the phone value when IsScreenSmall is
    /// true.
    /// </summary>
    const float VALID_GESTURE_DISTANCE_TABLET = 0.0004f;
    const float VALID_GESTURE_DISTANCE_PHONE = 0.00075f;
    const float EXTRA_GESTURE_MARGIN_TABLET = 0.0002f;
    const float EXTRA_GESTURE_MARGIN_PHONE = 0.0004f;

    /// <summary>
    /// Multiplies the squared threshold in the drone shooting zone, so a swipe there must be 5
    /// times longer before it counts.
    /// </summary>
    const float VALID_GESTURE_DISTANCE_MODIFIER = 25f;
    
	public ActionTypes.ACTIONS singleAvailibleAction = ActionTypes.ACTIONS.None;
    public float gestureMargin = 5f; // In degrees
    /// <summary>
    /// Degrees from horizontal that split up/down swipes from side swipes. Awake turns it into four
    /// boundaries; 45 gives 45, 135, 225 and 315.
    /// </summary>
    public float angleForSideGesture = 45f;
    public TrailRenderer gesturesTrail;

    private float firstQuadrantMargin;
    private float secondQuadrantMargin;
    private float thirdQuadrantMargin;
    private float fourthQuadrantMargin;

    public delegate void ActionHandler(ActionTypes.ACTIONS _action);
	public event ActionHandler OnActionEvent;

    float maxTimeToStoreInput = 0.5f; // Time to wait for intended action after the gesture has ended
    float lastInputTime = -1;

	ActionTypes.ACTIONS storedAction;
	ActionTypes.ACTIONS fakeStoredAction;

	RunbotPlayer runbotPlayer;
    RunBotController runBotController;

	Vector2 lastMousePosition;
	Vector2 currentMousePosition = default(Vector2);
	Vector2 gestureVector = default(Vector2);

	float timeWhenTouch;

    /// <summary>
    /// Static, so it is shared by all instances; the last Awake to run decides its value.
    /// </summary>
    static float validGestureDistanceChoosen;

    float gestureUmbral;

    float aspectRationAngleModifier = 1.0f;

    Vector2 centerInitial;
    int lastFrameTouchCount;
    int currentTouchCount;
    bool enableStoreAction;

	void Awake()
	{
		singleAvailibleAction = ActionTypes.ACTIONS.None;
		
		runbotPlayer = GetComponent<RunbotPlayer>();	
        runBotController = GetComponent<RunBotController>();

		storedAction = ActionTypes.ACTIONS.None;
		fakeStoredAction = ActionTypes.ACTIONS.None;

		myCamera = Camera.main;

		validGestureDistanceChoosen = VALID_GESTURE_DISTANCE_TABLET;

        if (Blackboard.Instance.IsScreenSmall())
        {
            validGestureDistanceChoosen = VALID_GESTURE_DISTANCE_PHONE;
        }
        aspectRationAngleModifier = (float)Screen.width / Screen.height;

        firstQuadrantMargin = angleForSideGesture;
        secondQuadrantMargin = 180.0f - angleForSideGesture;
        thirdQuadrantMargin = 180.0f + angleForSideGesture;
        fourthQuadrantMargin = 360.0f - angleForSideGesture;
	}

    /// <summary>
    /// Set once PlayerAction accepts the stored swipe, blocking further retries until a new touch
    /// begins.
    /// </summary>
    private bool hasMadeAction;
    private bool hasMoved;

    private Camera myCamera;

    private bool isShootingEnemy;
    /// <summary>
    /// Marks a touch that already fired at an enemy, so its release does not add a second tap.
    /// </summary>
    private bool hasShootEnemy;
    private int deviceOrientationModifier = 1;

	void Update()
    {
        // Input is ignored while paused, while not running, or during the head-start afterburner,
        // unless the tutorial is showing.
        if (GameMode.Instance.IsPaused || GameMode.Instance.gameState != GameMode.GAME_STATE.RUNNING || runbotPlayer.robotSpecs.aheadStartAfterburnerTime > 0)
        {
            if (!Blackboard.Instance.showTutorial)
            {
                return;
            }
        }

        currentTouchCount = Input.touchCount;

        // Virtual joystick: the offset from where the touch began is clamped to 10% of screen
        // height and scaled to -1..1. On a 1000 px high screen, a 50 px drag right gives
        // horizontalAxis 0.5. The first moving or stationary touch drives it, and the loop stops
        // there.
        foreach (Touch _touch in Input.touches)
        {
            if (_touch.phase == TouchPhase.Began)
            {
                centerInitial = _touch.position;
            }
            else if (_touch.phase == TouchPhase.Moved || _touch.phase == TouchPhase.Stationary)
            {
                Touch _tacto = _touch;
                float radio = Screen.height * 0.1f;
                Vector2 direccionClamp = Vector2.ClampMagnitude(_tacto.position - centerInitial, radio);

                direccionClamp /= radio;

                runBotController.horizontalAxis = direccionClamp.x;
                runBotController.verticalAxis = direccionClamp.y;

                break;
            }
        }
		
		if( currentTouchCount > 0 && lastFrameTouchCount == 0 ) // If there is at least one touch point but there were no touches in the last frame...
		{		
            // Start of a gesture: stored actions are cleared and the start point is anchored. A
            // touch on an enemy fires a tap at once and skips the swipe branch for this frame.
            storedAction = ActionTypes.ACTIONS.None;
			fakeStoredAction = ActionTypes.ACTIONS.None;

			currentMousePosition = myCamera.ScreenToViewportPoint( Input.GetTouch( 0 ).position );
			gestureVector = Vector3.zero;
			lastMousePosition = currentMousePosition;
			
			hasMoved = false;
            hasMadeAction = false;

            isShootingEnemy = CheckCollisionWithEnemy();
            
            if (isShootingEnemy)
            {
                hasShootEnemy = true;
                DoTap();
            }
		}
        if (currentTouchCount > 0 && !hasMoved && !isShootingEnemy) // There still are touches
		{
            // lastMousePosition is only set when the touch begins, so the vector grows from the
            // start point instead of from the last frame.
            currentMousePosition = myCamera.ScreenToViewportPoint(Input.GetTouch(0).position);

			gestureVector = currentMousePosition - lastMousePosition;
            // Viewport x spans the width, so scaling by width/height puts both axes in
            // screen-height units and the angle matches the finger's real direction.
            gestureVector.x *= aspectRationAngleModifier;

            float _validGestureMultiplierDistance = 1.0f;
            if (CheckDroneShootingZone(currentMousePosition))
            {
                _validGestureMultiplierDistance = VALID_GESTURE_DISTANCE_MODIFIER;
            }

            DrawGesture(Input.mousePosition);
			// Once past the threshold, hasMoved locks the gesture so each touch yields at most one
			// classified action.
			if ( gestureVector.sqrMagnitude > validGestureDistanceChoosen * _validGestureMultiplierDistance)
			{
                if(instantiatedTrailRenderer!=null)
                    instantiatedTrailRenderer.enabled = true;
                
                hasMoved = true;

                float angle = BravoMaths.ContAngle(Vector3.right, gestureVector, Vector3.forward);
				
                // Example bands with angleForSideGesture 45 and gestureMargin 5: 230–310 Down,
                // 220–225 DownLeftSide, 225–230 DownLeftSlide, 310–315 DownRightSlide, 315–320
                // DownRightSide, 50–130 Up, 140–220 Left, 130–135 UpLeftJump, 135–140 UpLeftSide,
                // 40–45 UpRightSide, 45–50 UpRightJump. Anything else, including 0–40 and 320–360,
                // is Right.
                if (angle >= thirdQuadrantMargin + gestureMargin && angle <= fourthQuadrantMargin - gestureMargin)
				{
                    StoreAction(ActionTypes.ACTIONS.Down);
                }
                else if (angle > thirdQuadrantMargin - gestureMargin && angle <= thirdQuadrantMargin)
                {
                    StoreAction(ActionTypes.ACTIONS.DownLeftSide);
                }
				else if ( angle > thirdQuadrantMargin && angle <= thirdQuadrantMargin + gestureMargin)
				{
                    StoreAction(ActionTypes.ACTIONS.DownLeftSlide);
				}
                else if (angle > fourthQuadrantMargin - gestureMargin && angle <= fourthQuadrantMargin)
                {
                    StoreAction(ActionTypes.ACTIONS.DownRightSlide);
                }
                else if (angle > fourthQuadrantMargin && angle <= fourthQuadrantMargin + gestureMargin)
                {
                    StoreAction(ActionTypes.ACTIONS.DownRightSide);
                }
				else if ( angle > firstQuadrantMargin + gestureMargin && angle <= secondQuadrantMargin - gestureMargin) 
				{
                    StoreAction(ActionTypes.ACTIONS.Up);
				} 
                else if (angle > secondQuadrantMargin + gestureMargin && angle <= thirdQuadrantMargin - gestureMargin)
                {
                    StoreAction(ActionTypes.ACTIONS.Left);
                }
                else if (angle > secondQuadrantMargin - gestureMargin && angle <= secondQuadrantMargin)
                {
                    StoreAction(ActionTypes.ACTIONS.UpLeftJump);
                }
                else if (angle > secondQuadrantMargin && angle <= secondQuadrantMargin + gestureMargin)
                {
                    StoreAction(ActionTypes.ACTIONS.UpLeftSide);
                }
                else if (angle > firstQuadrantMargin - gestureMargin && angle <= firstQuadrantMargin)
                {
                    StoreAction(ActionTypes.ACTIONS.UpRightSide);
                }
                else if (angle > firstQuadrantMargin && angle <= firstQuadrantMargin + gestureMargin)
                {
                    StoreAction(ActionTypes.ACTIONS.UpRightJump);
                }
                else
                {
                    StoreAction(ActionTypes.ACTIONS.Right);
                }
			}
		}
        else
        {
            // Runs with no touches, after a swipe was classified, or on a touch that began on an
            // enemy. Clearing isShootingEnemy lets such a touch enter swipe detection from the
            // next frame.
            isShootingEnemy = false;
            ResetGesture();
        }

        // Tap on release needs: one touch last frame, none now, no classified swipe, and more than
        // 2 s since level load. The unscaled threshold is used here, so in the drone zone a drag
        // between the normal and enlarged thresholds gives neither a swipe nor a tap.
        if (Time.timeSinceLevelLoad > 2 && currentTouchCount == 0 && lastFrameTouchCount == 1 && !hasMoved)
        {
            hasMadeAction = false;

            if (gestureVector.sqrMagnitude < validGestureDistanceChoosen && !hasShootEnemy)
            {
                DoTap();
            }
            hasShootEnemy = false;
		}
        
        // Must be saved after the begin and release checks, which both read last frame's count.
        lastFrameTouchCount = currentTouchCount;

		// Store input for a while until the player acts. If it doesn't at all, delete it at the end of the time.
        if (Time.timeSinceLevelLoad < lastInputTime + maxTimeToStoreInput && storedAction != ActionTypes.ACTIONS.None && !hasMadeAction)
		{
				{
                    if (runbotPlayer.PlayerAction(storedAction)) // Returns false if the player has not completed any action (useful for the tutorial)
                    {
                        lastInputTime = float.MinValue;
                        hasMadeAction = true;

                        if (OnActionEvent != null)
                        {
                            OnActionEvent(storedAction);
                        }
                    }
				}
		}
	}
	
	
	bool StoreAction( ActionTypes.ACTIONS _actionToStore )
	{
		// Any action passes when singleAvailibleAction is None, otherwise only the matching one; a
		// rejected action leaves storedAction and lastInputTime untouched.
		if ( singleAvailibleAction == ActionTypes.ACTIONS.None || ( singleAvailibleAction != ActionTypes.ACTIONS.None && _actionToStore == singleAvailibleAction) )
		{
			storedAction = _actionToStore;
			
			// Select the fake stored action in the tutorial
			
			switch ( _actionToStore )
			{
                // fakeStoredAction collapses each variant to one of the four base directions:
                // Slide variants go to Down, Jump variants to Up, and Side variants to Left or
                // Right.
                case ActionTypes.ACTIONS.Down:
                case ActionTypes.ACTIONS.DownRightSlide:
                case ActionTypes.ACTIONS.DownLeftSlide:
				{
                    fakeStoredAction = ActionTypes.ACTIONS.Down;
                    break;
				}
                case ActionTypes.ACTIONS.Up:
                case ActionTypes.ACTIONS.UpLeftJump:
                case ActionTypes.ACTIONS.UpRightJump:
				{
                    fakeStoredAction = ActionTypes.ACTIONS.Up;
                    break;
				}
                case ActionTypes.ACTIONS.Left:
                case ActionTypes.ACTIONS.UpLeftSide:
                case ActionTypes.ACTIONS.DownLeftSide:
				{
                    fakeStoredAction = ActionTypes.ACTIONS.Left;
                    break;
				}
                case ActionTypes.ACTIONS.Right:
                case ActionTypes.ACTIONS.UpRightSide:
                case ActionTypes.ACTIONS.DownRightSide:
				{
                    fakeStoredAction = ActionTypes.ACTIONS.Right;
                    break;
				}

			}
			// Opens the retry window that Update checks against maxTimeToStoreInput.
			lastInputTime = Time.timeSinceLevelLoad; 

			return true;
		}
		return false;
	}

    private bool CheckDroneShootingZone(Vector2 _screnPosition)
    {
        // In viewport coordinates the zone is the top 40% of the screen minus its right 10%, and
        // it counts only while enemies are on screen.
        if (EnemiesManager.Instance.ThereAreEnemiesInTheScreen() && _screnPosition.x < 0.9f && _screnPosition.y > 0.6f)
        {
            return true;
        }
        return false;
    }

    #region DRAWING GESTURE

    private TrailRenderer instantiatedTrailRenderer;

    /// <summary>
    /// Created at most once per gesture, and only when Blackboard enables trails. It starts
    /// disabled, and Update enables it once the swipe passes the threshold.
    /// </summary>
    private void CreateGestureTrail(Vector3 _position)
    {
        if (!Blackboard.Instance.enableGesturesTrail)
        {
            return;
        }

        if (instantiatedTrailRenderer == null)
        {
            Vector3 _screenGesturePosition = myCamera.ScreenToViewportPoint(_position);
            Camera _hudCamera = GameObject.FindWithTag("HudCamera").GetComponent<Camera>();

            // Maps the screen point through viewport space to the HUD camera, then shifts it 100
            // units along world forward.
            Vector3 _destinationPosition = _hudCamera.ViewportToWorldPoint(_screenGesturePosition) + (Vector3.forward * 100);

            instantiatedTrailRenderer = Instantiate(gesturesTrail, _destinationPosition, Quaternion.identity) as TrailRenderer;
            instantiatedTrailRenderer.GetComponent<TrailRenderer>().enabled = false;
        }
    }

    private void DrawGesture(Vector3 _position)
    {
        CreateGestureTrail(_position);

        if (instantiatedTrailRenderer != null)
        {
            Vector3 _screenGesturePosition = myCamera.ScreenToViewportPoint(_position);
            Camera _hudCamera = GameObject.FindWithTag("HudCamera").GetComponent<Camera>();

            Vector3 _destinationPosition = _hudCamera.ViewportToWorldPoint(_screenGesturePosition) + (Vector3.forward * 100);
            instantiatedTrailRenderer.transform.position = _destinationPosition;
        }
    }

    private void ResetGesture()
    {
        if (instantiatedTrailRenderer != null)
        {
            // Destroying after the trail's own time lets the stroke fade; clearing the reference
            // lets the next gesture create a fresh trail.
            Destroy(instantiatedTrailRenderer.gameObject, instantiatedTrailRenderer.time);
            instantiatedTrailRenderer = null;
        }
    }

    public void ObstacleActionDone()
    {
        if (instantiatedTrailRenderer != null)
        {
            instantiatedTrailRenderer.GetComponent<TrailRenderer>().material.color = Color.green;
        }
    }

    #endregion

    private void DoTap()
    {
		// Taps follow the same single-action rule but skip the store-and-retry window, and they
		// clear any stored swipe so it is not replayed.
		if ( singleAvailibleAction == ActionTypes.ACTIONS.None || singleAvailibleAction == ActionTypes.ACTIONS.Tap )
		{
            ResetGesture();

            runbotPlayer.PlayerAction(ActionTypes.ACTIONS.Tap);
		
			if (OnActionEvent != null) 
			{
				OnActionEvent(ActionTypes.ACTIONS.Tap);
			}
			
			storedAction = ActionTypes.ACTIONS.None;
			fakeStoredAction = ActionTypes.ACTIONS.None;
		}
	}

    private bool CheckCollisionWithEnemy()
    {
        bool _hasHited = false;
        Ray Ray = new Ray();
        Ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit = new RaycastHit();

        // The ray ignores the Player, Floor, Shield and Obstacle layers, so within 90 units it can
        // reach an Enemy-tagged collider behind them.
        int _myMask = ~(1 << LayerMask.NameToLayer("Player") | 1 << LayerMask.NameToLayer("Floor") | 1 << LayerMask.NameToLayer("Shield") | 1 << LayerMask.NameToLayer("Obstacle"));

        if (Physics.Raycast(Ray, out hit, 90, _myMask))
        {
            if (hit.collider.CompareTag("Enemy"))
            {
            _hasHited = true;
            }
        }
        

        return _hasHited;
        
    }
}
