/*
 * Moves the robot along the track: it runs forward along the game direction on one of three lanes
 * around the center rail, changes lane, jumps, slides, jumps down, turns at corners, falls, flies
 * and lands, and drives the Animator's parameters. It sits on the "Player" object beside
 * RunbotPlayer, which calls it for each action and whose state it moves between Running, OnAction
 * and Flying as the actions start and end.
 */
using UnityEngine;

public class RunBotController : MonoBehaviour
{
    /// <summary>
    /// Running pace in meters per second at animator speed 1
    /// </summary>
    public float runSpeed = 9f;
    /// <summary>
    /// Lane width used when the ModulesManager gives none
    /// </summary>
    public float defaultLaneWidth = 1.6f;
    /// <summary>
    /// Time to move from one lane to the next one at animator speed 1
    /// </summary>
    public float laneChangeTime = 0.25f;
    /// <summary>
    /// Gravity of the jumps and falls (m/s2) at animator speed 1
    /// </summary>
    public float gravity = 25f;
    /// <summary>
    /// Highest step the robot climbs while running, and lowest drop it follows without falling
    /// </summary>
    public float stepUp = 0.6f;
    public float stepDown = 0.3f;
    /// <summary>
    /// Height the jetpack rises over the floor, and how much the robot goes down when flying down
    /// </summary>
    public float jetpackHeight = 3f;
    public float flyDownDrop = 8f;
    /// <summary>
    /// Speed at which the flight base height goes up or down
    /// </summary>
    public float flightClimbSpeed = 3f;
    /// <summary>
    /// Range of the stick movement while flying, around the flight base height and the center rail
    /// </summary>
    public float flightLowLimit = 1.5f;
    public float flightHighLimit = 2.5f;
    public float flightLateralLimit = 3f;
    /// <summary>
    /// Time in the air without any floor below before the action gives control back
    /// </summary>
    public float maxAirTimeWithoutFloor = 3f;

    /// <summary>
    /// Animator of the robot
    /// </summary>
    [HideInInspector]
    public Animator anim;
    /// <summary>
    /// A point of the rail the lanes are placed around (set to the turn point at corners)
    /// </summary>
    [HideInInspector]
    public Vector3 centerRailPosition;
    /// <summary>
    /// The robot protects its face with its hands (inverse kinematics)
    /// </summary>
    [HideInInspector]
    public bool usingIkHands;
    /// <summary>
    /// Virtual stick axes (-1..1), used to steer while flying
    /// </summary>
    [HideInInspector]
    public float horizontalAxis;
    [HideInInspector]
    public float verticalAxis;

    /// <summary>
    /// Animator speed; it also sets the pace of the run and of the actions
    /// </summary>
    public float animSpeed
    {
        get { return currentAnimSpeed; }
        set
        {
            currentAnimSpeed = value;
            if (anim != null)
            {
                anim.speed = EffectiveAnimSpeed();
            }
        }
    }

    private enum MOVE_STATES
    {
        Running,
        Jumping,
        FreeJumping,
        Sliding,
        Dodging,
        Turning,
        JumpingDown,
        ChangingZone,
        Falling,
        Flying,
        Landing,
    }

    private float currentAnimSpeed = 1f;
    private MOVE_STATES moveState = MOVE_STATES.Running;
    private GameMode.RUNNING_PATHS currentPath = GameMode.RUNNING_PATHS.Center;
    private bool[] blockedPaths = new bool[3];
    private Transform myTransform;
    private RunbotPlayer runbotPlayer;
    private WeaponAbstract weapon;
    private Transform lookTarget;
    private bool stopped;
    private int floorMask;
    // Movement
    private Vector3 direction = Vector3.forward;
    private bool grounded = true;
    private float verticalSpeed;
    private float airTimeWithoutFloor;
    private float actionTime;
    private float forwardSpeedOverride = -1f;
    private float lateralSpeed;
    // Corner
    private bool turnPending;
    private Vector3 turnPoint;
    private Vector3 turnDirection;
    // Flight
    private bool flyingDown;
    private float flightBaseHeight;
    private float flightTargetHeight;
    private float flightOffset;
    private float flightLateral;
    // Jump down and fall: the floor they started on
    private float takeoffHeight;
    private float ikHandsWeight;

