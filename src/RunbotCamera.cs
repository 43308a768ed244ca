/*
 * Follow camera of the runner, on the main camera. It stays at an offset from the player (found by
 * the "Player" tag) and looks at a point ahead of it, both in the player's space, easing toward
 * them with the smooth factor. The offsets change over time for the actions (jumps, slides,
 * corners), flying, the afterburner and the helicopter, and a shake that decays is added on hits.
 */
using UnityEngine;
using System.Collections;

public class RunbotCamera : BravoCamera
{
    /// <summary>
    /// How fast the camera turns to the look-at point (per second)
    /// </summary>
    public float rotationSmooth = 10f;
    /// <summary>
    /// Camera place and look-at point while running, in the player's space
    /// </summary>
    public Vector3 targetOffset = new Vector3(0f, 2.3f, -4.2f);
    public Vector3 lookatOffset = new Vector3(0f, 1f, 5f);
    /// <summary>
    /// Camera place and look-at point while flying
    /// </summary>
    public Vector3 flyingTargetOffset = new Vector3(0f, 3.5f, -6f);
    public Vector3 flyingLookatOffset = new Vector3(0f, 0f, 8f);
    /// <summary>
    /// Camera place and look-at point with the afterburner
    /// </summary>
    public Vector3 afterBurnerTargetOffset = new Vector3(0f, 3f, -7f);
    public Vector3 afterBurnerLookatOffset = new Vector3(0f, 0.5f, 10f);
    /// <summary>
    /// Camera place and look-at point when the helicopter attacks from behind
    /// </summary>
    public Vector3 helicopterTargetOffset = new Vector3(0f, 4f, -8f);
    public Vector3 helicopterLookatOffset = new Vector3(0f, 0f, 6f);
    /// <summary>
    /// Camera place, in front of the player, while it looks back at the helicopter
    /// </summary>
    public Vector3 lookBehindTargetOffset = new Vector3(0f, 2f, 3.5f);
    /// <summary>
    /// How fast the shake fades (per second)
    /// </summary>
    public float shakeDecay = 4f;
    /// <summary>
    /// Strongest shake
    /// </summary>
    public float maxShake = 0.6f;

    /// <summary>
    /// One offset moving to a new value over time, in the player's space
    /// </summary>
    private class OffsetTween
    {
        public Vector3 from;
        public Vector3 to;
        public float duration;
        public float elapsed;

        public Vector3 Value()
        {
            if (duration <= 0f || elapsed >= duration)
            {
                return to;
            }
            float t = elapsed / duration;
            t = t * t * (3f - 2f * t);
            return Vector3.Lerp(from, to, t);
        }
    }

    private Transform player;
    private Transform myTransform;
    private OffsetTween target = new OffsetTween();
    private OffsetTween lookat = new OffsetTween();
    // Short moves added on the actions, rising and falling back
    private Vector3 pulseTarget;
    private Vector3 pulseLookat;
    private float pulseDuration;
    private float pulseTime;
    // Shake
    private float shakeAmount;
    private float shakeTime;
    // Smooth changed for a while
    private float savedSmooth = -1f;
    private float smoothRestoreTime;
    // Looks at this transform instead of the look-at point
    private Transform lookTransform;
    private bool helicopterMode;
    private int helicopterSequence;
    // Game over: the camera stops following
    private bool gameOver;

    void Awake()
    {
        myTransform = transform;
        target.to = targetOffset;
        lookat.to = lookatOffset;
    }

    void Start()
    {
        FindPlayer();
        SnapToPlayer();
    }