    void Awake()
    {
        myTransform = transform;
        anim = GetComponent<Animator>();
        runbotPlayer = GetComponent<RunbotPlayer>();
        weapon = GetComponent<WeaponAbstract>();
        int floorLayer = LayerMask.NameToLayer("Floor");
        floorMask = floorLayer >= 0 ? 1 << floorLayer : Physics.DefaultRaycastLayers;
    }

    void Start()
    {
        Vector3 forward = Flat(myTransform.forward);
        if (forward != Vector3.zero)
        {
            direction = forward;
        }
        centerRailPosition = myTransform.position;
        currentPath = GameMode.RUNNING_PATHS.Center;
        animSpeed = currentAnimSpeed;
    }

    void Update()
    {
        float dt = Time.deltaTime;
        UpdateAnimator();
        if (stopped || dt <= 0f || !CanMove())
        {
            return;
        }

        if (runbotPlayer != null && runbotPlayer.currentState == RunbotPlayer.CHARACTER_STATES.Flying &&
            moveState != MOVE_STATES.Flying && moveState != MOVE_STATES.Landing)
        {
            // RunbotPlayer started in the air
            Fly(false);
        }
        AdoptGameDirection();
        float speed = ForwardSpeed(dt);
        Vector3 position = myTransform.position;

        // Forward, turning at the corner point when it is reached
        float step = speed * dt;
        bool turned = false;
        if (turnPending)
        {
            float remaining = Vector3.Dot(Flat(turnPoint - position, false), direction);
            if (step >= remaining)
            {
                float overshoot = step - Mathf.Max(remaining, 0f);
                position = new Vector3(turnPoint.x, position.y, turnPoint.z) + turnDirection * overshoot;
                direction = turnDirection;
                centerRailPosition = turnPoint;
                turnPending = false;
                turned = true;
            }
        }
        if (!turned)
        {
            position += direction * step;
        }

        // Sideways, toward the lane (or the flight position) around the center rail
        Vector3 right = Right();
        float lateral = Vector3.Dot(position - centerRailPosition, right);
        float targetLateral = moveState == MOVE_STATES.Flying ? flightLateral : PathOffset(currentPath);
        float newLateral = Mathf.MoveTowards(lateral, targetLateral, LateralSpeed() * dt);
        position += right * (newLateral - lateral);
        if (lateralSpeed != 0f)
        {
            // Side push of a zone change jump
            position += right * lateralSpeed * dt;
            centerRailPosition += right * lateralSpeed * dt;
        }

        // Up and down
        if (moveState == MOVE_STATES.Flying)
        {
            position.y = UpdateFlightHeight(dt);
        }
        else
        {
            position.y = UpdateVertical(position, dt);
        }

        myTransform.position = position;
        myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation(direction), Mathf.Clamp01(dt * 12f));

        UpdateAction(dt, newLateral, targetLateral);
    }

    #region ACTIONS
    /// <summary>
    /// Jumps an obstacle. Values of 4 and over are high jumps (the higher the value, the higher the jump);
    /// 1 to 3 are the long, medium and short jumps with hands. It clears the obstacle pass point
    /// when there is one ahead.
    /// </summary>
    /// <param name="_jumpForce">Kind of jump, as chosen by RunbotPlayer</param>
    public void Jump(float _jumpForce)
    {
        float height = _jumpForce >= 4f ? _jumpForce * 0.35f : 1.1f;
        Transform target = runbotPlayer != null ? runbotPlayer.movementTargetPosition : null;
        SetAnimFloat("JumpType", _jumpForce);
        StartJump(MOVE_STATES.Jumping, height, "Jump");
        if (target != null && IsAhead(target.position, 25f))
        {
            CarryOver(target.position);
        }
        if (runbotPlayer != null && _jumpForce >= 4f)
        {
            runbotPlayer.EmitJumpParticles();
        }
    }

    /// <summary>
    /// Jumps in place (no obstacle in range)
    /// </summary>
    public void JumpWithoutObstacle()
    {
        SetAnimFloat("JumpType", 0f);
        StartJump(MOVE_STATES.FreeJumping, 1f, "Jump");
    }

    /// <summary>
    /// Jumps down to a lower floor: a small hop, then a fall until the floor is found
    /// </summary>
    /// <param name="_type">0 low, 1 high</param>
    public void JumpDown(int _type)
    {
        SetAnimFloat("JumpType", _type);
        takeoffHeight = myTransform.position.y;
        actionTime = 1f / EffectiveAnimSpeed();
        StartJump(MOVE_STATES.JumpingDown, _type == 0 ? 0.4f : 0.6f, "JumpDown");
    }

    /// <summary>
    /// Long jump to another zone
    /// </summary>
    /// <param name="_jumpForce">Start speed: x to the right, y up, z forward (0 keeps the run pace)</param>
    public void JumpChangeZone(Vector3 _jumpForce)
    {
        float s = EffectiveAnimSpeed();
        StartAction(MOVE_STATES.ChangingZone, "ChangeZone");
        grounded = false;
        verticalSpeed = (_jumpForce.y > 0f ? _jumpForce.y : 9f) * s;
        forwardSpeedOverride = _jumpForce.z > 0f ? _jumpForce.z : -1f;
        lateralSpeed = _jumpForce.x;
    }

    /// <summary>
    /// Slides under an obstacle
    /// </summary>
    /// <param name="_slideType">0 short slide, 1 normal slide</param>
    public void Slide(float _slideType)
    {
        SetAnimFloat("SlideType", _slideType);
        StartAction(MOVE_STATES.Sliding, "Slide");
        actionTime = (_slideType == 0f ? 0.7f : 0.9f) / EffectiveAnimSpeed();
    }

    /// <summary>
    /// Slides with no obstacle in range
    /// </summary>
    public void SlideWithoutObstacle()
    {
        SetAnimFloat("SlideType", 1f);
        StartAction(MOVE_STATES.Sliding, "Slide");
        actionTime = 0.8f / EffectiveAnimSpeed();
    }

    /// <summary>
    /// Falls from the edge (free fall obstacle) until a floor is found
    /// </summary>
    public void FallDown()
    {
        StartAction(MOVE_STATES.Falling, "Fall");
        takeoffHeight = myTransform.position.y;
        actionTime = 1f / EffectiveAnimSpeed();
        if (grounded)
        {
            grounded = false;
            verticalSpeed = 0f;
        }
    }

    /// <summary>
    /// Changes to the next lane on one side, if it exists and it is not blocked
    /// </summary>
    /// <param name="_right">To the right lane?</param>
    public void ChangePath(bool _right)
    {
        int newPath = (int)currentPath + (_right ? 1 : -1);
        if (newPath < 0 || newPath > 2 || blockedPaths[newPath])
        {
            return;
        }
        currentPath = (GameMode.RUNNING_PATHS)newPath;
        StartAction(MOVE_STATES.Dodging, _right ? "DodgeRight" : "DodgeLeft");
        actionTime = 0.1f;
    }

    /// <summary>
    /// Puts the robot straight on a lane, running (revive, tutorial)
    /// </summary>
    /// <param name="_path">Lane to place the robot on</param>
    public void ChangePathState(GameMode.RUNNING_PATHS _path)
    {
        if (moveState != MOVE_STATES.Running)
        {
            EndAction();
        }
        RebaseRailOnModule();
        currentPath = _path;
        turnPending = false;
        grounded = true;
        verticalSpeed = 0f;
        forwardSpeedOverride = -1f;
        lateralSpeed = 0f;
        Vector3 position = myTransform.position;
        Vector3 right = Right();
        float lateral = Vector3.Dot(position - centerRailPosition, right);
        myTransform.position = position + right * (PathOffset(_path) - lateral);
        SetAnimBool("Grounded", true);
        SetAnimBool("Flying", false);
    }

    /// <summary>
    /// Gets the lane the robot runs on
    /// </summary>
    public GameMode.RUNNING_PATHS GetCurrentPath()
    {
        return currentPath;
    }

    /// <summary>
    /// Blocks or unblocks lanes
    /// </summary>
    /// <param name="_blockedPaths">x left, y center, z right: 1 marks the lane</param>
    /// <param name="_unblockPath">Unblock the marked lanes instead of blocking them</param>
    public void BlockPath(Vector3 _blockedPaths, bool _unblockPath)
    {
        float[] marks = { _blockedPaths.x, _blockedPaths.y, _blockedPaths.z };
        for (int i = 0; i < marks.Length; i++)
        {
            if (marks[i] > 0.5f)
            {
                blockedPaths[i] = !_unblockPath;
            }
        }
    }

    /// <summary>
    /// Every lane can be used again
    /// </summary>
    public void UnblockAllPaths()
    {
        for (int i = 0; i < blockedPaths.Length; i++)
        {
            blockedPaths[i] = false;
        }
    }

    /// <summary>
    /// Turns 90 degrees at the corner: the robot runs on to the turn point and goes on from there
    /// in the new direction, on the center lane
    /// </summary>
    /// <param name="_right">Turn right?</param>
    public void ChangeModuleDirection(bool _right)
    {
        turnDirection = Flat(Quaternion.Euler(0f, _right ? 90f : -90f, 0f) * direction);
        Transform target = runbotPlayer != null ? runbotPlayer.movementTargetPosition : null;
        if (target != null && IsAhead(target.position, 40f))
        {
            turnPoint = target.position;
        }
        else if (IsAhead(centerRailPosition, 40f))
        {
            turnPoint = centerRailPosition;
        }
        else
        {
            turnPoint = myTransform.position;
        }
        centerRailPosition = turnPoint;
        currentPath = GameMode.RUNNING_PATHS.Center;
        turnPending = true;
        StartAction(MOVE_STATES.Turning, _right ? "TurnRight" : "TurnLeft");
        actionTime = 0.15f;
    }

    /// <summary>
    /// Starts flying, or lands
    /// </summary>
    /// <param name="_down">Fly down (a flying zone) instead of straight (jetpack)</param>
    /// <param name="_land">Land: go down to the floor and run again</param>
    public void Fly(bool _down, bool _land = false)
    {
        if (_land)
        {
            StartAction(MOVE_STATES.Landing, "Land");
            grounded = false;
            verticalSpeed = 0f;
            turnPending = false;
            // Down onto the nearest lane
            RebaseRailOnModule();
            currentPath = NearestPath(Vector3.Dot(myTransform.position - centerRailPosition, Right()));
            SetAnimBool("Flying", false);
            return;
        }
        if (moveState != MOVE_STATES.Flying)
        {
            // Take off: from here, up for the jetpack or down into the flying zone
            flightBaseHeight = myTransform.position.y;
            flightOffset = 0f;
            flightLateral = Vector3.Dot(myTransform.position - centerRailPosition, Right());
            flightTargetHeight = _down ? flightBaseHeight - flyDownDrop : flightBaseHeight + jetpackHeight;
        }
        else
        {
            // Already flying: go down further, or level off
            flightTargetHeight = _down ? flightBaseHeight - flyDownDrop : flightBaseHeight;
        }
        flyingDown = _down;
        turnPending = false;
        moveState = MOVE_STATES.Flying;
        grounded = false;
        verticalSpeed = 0f;
        forwardSpeedOverride = -1f;
        lateralSpeed = 0f;
        SetAnimTrigger("Fly");
        SetAnimBool("Flying", true);
        if (runbotPlayer != null && runbotPlayer.currentState != RunbotPlayer.CHARACTER_STATES.Flying)
        {
            runbotPlayer.ChangeState(RunbotPlayer.CHARACTER_STATES.Flying);
        }
    }

    /// <summary>
    /// Shoots the robot weapon at the aimed target, or straight ahead
    /// </summary>
    public void Shoot()
    {
        SetAnimTrigger("Shoot");
        if (weapon == null || weapon.IsActive())
        {
            return;
        }
        if (lookTarget != null && lookTarget.gameObject.activeInHierarchy)
        {
            weapon.Shoot(lookTarget, gameObject, true);
        }
        else
        {
            weapon.Shoot(myTransform.position + myTransform.up * 1.2f + myTransform.forward * 50f, gameObject, true);
        }
    }

    /// <summary>
    /// Aims at a target (null stops aiming)
    /// </summary>
    public void LookAtTarget(Transform _target)
    {
        lookTarget = _target;
        SetAnimBool("Aiming", _target != null);
    }

    /// <summary>
    /// Is the robot's current action safe against this kind of obstacle?
    /// </summary>
    public bool SafeCollisionAgainstState(ActionTypes.OBSTACLES _obstacle)
    {
        switch (_obstacle)
        {
            case ActionTypes.OBSTACLES.JumpMedium:
                return moveState == MOVE_STATES.Jumping || moveState == MOVE_STATES.FreeJumping;
            case ActionTypes.OBSTACLES.JumpHigh:
            case ActionTypes.OBSTACLES.JumpWithHands:
                return moveState == MOVE_STATES.Jumping;
            case ActionTypes.OBSTACLES.SlideUnder:
                return moveState == MOVE_STATES.Sliding;
            case ActionTypes.OBSTACLES.Dodge:
                return moveState == MOVE_STATES.Dodging;
            case ActionTypes.OBSTACLES.ChangeDirectionLeft:
            case ActionTypes.OBSTACLES.ChangeDirectionRight:
            case ActionTypes.OBSTACLES.ChangeDirectionBoth:
                return moveState == MOVE_STATES.Turning;
            case ActionTypes.OBSTACLES.JumpDownLow:
            case ActionTypes.OBSTACLES.JumpDownHigh:
                return moveState == MOVE_STATES.JumpingDown;
            case ActionTypes.OBSTACLES.JumpChangeZone:
                return moveState == MOVE_STATES.ChangingZone;
            case ActionTypes.OBSTACLES.FreeFall:
                return moveState == MOVE_STATES.Falling;
            case ActionTypes.OBSTACLES.FlyDown:
            case ActionTypes.OBSTACLES.FlyStraight:
            case ActionTypes.OBSTACLES.Land:
                return moveState == MOVE_STATES.Flying || moveState == MOVE_STATES.Landing;
        }
        return false;
    }

    /// <summary>
    /// Runs again after Stop
    /// </summary>
    public void Run()
    {
        stopped = false;
    }

    /// <summary>
    /// Stands still until Run
    /// </summary>
    public void Stop()
    {
        stopped = true;
        SetAnimFloat("Speed", 0f);
    }
    #endregion

    #region MOVEMENT
    private bool CanMove()
    {
        if (runbotPlayer != null)
        {
            if (runbotPlayer.currentState == RunbotPlayer.CHARACTER_STATES.Dead ||
                runbotPlayer.currentState == RunbotPlayer.CHARACTER_STATES.Idle)
            {
                return false;
            }
        }
        if (GameMode.Instance != null && GameMode.Instance.gameState == GameMode.GAME_STATE.INTRO)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Forward speed: the run pace (reached with RunbotPlayer's acceleration), or the flight speed
    /// </summary>
    private float ForwardSpeed(float _dt)
    {
        float s = EffectiveAnimSpeed();
        if (moveState == MOVE_STATES.Flying && runbotPlayer != null && runbotPlayer.robotSpecs != null)
        {
            MinMax flightSpeed = flyingDown ? runbotPlayer.robotSpecs.flightSpeedDown : runbotPlayer.robotSpecs.flightStraightSpeed;
            if (flightSpeed != null && flightSpeed.currentValue > 0f)
            {
                return flightSpeed.currentValue;
            }
        }
        if (forwardSpeedOverride > 0f)
        {
            return forwardSpeedOverride;
        }
        float pace = 1f;
        if (runbotPlayer != null)
        {
            runbotPlayer.botSpeed = Mathf.MoveTowards(runbotPlayer.botSpeed, runbotPlayer.botMaxSpeed, runbotPlayer.botAcceleration * _dt);
            if (runbotPlayer.botMaxSpeed > 0f)
            {
                pace = runbotPlayer.botSpeed / runbotPlayer.botMaxSpeed;
            }
        }
        return runSpeed * s * pace;
    }

    /// <summary>
    /// Vertical position on foot: follows the floor, or jumps and falls until it lands on one
    /// </summary>
    private float UpdateVertical(Vector3 _position, float _dt)
    {
        float y = _position.y;
        float floorY;
        bool hasFloor = FindFloor(_position, out floorY);
        if (grounded)
        {
            if (hasFloor && floorY <= y + stepUp && floorY >= y - stepDown)
            {
                return floorY;
            }
            if (hasFloor && floorY > y + stepUp)
            {
                // A wall ahead: obstacles deal with it
                return y;
            }
            // Ran off an edge
            grounded = false;
            verticalSpeed = 0f;
        }
        float s = EffectiveAnimSpeed();
        verticalSpeed -= gravity * s * s * _dt;
        y += verticalSpeed * _dt;
        airTimeWithoutFloor = hasFloor ? 0f : airTimeWithoutFloor + _dt;
        if (verticalSpeed <= 0f && hasFloor && y <= floorY)
        {
            y = floorY;
            Landed(y);
        }
        return y;
    }

    /// <summary>
    /// Flight height: the base height moves to the flight height, the stick moves around it
    /// </summary>
    private float UpdateFlightHeight(float _dt)
    {
        float manoeuvrability = 3f;
        if (runbotPlayer != null && runbotPlayer.robotSpecs != null)
        {
            manoeuvrability = runbotPlayer.robotSpecs.flightmanoeuvrability;
        }
        flightBaseHeight = Mathf.MoveTowards(flightBaseHeight, flightTargetHeight, flightClimbSpeed * _dt);
        flightLateral = Mathf.Clamp(flightLateral + Mathf.Clamp(horizontalAxis, -1f, 1f) * manoeuvrability * _dt,
            -flightLateralLimit, flightLateralLimit);
        flightOffset = Mathf.Clamp(flightOffset + Mathf.Clamp(verticalAxis, -1f, 1f) * manoeuvrability * _dt,
            -flightLowLimit, flightHighLimit);
        return flightBaseHeight + flightOffset;
    }

    /// <summary>
    /// Ends the timed actions; gives control back when the robot has been in the air too long
    /// </summary>
    private void UpdateAction(float _dt, float _lateral, float _targetLateral)
    {
        switch (moveState)
        {
            case MOVE_STATES.Sliding:
            case MOVE_STATES.Turning:
                if (!turnPending)
                {
                    actionTime -= _dt;
                    if (actionTime <= 0f)
                    {
                        EndAction();
                    }
                }
                break;
            case MOVE_STATES.JumpingDown:
            case MOVE_STATES.Falling:
                // Still on the starting floor: give up when the edge does not come
                if (grounded)
                {
                    actionTime -= _dt;
                    if (actionTime <= 0f)
                    {
                        EndAction();
                    }
                }
                break;
            case MOVE_STATES.Dodging:
                if (Mathf.Abs(_lateral - _targetLateral) < 0.01f)
                {
                    actionTime -= _dt;
                    if (actionTime <= 0f)
                    {
                        EndAction();
                    }
                }
                break;
        }
        if (!grounded && moveState != MOVE_STATES.Flying && moveState != MOVE_STATES.Running &&
            airTimeWithoutFloor > maxAirTimeWithoutFloor)
        {
            // Nothing to land on: RunbotPlayer's floor check takes over
            EndAction();
        }
    }

    private void Landed(float _floorY)
    {
        grounded = true;
        verticalSpeed = 0f;
        airTimeWithoutFloor = 0f;
        forwardSpeedOverride = -1f;
        lateralSpeed = 0f;
        SetAnimBool("Grounded", true);
        if (moveState == MOVE_STATES.Landing || moveState == MOVE_STATES.ChangingZone)
        {
            // Back on the rails: the nearest lane around the module below
            RebaseRailOnModule();
            currentPath = NearestPath(Vector3.Dot(myTransform.position - centerRailPosition, Right()));
        }
        switch (moveState)
        {
            case MOVE_STATES.JumpingDown:
            case MOVE_STATES.Falling:
                // Only a lower floor ends them; back on the starting floor they go on to the edge
                if (_floorY < takeoffHeight - stepDown || actionTime <= 0f)
                {
                    EndAction();
                }
                break;
            case MOVE_STATES.Jumping:
            case MOVE_STATES.FreeJumping:
            case MOVE_STATES.ChangingZone:
            case MOVE_STATES.Landing:
                EndAction();
                break;
        }
    }

    /// <summary>
    /// Makes the jump just started pass over the point ahead (the obstacle's pass point), as the
    /// animation's target matching does: clear of it on the way, and landed beyond its far side
    /// </summary>
    private void CarryOver(Vector3 _point)
    {
        float s = EffectiveAnimSpeed();
        float g = gravity * s * s;
        float speed = runSpeed * s;
        if (runbotPlayer != null && runbotPlayer.botMaxSpeed > 0f)
        {
            speed *= Mathf.Max(runbotPlayer.botSpeed / runbotPlayer.botMaxSpeed, 0.1f);
        }
        float along = Mathf.Max(Vector3.Dot(Flat(_point - myTransform.position, false), direction), 0.1f);
        float clearance = Mathf.Max(_point.y - myTransform.position.y + 0.3f, 0.1f);
        float reach = along / speed;
        // Time in the air that puts the robot at the clearance height over the point, and past it
        float airTime = Mathf.Max(reach + 2f * clearance / (g * reach), (along + 1.5f) / speed);
        verticalSpeed = Mathf.Max(verticalSpeed, g * airTime * 0.5f);
    }

    private void StartJump(MOVE_STATES _state, float _height, string _trigger)
    {
        float s = EffectiveAnimSpeed();
        StartAction(_state, _trigger);
        grounded = false;
        verticalSpeed = (float)System.Math.Sqrt(2f * gravity * s * s * Mathf.Max(_height, 0.1f));
        SetAnimBool("Grounded", false);
    }

    private void StartAction(MOVE_STATES _state, string _trigger)
    {
        moveState = _state;
        SetAnimTrigger(_trigger);
        if (runbotPlayer != null && runbotPlayer.currentState == RunbotPlayer.CHARACTER_STATES.Running)
        {
            runbotPlayer.ChangeState(RunbotPlayer.CHARACTER_STATES.OnAction);
        }
    }

    private void EndAction()
    {
        moveState = MOVE_STATES.Running;
        if (runbotPlayer != null && (runbotPlayer.currentState == RunbotPlayer.CHARACTER_STATES.OnAction ||
            runbotPlayer.currentState == RunbotPlayer.CHARACTER_STATES.Flying))
        {
            runbotPlayer.ChangeState(RunbotPlayer.CHARACTER_STATES.Running);
        }
    }

    /// <summary>
    /// Follows the game direction when it changes with no corner turn (zone changes)
    /// </summary>
    private void AdoptGameDirection()
    {
        if (turnPending || ModulesManager.Instance == null)
        {
            return;
        }
        Vector3 gameDirection = Flat(ModulesManager.Instance.GameDirection);
        if (gameDirection == Vector3.zero || Vector3.Angle(gameDirection, direction) < 1f)
        {
            return;
        }
        direction = gameDirection;
        if (!RebaseRailOnModule())
        {
            centerRailPosition = myTransform.position;
        }
        float lateral = Vector3.Dot(myTransform.position - centerRailPosition, Right());
        currentPath = NearestPath(lateral);
        flightLateral = lateral;
    }

    /// <summary>
    /// Puts the center rail on the current module's center line when it runs along the robot
    /// </summary>
    private bool RebaseRailOnModule()
    {
        if (GameDirector.Instance == null || GameDirector.Instance.currentModule == null)
        {
            return false;
        }
        Transform module = GameDirector.Instance.currentModule.transform;
        if (!module.gameObject.activeInHierarchy || Mathf.Abs(Vector3.Dot(Flat(module.forward), direction)) < 0.99f)
        {
            return false;
        }
        centerRailPosition = module.position;
        return true;
    }

    private bool FindFloor(Vector3 _position, out float _floorY)
    {
        RaycastHit hit;
        if (Physics.Raycast(new Ray(_position + Vector3.up * 2f, Vector3.down), out hit, 999f, floorMask))
        {
            _floorY = hit.point.y;
            return true;
        }
        _floorY = 0f;
        return false;
    }
    #endregion

    #region HELPERS
    private float EffectiveAnimSpeed()
    {
        // An unset speed range (0) keeps the normal pace
        return currentAnimSpeed > 0f ? currentAnimSpeed : 1f;
    }

    private float LaneWidth()
    {
        if (ModulesManager.Instance != null && ModulesManager.Instance.tracksWidth > 0f)
        {
            return ModulesManager.Instance.tracksWidth;
        }
        return defaultLaneWidth;
    }

    private float PathOffset(GameMode.RUNNING_PATHS _path)
    {
        return ((int)_path - 1) * LaneWidth();
    }

    private GameMode.RUNNING_PATHS NearestPath(float _lateral)
    {
        int path = Mathf.Clamp((int)Mathf.Round(_lateral / LaneWidth()) + 1, 0, 2);
        return (GameMode.RUNNING_PATHS)path;
    }

    private float LateralSpeed()
    {
        if (moveState == MOVE_STATES.Flying)
        {
            return 1000f;
        }
        return LaneWidth() / Mathf.Max(laneChangeTime, 0.01f) * EffectiveAnimSpeed();
    }

    private Vector3 Right()
    {
        return Vector3.Cross(Vector3.up, direction).normalized;
    }

    private bool IsAhead(Vector3 _point, float _maxDistance)
    {
        float along = Vector3.Dot(Flat(_point - myTransform.position, false), direction);
        return along >= -0.5f && along <= _maxDistance;
    }

    private static Vector3 Flat(Vector3 _vector, bool _normalize = true)
    {
        Vector3 flat = new Vector3(_vector.x, 0f, _vector.z);
        return _normalize ? flat.normalized : flat;
    }

    private void UpdateAnimator()
    {
        if (anim == null)
        {
            return;
        }
        bool moving = !stopped && CanMove();
        anim.SetFloat("Speed", moving && runbotPlayer != null ? runbotPlayer.botSpeed : (moving ? 1f : 0f));
        anim.SetFloat("Horizontal", horizontalAxis);
        anim.SetFloat("Vertical", verticalAxis);
        anim.SetBool("IkHands", usingIkHands);
    }

    private void SetAnimTrigger(string _name)
    {
        if (anim != null)
        {
            anim.SetTrigger(_name);
        }
    }

    private void SetAnimBool(string _name, bool _value)
    {
        if (anim != null)
        {
            anim.SetBool(_name, _value);
        }
    }

    private void SetAnimFloat(string _name, float _value)
    {
        if (anim != null)
        {
            anim.SetFloat(_name, _value);
        }
    }
    #endregion
}