    void LateUpdate()
    {
        float dt = Time.deltaTime;
        if (smoothRestoreTime > 0f)
        {
            smoothRestoreTime -= dt;
            if (smoothRestoreTime <= 0f)
            {
                RestoreSmooth();
            }
        }
        if (gameOver || !FindPlayer())
        {
            return;
        }
        target.elapsed += dt;
        lookat.elapsed += dt;
        Vector3 pulse = Vector3.zero;
        Vector3 pulseLook = Vector3.zero;
        if (pulseTime < pulseDuration)
        {
            pulseTime += dt;
            float weight = Mathf.Sin(Mathf.PI * Mathf.Clamp01(pulseTime / pulseDuration));
            pulse = pulseTarget * weight;
            pulseLook = pulseLookat * weight;
        }

        Vector3 desiredPosition = player.position + WorldOffset(target) + player.rotation * pulse;
        Vector3 lookPoint = lookTransform != null ? lookTransform.position
            : player.position + WorldOffset(lookat) + player.rotation * pulseLook;

        Vector3 position = Vector3.Lerp(myTransform.position - ShakeOffset(), desiredPosition, Mathf.Clamp01(dt * smooth));
        UpdateShake(dt);
        myTransform.position = position + ShakeOffset();
        Vector3 lookDirection = lookPoint - position;
        if (lookDirection.sqrMagnitude > 0.0001f)
        {
            myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation(lookDirection),
                Mathf.Clamp01(dt * rotationSmooth));
        }
    }

    #region OFFSETS
    /// <summary>
    /// Moves the camera place to a new offset from the player over time
    /// </summary>
    /// <param name="_position">New offset</param>
    /// <param name="_time">Time to get there</param>
    /// <param name="_space">In the player's space (Self)</param>
    public void ChangeTargetPosition(Vector3 _position, float _time, Space _space)
    {
        StartTween(target, _position, _time);
    }

    /// <summary>
    /// Moves the look-at point to a new offset from the player over time
    /// </summary>
    /// <param name="_position">New offset</param>
    /// <param name="_time">Time to get there</param>
    /// <param name="_space">In the player's space (Self)</param>
    public void ChangeLookatPosition(Vector3 _position, float _time, Space _space)
    {
        StartTween(lookat, _position, _time);
    }

    /// <summary>
    /// Back to the running camera (at once when no time is given)
    /// </summary>
    /// <param name="_time">Time to get there</param>
    public void ResetCamera(float _time = 0f)
    {
        gameOver = false;
        helicopterMode = false;
        helicopterSequence++;
        lookTransform = null;
        pulseDuration = 0f;
        SetOffsets(targetOffset, lookatOffset, _time);
        if (_time <= 0f)
        {
            SnapToPlayer();
        }
    }

    /// <summary>
    /// Back behind the player at once, after a corner, a revive or a landing
    /// </summary>
    public void ResetCameraExitFromCorner()
    {
        ResetCamera(0f);
    }

    /// <summary>
    /// Changes the smooth factor for a while
    /// </summary>
    /// <param name="_smooth">Smooth factor to use</param>
    /// <param name="_time">Time before the previous one comes back</param>
    public void ChangeSmooth(float _smooth, float _time)
    {
        if (savedSmooth < 0f)
        {
            savedSmooth = smooth;
        }
        smooth = _smooth;
        smoothRestoreTime = _time;
        if (_time <= 0f)
        {
            RestoreSmooth();
        }
    }
    #endregion

    #region ACTIONS
    /// <summary>
    /// Lifts the camera during a high jump
    /// </summary>
    public void JumpHighState(float _amount)
    {
        Pulse(new Vector3(0f, 0.8f * _amount, -0.5f * _amount), new Vector3(0f, 0.5f * _amount, 0f), 1f);
    }

    /// <summary>
    /// Lifts the camera a little while the robot jumps over with its hands
    /// </summary>
    public void JumpOver(float _amount)
    {
        Pulse(new Vector3(0f, 0.6f * _amount, 0f), new Vector3(0f, 0.3f * _amount, 0f), 0.8f);
    }

    /// <summary>
    /// Lowers the camera while the robot slides
    /// </summary>
    public void SlideUnder(float _amount)
    {
        Pulse(new Vector3(0f, -0.6f * _amount, 0.3f * _amount), new Vector3(0f, -0.4f * _amount, 0f), 0.9f);
    }

    /// <summary>
    /// Looks down while the robot jumps down
    /// </summary>
    public void JumpDownLow()
    {
        Pulse(new Vector3(0f, 0.5f, -0.5f), new Vector3(0f, -1f, 0f), 1f);
    }

    /// <summary>
    /// Swings out to the right while the robot turns left
    /// </summary>
    public void ChangeDirectionLeft()
    {
        Pulse(new Vector3(1.5f, 0.5f, 0f), new Vector3(-1.5f, 0f, 0f), 0.8f);
    }

    /// <summary>
    /// Swings out to the left while the robot turns right
    /// </summary>
    public void ChangeDirectionRight()
    {
        Pulse(new Vector3(-1.5f, 0.5f, 0f), new Vector3(1.5f, 0f, 0f), 0.8f);
    }
    #endregion

    #region FLYING
    /// <summary>
    /// Moves to the flying camera
    /// </summary>
    /// <param name="_time">Time to get there</param>
    public IEnumerator Flying(float _time)
    {
        SetOffsets(flyingTargetOffset, flyingLookatOffset, _time);
        yield return new WaitForSeconds(_time);
    }

    /// <summary>
    /// Moves to the afterburner camera
    /// </summary>
    public void AfterBurnerCamera()
    {
        SetOffsets(afterBurnerTargetOffset, afterBurnerLookatOffset, 0.5f);
    }

    /// <summary>
    /// Moves back to the running camera
    /// </summary>
    public void ChangeCameraToNormalMode()
    {
        SetOffsets(targetOffset, lookatOffset, 1f);
    }

    /// <summary>
    /// Waits for the landing and then settles behind the player
    /// </summary>
    /// <param name="_time">Landing time</param>
    public IEnumerator LandAfterFly(float _time)
    {
        yield return new WaitForSeconds(_time);
        if (!gameOver && !helicopterMode)
        {
            ResetCamera(0.5f);
        }
    }
    #endregion

    #region HELICOPTER
    /// <summary>
    /// Looks back at the helicopter from in front of the player, then changes to the helicopter camera
    /// </summary>
    /// <param name="_helicopter">The helicopter behind the player</param>
    public IEnumerator LookAtHelicopterBehindYou(Transform _helicopter)
    {
        int sequence = ++helicopterSequence;
        lookTransform = _helicopter;
        ChangeTargetPosition(lookBehindTargetOffset, 0.5f, Space.Self);
        yield return new WaitForSeconds(2f);
        if (sequence == helicopterSequence)
        {
            lookTransform = null;
            ChangeCameraToHelicopterMode(true);
        }
    }

    /// <summary>
    /// Changes to the helicopter camera (higher and further back) or out of it
    /// </summary>
    public void ChangeCameraToHelicopterMode(bool _enable)
    {
        helicopterMode = _enable;
        lookTransform = null;
        if (_enable)
        {
            SetOffsets(helicopterTargetOffset, helicopterLookatOffset, 1f);
        }
        else
        {
            helicopterSequence++;
            SetOffsets(targetOffset, lookatOffset, 1f);
        }
    }

    /// <summary>
    /// The helicopter is gone: back to the running camera
    /// </summary>
    public void ChangeCameraFromHelicopterToNormal()
    {
        ChangeCameraToHelicopterMode(false);
    }
    #endregion

    #region SHAKE
    /// <summary>
    /// Shakes the camera; the shake fades away
    /// </summary>
    /// <param name="_amount">Strength</param>
    /// <param name="_accumulate">Add to a running shake (false: only raise it to this strength)</param>
    public void Shake(float _amount, bool _accumulate = true)
    {
        if (_accumulate)
        {
            shakeAmount += _amount;
        }
        else
        {
            shakeAmount = Mathf.Max(shakeAmount, _amount);
        }
        shakeAmount = Mathf.Min(shakeAmount, maxShake);
    }

    /// <summary>
    /// The game camera starts: no shake, behind the player
    /// </summary>
    public void InitializeCameraShake()
    {
        myTransform.position -= ShakeOffset();
        shakeAmount = 0f;
        shakeTime = 0f;
        SnapToPlayer();
    }

    private void UpdateShake(float _dt)
    {
        shakeTime += _dt;
        shakeAmount = Mathf.Lerp(shakeAmount, 0f, Mathf.Clamp01(_dt * shakeDecay));
        if (shakeAmount < 0.001f)
        {
            shakeAmount = 0f;
        }
    }

    private Vector3 ShakeOffset()
    {
        if (shakeAmount <= 0f)
        {
            return Vector3.zero;
        }
        // Quick uneven waves, so the game's random numbers are not used
        return new Vector3(Mathf.Sin(shakeTime * 47f), Mathf.Sin(shakeTime * 59f + 1.3f), Mathf.Sin(shakeTime * 37f + 2.1f)) * shakeAmount;
    }
    #endregion

    /// <summary>
    /// The robot died: the camera stops following
    /// </summary>
    public void GameOver()
    {
        gameOver = true;
        shakeAmount = 0f;
    }

    #region HELPERS
    private bool FindPlayer()
    {
        if (player == null)
        {
            GameObject playerObject = GameObject.FindWithTag("Player");
            if (playerObject != null)
            {
                player = playerObject.transform;
            }
        }
        return player != null && player.gameObject.activeInHierarchy;
    }

    private void SnapToPlayer()
    {
        if (!FindPlayer())
        {
            return;
        }
        myTransform.position = player.position + WorldOffset(target);
        Vector3 lookDirection = player.position + WorldOffset(lookat) - myTransform.position;
        if (lookDirection.sqrMagnitude > 0.0001f)
        {
            myTransform.rotation = Quaternion.LookRotation(lookDirection);
        }
    }

    private void SetOffsets(Vector3 _target, Vector3 _lookat, float _time)
    {
        StartTween(target, _target, _time);
        StartTween(lookat, _lookat, _time);
    }

    private void StartTween(OffsetTween _tween, Vector3 _to, float _time)
    {
        // Starts from where it is now
        _tween.from = _tween.Value();
        _tween.to = _to;
        _tween.duration = _time;
        _tween.elapsed = 0f;
    }

    private Vector3 WorldOffset(OffsetTween _tween)
    {
        Vector3 value = _tween.Value();
        return player != null ? player.rotation * value : value;
    }

    private void Pulse(Vector3 _target, Vector3 _lookat, float _time)
    {
        pulseTarget = _target;
        pulseLookat = _lookat;
        pulseDuration = _time;
        pulseTime = 0f;
    }

    private void RestoreSmooth()
    {
        if (savedSmooth >= 0f)
        {
            smooth = savedSmooth;
            savedSmooth = -1f;
        }
        smoothRestoreTime = 0f;
    }
    #endregion
}
