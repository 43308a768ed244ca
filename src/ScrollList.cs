/*
 * Drags a root transform, and the child GameObjects under it, along a single axis, with inertia,
 * stretchy limits at both ends and optional snapping to an element. OnTouchMoved moves the root
 * directly, adds up per-event force and tracks the drag direction. OnTouchUp and OnTouchCancelled
 * call Stop, which averages that force into a velocity and enters STOPPING. Update then runs a
 * state machine: STOPPING slows the velocity and ends in FIXING_POSITION (easing back to a stored
 * rest position after passing a limit), SNAPPING or STOPPED. UpdateBounds computes those rest
 * positions and must run after scrollableElements is set. A release with little drag is passed on
 * as a tap to the UIControl under the touch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[RequireComponent (typeof(BoxCollider))]
public class ScrollList : UIControl
{
    public Camera inputCamera;
    public exClipping softClip;
    
    public Transform scrollableRoot;
    public GameObject[] scrollableElements;
    /// <summary>
    /// Set in Awake from scrollType: Vector3.down for VERTICAL, Vector3.right for HORIZONTAL. Its
    /// absolute components are used throughout as a mask that keeps only the scrolling axis of a
    /// vector. Movement exactly along it counts as forward.
    /// </summary>
    [HideInInspector] public Vector3 scrollListAxis;
    public ScrollType scrollType;
	public Transform upperLimit;
	public Transform lowerLimit;
	
	public bool snapping;
	public bool snapInDirection;
	public bool disableScroll;
	public Transform snapPosition;
	
	/// <summary>
	/// Each ease value is multiplied by Time.deltaTime and used as a Lerp factor, so a higher value
	/// closes more of the remaining gap per frame.
	/// </summary>
	public float fixingPositionEaseVelocity = 7.0f;
	public float decelerationEaseVelocity = 3.0f;
	public float hardDecelerationEaseVelocity = 5.0f;
	public float snappingEaseVelocity = 7.0f;
	
	/// <summary>
	/// Converts a touch deltaPosition into the per-frame displacement added to
	/// accumulatedDragForce. Awake multiplies it by 100 when running in the Windows editor.
	/// </summary>
	public float inputForceMultiplier = 0.01f;
	/// <summary>
	/// Overscroll past a limit at which dragging stops moving the root. Drag speed is scaled by 1 -
	/// distance / maxDistanceFromLimit, so 25 units past a limit with the default 50 moves at half
	/// speed.
	/// </summary>
	public float maxDistanceFromLimit = 50.0f;
	/// <summary>
	/// Half of this value pads the lower rest position in UpdateBounds, and the gizmo cube uses it
	/// as its size.
	/// </summary>
	public float elementWidth;
	
	/// <summary>
	/// Must name an existing project layer; UpdateBounds moves every element onto it and logs an
	/// error otherwise.
	/// </summary>
	public string scrollListLayer;
    public delegate void ScrollListHandler();
    public event ScrollListHandler OnTouchDownEvent;
    public event ScrollListHandler OnTouchUpEvent;

    /// <summary>
    /// MOVING while a drag is active, STOPPING after release while velocity decays, then
    /// FIXING_POSITION, SNAPPING or STOPPED.
    /// </summary>
    enum ScrollStates
    {
        MOVING,
        FREE,
        STOPPING,
        STOPPED,
        FIXING_POSITION,
        SNAPPING,
    }
    
    private ScrollStates scrollState = ScrollList.ScrollStates.STOPPED;

    private BoxCollider mainCollider;
    private Vector3 currentAcceleration = Vector3.zero;
    /// <summary>
    /// Stop adds the release force to currentAcceleration only while its magnitude is below this
    /// value.
    /// </summary>
    private float maxAcceleration = 30;
    private Vector3 lastScrollListPosition = Vector3.zero;
    /// <summary>
    /// Local positions of scrollableRoot at which the list rests at its start and at its end.
    /// FIXING_POSITION eases back to one of them.
    /// </summary>
    private Vector3 scrollPositionUpperReminder;
    private Vector3 scrollPositionLowerReminder;
    /// <summary>
    /// Sum of GetNormalizedInputForce over the move events of one drag. Stop and SnapCloserElement
    /// divide it by nFrames to get an average.
    /// </summary>
    private Vector3 accumulatedDragForce = Vector3.zero;
    /// <summary>
    /// Minimum average force magnitude that keeps inertia after release. Awake raises it to 4 in
    /// the Windows editor.
    /// </summary>
    private float dragUmbral = 2f;
    /// <summary>
    /// Vector3.zero means no previous sample, so the first move event of a drag produces a zero
    /// delta. Stop resets it.
    /// </summary>
    private Vector3 oldTouchPosition = Vector3.zero;
    private int indexToSnap = 0;
    private Vector3 snappedPosition = Vector3.zero;
    /// <summary>
    /// Counts Update frames spent in MOVING and serves as the divisor when averaging drag force.
    /// </summary>
    private int nFrames = 0;
    /// <summary>
    /// True only when the last root movement pointed exactly along scrollListAxis. It decides which
    /// limit check can apply.
    /// </summary>
    private bool forwardDirection = false;
    private bool upperLimitExceeded = false;
    private bool lowerLimitExceeded = false;
    /// <summary>
    /// Total distance the root moved during the current drag. Above 20 it marks the gesture as a
    /// drag rather than a tap.
    /// </summary>
    private float currentDistance = 0;
    /// <summary>
    /// Set while a drag is pushing further past maxDistanceFromLimit. While set, force does not
    /// accumulate and the limit flags are not cleared.
    /// </summary>
    private bool outOfBounds = false;
    /// <summary>
    /// When true, OnTouchUp does not forward a tap to an element. Cleared whenever the state is
    /// STOPPED.
    /// </summary>
    private bool moved;
    /// <summary>
    /// Lets UpdateBounds capture the upper rest position only once, from the root's position the
    /// first time it runs with at least two elements.
    /// </summary>
    private bool firstTime = true;


    public enum ScrollType
    {
        VERTICAL,
        HORIZONTAL
    }

    void Awake()
    {
        mainCollider = GetComponent<BoxCollider>();

        if (mainCollider == null) {
            Debug.LogError("ERROR: ScrollList root node must have a boxcollider attached");
        }

        if(inputCamera == null) {
            Debug.LogError("ScrollList: " + this.name + " need inputCamera assigned");
        }
		
		// The editor is driven by mouse input, so force scale and the inertia threshold differ
		// from touch devices.
		if(Application.platform == RuntimePlatform.WindowsEditor) {
			inputForceMultiplier *= 100;
            dragUmbral = 4;
		}

        if (this.scrollType == ScrollType.VERTICAL)
        {
            this.scrollListAxis = Vector3.down;
        }
        else if (this.scrollType == ScrollType.HORIZONTAL)
        {
            this.scrollListAxis = Vector3.right;
        }

        // Needs scrollableRoot, lowerLimit and the elements already assigned in the inspector.
        this.UpdateBounds();
    }

    public void OnEnable()
    {
        // The first UpdateDirectionStatus after enabling measures movement from this position.
        this.lastScrollListPosition = this.scrollableRoot.transform.position;

        this.currentAcceleration = Vector3.zero;
        this.indexToSnap = 0;
        this.forwardDirection = false;
        this.nFrames = 0;
		
		this.scrollState = ScrollStates.STOPPED;
    }

    private void UpdateBounds()
    {
        if (string.IsNullOrEmpty(scrollListLayer))
        {
            Debug.LogError("You must to setup Scroll List Layer so scroll list can work");
        }
        else
        {
            foreach (var item in scrollableElements)
            {
                // Reparents every element under scrollableRoot so that moving the root moves them
                // all. LayerMask.NameToLayer returns -1 for an unknown name.
                item.transform.parent = scrollableRoot;
                int layer = LayerMask.NameToLayer(scrollListLayer);
				if(layer != -1) {
	                item.layer = layer;
				}
				else {
					Debug.LogError("Layer: " + scrollListLayer + " not found in project layers. Add a new one in Edit/Project Settings/Tags");
				}
            }
        }

        // With fewer than two elements, both rest positions are left as they were.
        if(scrollableElements.Length >= 2)
        {
            Vector3 lastElementPosition = this.GetLastElementPosition();
            
            if(this.scrollType == ScrollType.VERTICAL)
            {   
                // Vertical case: if the bottom edge of the last element lies below lowerLimit, the
                // lower rest lifts the root by the overflow plus half an element. Example: last y
                // -300, limit y -200, elementWidth 100 gives -350 < -200 and distance 100, so the
                // rest position is the current one plus 150 up. If the content fits, the lower
                // rest equals the current position.
                if (lastElementPosition.y - elementWidth/2 < lowerLimit.position.y)
                {
                    float distance = Mathf.Abs(lastElementPosition.y) - Mathf.Abs(lowerLimit.position.y);
                    this.scrollPositionLowerReminder = this.scrollableRoot.transform.localPosition + Vector3.up * (distance + elementWidth/2);
                }
                else
                {
                    this.scrollPositionLowerReminder = this.scrollableRoot.transform.localPosition;
                }
            }
            else if (this.scrollType == ScrollType.HORIZONTAL)
            {
                // Horizontal case, mirrored to the right edge: last x 500, limit x 300,
                // elementWidth 100 gives 550 > 300 and distance 200, so the rest position is the
                // current one moved 250 to the left.
                if(lastElementPosition.x + elementWidth/2 > lowerLimit.position.x)
                {
                    float distance = Mathf.Abs(lastElementPosition.x) - Mathf.Abs(lowerLimit.position.x);
                    this.scrollPositionLowerReminder = this.scrollableRoot.transform.localPosition + Vector3.left * (distance + elementWidth/2);
                }
                else
                {
                    this.scrollPositionLowerReminder = this.scrollableRoot.transform.localPosition;
                }
            }

            // Later calls, such as InitializeScrollList, recompute only the lower rest position
            // and keep the first upper one.
            if(firstTime)
            {
                this.scrollPositionUpperReminder = this.scrollableRoot.transform.localPosition;
                firstTime = false;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        float deltaTime = Time.deltaTime;
        // The state blocks are separate ifs checked in order, so a state set in one block can run
        // in a later block in the same frame. For example, STOPPING can become SNAPPING or STOPPED
        // and be processed right away.
        if(scrollState == ScrollStates.FIXING_POSITION)
        {
            if (this.upperLimitExceeded)
            {
                // Eases toward the rest position on the side that was overshot. Within 0.1 units
                // it clears the flag and stops.
                this.scrollableRoot.transform.localPosition = Vector3.Lerp(this.scrollableRoot.transform.localPosition, this.scrollPositionUpperReminder, this.fixingPositionEaseVelocity * deltaTime);
                if (Vector3.Distance(this.scrollableRoot.transform.localPosition, this.scrollPositionUpperReminder) < 0.1f)
                {
                    this.upperLimitExceeded = false;
                    this.scrollState = ScrollStates.STOPPED;
                }
            }

            if (this.lowerLimitExceeded)
            {
                this.scrollableRoot.transform.localPosition = Vector3.Lerp(this.scrollableRoot.transform.localPosition, this.scrollPositionLowerReminder, this.fixingPositionEaseVelocity * deltaTime);
                if (Vector3.Distance(this.scrollableRoot.transform.localPosition, this.scrollPositionLowerReminder) < 0.1f)
                {
                    this.lowerLimitExceeded = false;
                    this.scrollState = ScrollStates.STOPPED;
                }
            }
        }

        // Decays velocity after release. Once it reaches zero, the next state depends on whether a
        // limit was passed and whether snapping is enabled.
        if (scrollState == ScrollStates.STOPPING)
        {
            float deceleration = this.decelerationEaseVelocity;
            float distance = 0;
    
            // Reaching a limit switches to the harder deceleration. Distance is measured from the
            // first or last element to that limit.
            if (this.UpperLimitReatched())
            {
                this.SetUpperLimitFlag();
                deceleration = this.hardDecelerationEaseVelocity;
                distance = Vector3.Distance(scrollableElements[0].transform.position, this.upperLimit.position);
            }
            if (this.LowerLimitReatched())
            {
                this.SetLowerLimitFlag();
                deceleration = this.hardDecelerationEaseVelocity;
                distance = Vector3.Distance(scrollableElements[scrollableElements.Length - 1].transform.position, this.lowerLimit.position);
            }

            // Already beyond the allowed overscroll: velocity is dropped at once instead of
            // decaying.
            if (distance > this.maxDistanceFromLimit)
            {
                this.currentAcceleration = Vector3.zero;
            }

            // Exponential decay. Magnitudes of 0.05 or below are cut to zero so that the state can
            // leave STOPPING.
            this.currentAcceleration = Vector3.Lerp(this.currentAcceleration, Vector3.zero, deceleration * deltaTime);

            if (this.currentAcceleration.magnitude <= 0.05f)
            {
                this.currentAcceleration = Vector3.zero;
            }

            // With a limit flag set, the list eases back; otherwise it snaps to the nearest
            // element or stops.
            if (this.currentAcceleration == Vector3.zero)
            {
                if (this.upperLimitExceeded || this.lowerLimitExceeded)
                {
                    this.scrollState = ScrollStates.FIXING_POSITION;
                }
                else if (this.snapping)
                {
                    this.SnapCloserElement();
                }
                else
                {
                    this.scrollState = ScrollStates.STOPPED;
                }
            }

           // Velocity is applied as a world-space displacement once per frame.
           this.scrollableRoot.position += this.currentAcceleration;
        }

        // Snap sets snappedPosition. The root lerps there and is placed exactly once within 0.1
        // units.
        if (scrollState == ScrollStates.SNAPPING)
        {
            this.scrollableRoot.localPosition = Vector3.Lerp(this.scrollableRoot.localPosition, this.snappedPosition, this.snappingEaseVelocity * deltaTime);

            if (Vector3.Distance(this.scrollableRoot.localPosition, this.snappedPosition) < 0.1f)
            {
                this.scrollableRoot.localPosition = this.snappedPosition;
                this.scrollState = ScrollStates.STOPPED;
            }
        }

        // Clearing moved here means that a later tap is forwarded again once the list has settled.
        if (scrollState == ScrollStates.STOPPED)
        {
            this.currentAcceleration = Vector3.zero;
            moved = false;
        }

        // Counted only while dragging, giving Stop the number of frames to average over.
        if(scrollState == ScrollStates.MOVING)
        {
            this.nFrames++;
        }
    }

    #region Debug
    void OnDrawGizmos()
    {
        if (scrollableElements != null && scrollableElements.Length > 0 && scrollableElements[0] != null)
        {
            Vector3 firstElementPosition = GetFirstElementPosition();
            this.DrawPoint(firstElementPosition, Color.white);

            firstElementPosition = GetLastElementPosition();
            this.DrawPoint(firstElementPosition, Color.white);

            // The rest positions are local to this object, so they are converted to world space
            // before drawing.
            this.DrawPoint(transform.TransformPoint(this.scrollPositionUpperReminder), Color.red);
            this.DrawPoint(transform.TransformPoint(this.scrollPositionLowerReminder), Color.green);

            Gizmos.color = Color.red;
            Gizmos.DrawLine(this.scrollableRoot.position, this.transform.TransformPoint(this.scrollPositionUpperReminder));
            Gizmos.color = Color.green;
            Gizmos.DrawLine(this.scrollableRoot.position, this.transform.TransformPoint(this.scrollPositionLowerReminder));

            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(GetFirstElementPosition(), new Vector3(this.elementWidth, this.elementWidth, .1f));
        }
    }

    /// <summary>
    /// Draws a 20-unit cross centred on the point in the given colour.
    /// </summary>
    private void DrawPoint(Vector3 _position, Color _color)
    {
        Debug.DrawLine(_position, _position + Vector3.up * 20, _color);
        Debug.DrawLine(_position, _position + Vector3.left * 20, _color);
        Debug.DrawLine(_position, _position + Vector3.right * 20, _color);
        Debug.DrawLine(_position, _position + Vector3.down * 20, _color);
    }
    #endregion

    #region InputHandling

    public override void OnTouchDown(InputManager.TouchCollision _collisionInfo)
    {
        // While scrolling is disabled the base handler is skipped, but OnTouchDownEvent still
        // fires.
        if (!disableScroll)
        {
            base.OnTouchDown(_collisionInfo);
		    accumulatedDragForce = Vector3.zero;
        }

        if(this.OnTouchDownEvent != null)
        {
            OnTouchDownEvent();
        }
    }

    public override void OnTouchUp(InputManager.TouchCollision _collisionInfo)
    {
        base.OnTouchUp(_collisionInfo);

        // Only a touch that moved 20 units or less counts as a tap. The release is forwarded to
        // the first UIControl in the ray hits that is not a ScrollList, which keeps this list from
        // receiving its own tap.
        if(!moved)
        {
            if (scrollableElements != null && scrollableElements.Length > 0)
            {
                Ray touchRay = _collisionInfo.touchRay;
                RaycastHit[] hits = Physics.RaycastAll(touchRay); 
                for (int i = 0; i < hits.Length; i++) 
                {
                    UIControl control = hits[i].transform.GetComponent<UIControl>();
                    if (control != null && control.GetComponent<ScrollList>() == null)
                    {
                        StartCoroutine(this.ElementTouchedCoroutine(control, _collisionInfo));
                        break;
                    }
                }
            }
        }

        // Clears the per-drag state before Stop turns the drag into inertia.
        this.outOfBounds = false;
        this.currentDistance = 0;
        this.Stop();

        if (this.OnTouchUpEvent != null)
        {
            OnTouchUpEvent();
        }
    }

    /// <summary>
    /// Simulates a press on the element: touch down, a 0.1-second wait, then touch up with the same
    /// collision info.
    /// </summary>
    private IEnumerator ElementTouchedCoroutine(UIControl _uiControl, InputManager.TouchCollision _collisionInfo)
    {
        _uiControl.OnTouchDown(_collisionInfo);
        yield return new WaitForSeconds(0.1f);
        _uiControl.OnTouchUp(_collisionInfo);
    }

    public override void OnTouchCancelled()
    {
        // Cancelling settles the list the same way a release does, but never forwards a tap.
        if (!disableScroll)
        {
            base.OnTouchCancelled();
			this.Stop();
			
			this.outOfBounds = false;
        }

        // Listeners receive OnTouchUpEvent on cancel as well.
        if(this.OnTouchUpEvent != null)
        {
            OnTouchUpEvent();
        }
    }

    public override void OnTouchMoved(InputManager.TouchCollision _collisionInfo, Vector3 _newPosition)
    {
        // Dragging needs at least two elements.
        if (!disableScroll && scrollableElements.Length > 1)
        {
            base.OnTouchMoved(_collisionInfo, _newPosition);

            // The first event of a drag only seeds the previous position, so the delta is zero.
            if (this.oldTouchPosition == Vector3.zero)
            {
                this.oldTouchPosition = _newPosition;
            }

            //Input position
            Vector3 touchPosition = (_newPosition) - (oldTouchPosition);
            this.oldTouchPosition = _newPosition;

            //Clamp input axis
            Vector3 inputAxisClamp = new Vector3(Mathf.Abs(this.scrollListAxis.x), Mathf.Abs(this.scrollListAxis.y), 
                                                 Mathf.Abs(this.scrollListAxis.z));

            // The delta is limited to the scrolling axis, then clamped to 300 units so that a jump
            // in input cannot throw the list.
            touchPosition.Scale(inputAxisClamp);
            touchPosition = Vector3.ClampMagnitude(touchPosition, 300);

            float speedCoefficient = 1f;
            float limitDistance = 0;
            
            //Get input direction
            Vector3 normalizedInputAxis;
            // Direction comes from the first touch's deltaPosition rather than _newPosition. After
            // masking, normalizing again leaves only the sign along the axis for comparison with
            // scrollListAxis.
            Vector2 moveDir = InputHandler.Touches[0].deltaPosition.normalized;
            normalizedInputAxis = new Vector3(moveDir.x, InputHandler.Touches[0].deltaPosition.normalized.y, 0);
            normalizedInputAxis.Scale(inputAxisClamp);

            // When a limit is reached, its overscroll distance is recorded and velocity is
            // dropped. Otherwise the flag clears, unless the drag was already marked outOfBounds.
            if (this.UpperLimitReatched())
            {
                limitDistance = Vector3.Distance(GetFirstElementPosition(), this.upperLimit.position);
                this.SetUpperLimitFlag();
                currentAcceleration = Vector3.zero;
            }
            else if (!this.outOfBounds)
            {
                this.upperLimitExceeded = false;
            }

            if (this.LowerLimitReatched())
            {
                this.SetLowerLimitFlag();
                limitDistance = Vector3.Distance(this.GetLastElementPosition(), this.lowerLimit.position);
                currentAcceleration = Vector3.zero;
            }
            else if (!this.outOfBounds)
            {
                this.lowerLimitExceeded = false;
            }

            // With limitDistance 0 the coefficient stays 1. At maxDistanceFromLimit or beyond it
            // reaches 0 or less, but the branches below handle that range.
            speedCoefficient *= (1 - (limitDistance / maxDistanceFromLimit));
            
            // A drag back toward the content after an overshoot moves at full speed. For the upper
            // limit that is opposite scrollListAxis, since upper overshoot only happens while
            // moving forward.
            if (upperLimitExceeded && normalizedInputAxis.normalized == this.scrollListAxis * -1)
            {
                this.outOfBounds = false;
                this.scrollableRoot.transform.localPosition += touchPosition;
            }
            else if (lowerLimitExceeded && normalizedInputAxis.normalized == this.scrollListAxis)
            {
                this.outOfBounds = false;
                this.scrollableRoot.transform.localPosition += touchPosition;
            }
            else if (limitDistance < this.maxDistanceFromLimit)
            {
                this.scrollableRoot.transform.localPosition += touchPosition * speedCoefficient;
            }
            else if(!this.outOfBounds)
            {
                if (upperLimitExceeded && normalizedInputAxis.normalized == this.scrollListAxis)
                {
                    this.outOfBounds = true;
                    this.currentAcceleration = Vector3.zero;
                    this.accumulatedDragForce = Vector3.zero;
                }
                else
                    if (lowerLimitExceeded && normalizedInputAxis.normalized == this.scrollListAxis * -1)
                    {
                        this.outOfBounds = true;
                        this.currentAcceleration = Vector3.zero;
                        this.accumulatedDragForce = Vector3.zero;
                    }
            }

            // Stays MOVING while events arrive, so Update keeps counting nFrames.
            this.scrollState = ScrollStates.MOVING;
            Vector3 normalizedForce = this.GetNormalizedInputForce();
            // Pushing past the allowed overscroll adds no force, so releasing there creates no
            // fling.
            if (!this.outOfBounds)
            {
                accumulatedDragForce += normalizedForce;
            }

            // Compares against lastScrollListPosition from the previous event, so it must run
            // before that field is updated.
            this.UpdateDirectionStatus();

            this.lastScrollListPosition = this.scrollableRoot.position;
            if (currentDistance > 20)
            {
                this.moved = true;
            }
        }
    }

    void Stop()
    {
        // Does nothing when scrolling is disabled or the list is empty; the state is left as it
        // was.
        if (this.disableScroll || this.scrollableElements.Length == 0)
        {
            return;
        }

        Vector3 firstElementPosition = this.GetFirstElementPosition();

        // A limit flag is set here only when overscroll is already beyond maxDistanceFromLimit.
        if (this.UpperLimitReatched() &&
            Vector3.Distance(firstElementPosition, this.upperLimit.position) > this.maxDistanceFromLimit)
        {
            this.SetUpperLimitFlag();
        }

        Vector3 lastElementPosition = this.GetLastElementPosition();

        if (this.LowerLimitReatched() &&
            Vector3.Distance(lastElementPosition, this.lowerLimit.position) > this.maxDistanceFromLimit)
        {
            this.SetLowerLimitFlag();
        }

        scrollState = ScrollStates.STOPPING;
        // Average force per dragged frame. Example: (0,-30,0) over 10 frames gives (0,-3,0), whose
        // magnitude 3 is at least the device threshold of 2, so it becomes velocity. When nFrames
        // is 0 the division gives infinite factors and can produce NaN, for instance with no
        // accumulated force.
        Vector3 averageForce = accumulatedDragForce * (1f / nFrames);
        oldTouchPosition = Vector3.zero;

        if (this.upperLimitExceeded == false && this.lowerLimitExceeded == false &&
            this.currentAcceleration.magnitude < this.maxAcceleration)
        {
            this.currentAcceleration += averageForce;
        }

        // A weak release, a NaN average or any limit flag means no inertia, so STOPPING ends on
        // the next frame.
        if(float.IsNaN(averageForce.x) || averageForce.magnitude < dragUmbral || this.upperLimitExceeded || this.lowerLimitExceeded)
        {
            this.currentAcceleration = Vector3.zero;
        }

        // With snapInDirection, nFrames is kept so that SnapCloserElement can average the drag,
        // and it is reset there.
        if (!this.snapInDirection)
        {
            this.nFrames = 0;
        }
    }
    #endregion
	
	#region Snap methods
	void SnapCloserElement()
	{
		// Picks the element whose world position is nearest snapPosition. On a tie the earlier
		// index wins.
		float minDistance = float.MaxValue;
		int index = 0;
		foreach( GameObject item in this.scrollableElements)
		{
			float distance = Vector3.Distance(item.transform.position, this.snapPosition.position);
			if (distance < minDistance)
			{
				minDistance = distance;
				this.indexToSnap = index;
			}
			index++;
		}

        // A strong enough drag moves one element past the nearest one, against the drag direction.
        // Example: accumulated magnitude 30 over 10 frames gives 3 > 2.
        if (this.snapInDirection)
        {
            float averageDragMagnitude = 0;
            if (this.nFrames != 0)
            {
                averageDragMagnitude = this.accumulatedDragForce.magnitude * (1f / this.nFrames);
            }
            
            if (averageDragMagnitude > 2)
            {
                // At either end neither branch applies, so the state stays STOPPING. The next
                // frame calls this again with nFrames now 0, and it snaps to the nearest element.
                if (this.forwardDirection && this.indexToSnap > 0)
                {
                    this.MovePrevious(indexToSnap);
                }
                else if (!forwardDirection && this.indexToSnap < this.scrollableElements.Length - 1)
                {
                    this.MoveNext(indexToSnap);
                }
            }
            else
            {
                this.Snap(indexToSnap);
            }

            this.nFrames = 0;
        }
        else
        {
            this.Snap(indexToSnap);
        }
	}

	/// <summary>
	/// Enters SNAPPING with a target that moves the root by the element's offset from snapPosition
	/// along the axis only. Example, vertical: snap y 0 and element y 120 give an offset of
	/// (0,-120,0). The world-space offset is added to the root's local position.
	/// </summary>
	void Snap(int _elementIndex)
	{
		GameObject elementToSnap = this.scrollableElements[_elementIndex];
	
		scrollState = ScrollStates.SNAPPING;
		Vector3 distance = snapPosition.position - elementToSnap.transform.position;
        distance.Scale(new Vector3(Mathf.Abs(this.scrollListAxis.x), Mathf.Abs(this.scrollListAxis.y), Mathf.Abs(this.scrollListAxis.z)));
		snappedPosition = scrollableRoot.localPosition + distance;
	}
	#endregion
	
	#region utils
    /// <summary>
    /// Per-event force from the first touch's deltaPosition, masked to the axis and scaled.
    /// Example: delta (3,40) on a vertical list with multiplier 0.01 gives (0,0.4,0). It is zero
    /// unless that touch is in the Moved phase.
    /// </summary>
    Vector3 GetNormalizedInputForce()
    {
        Vector3 inputForce = Vector3.zero;

        if (InputHandler.TouchCount >= 1)
        {
			if( InputHandler.Touches[0].phase == DeviceInput.Phase.Moved) 
			{
                //Input position
                Vector3 touchPosition = new Vector3(InputHandler.Touches[0].deltaPosition.x, InputHandler.Touches[0].deltaPosition.y);

                //Clamp input axis
                Vector3 inputAxisClamp = new Vector3(Mathf.Abs(this.scrollListAxis.x), Mathf.Abs(this.scrollListAxis.y),
                                                     Mathf.Abs(this.scrollListAxis.z));

                touchPosition.Scale(inputAxisClamp);

                inputForce = touchPosition * this.inputForceMultiplier;
			}
        }

        return inputForce;
    }

    /// <summary>
    /// Sets forwardDirection from how the root moved since lastScrollListPosition and adds that
    /// distance to currentDistance. No movement leaves both unchanged.
    /// </summary>
    void UpdateDirectionStatus()
    {
        float length;
        Vector3 direction;
        
        Vector3 distance = this.scrollableRoot.transform.position - lastScrollListPosition;
        length = distance.magnitude;
        direction = (this.scrollableRoot.transform.position - lastScrollListPosition).normalized;

        if (direction != Vector3.zero)
        {
            // Exact vector equality, so any off-axis component in the movement counts as not
            // forward.
            if (direction == this.scrollListAxis)
            {
                this.forwardDirection = true;
            }
            else
            {
                this.forwardDirection = false;
            }

            this.currentDistance += length;
        }
    }

    /// <summary>
    /// Checked only while not STOPPED and while moving against scrollListAxis. The last element
    /// must be off the limit point, and then LimitReatched decides.
    /// </summary>
    bool LowerLimitReatched()
    {
        bool lowerLimitReached = false;
        if (this.scrollState != ScrollStates.STOPPED && this.scrollableElements.Length >= 1 && !this.forwardDirection)
        {
            Vector3 lastElementPosition = GetLastElementPosition();

            if (Vector3.Distance(lastElementPosition, this.lowerLimit.position) > 0)
            {
                lowerLimitReached = this.LimitReatched(lastElementPosition, this.lowerLimit.position, false);
            }
        }
        return lowerLimitReached;
    }

    /// <summary>
    /// Mirror of the lower check, applied while moving forward, using the first element and
    /// upperLimit.
    /// </summary>
    bool UpperLimitReatched()
    {
        bool upperLimitReached = false;
        if (this.scrollState != ScrollStates.STOPPED && this.forwardDirection)
        {
            Vector3 firstElementPosition = GetFirstElementPosition();

            if (Vector3.Distance(firstElementPosition, this.upperLimit.position) > 0)
            {
                upperLimitReached = this.LimitReatched(firstElementPosition, this.upperLimit.position, true);
            }
        }
        return upperLimitReached;
    }

    /// <summary>
    /// Uses the sign from BravoMaths.AngleDir of the element-to-limit vector. The upper case flips
    /// the sign, so for both limits a negative result means reached.
    /// </summary>
    bool LimitReatched(Vector3 _elementPosition, Vector3 _scrollLimit, bool _upper)
    {
        bool limitReached;

        Vector3 _position = _elementPosition;
        Vector3 distance = _position - _scrollLimit;

        float dot = 0;

        if (this.scrollType == ScrollType.VERTICAL)
        {
            dot = BravoMaths.AngleDir(distance, Vector3.right, Vector3.forward);
        }
        if (this.scrollType == ScrollType.HORIZONTAL)
        {
            dot = BravoMaths.AngleDir(distance, Vector3.up, Vector3.forward);
        }

        if (_upper)
        {
            dot *= -1;
        }
            
        if (dot < 0)
        {
            limitReached = true;
        }
        else
        {
            limitReached = false;
        }
            
        return limitReached;
    }

    /// <summary>
    /// Upper and lower flags are kept mutually exclusive. Setting one clears the other only when it
    /// was not already set.
    /// </summary>
    private void SetUpperLimitFlag()
    {
        if (!this.upperLimitExceeded)
        {
            this.upperLimitExceeded = true;
            this.lowerLimitExceeded = false;
        }
    }

    private void SetLowerLimitFlag()
    {
        if (!this.lowerLimitExceeded)
        {
            this.lowerLimitExceeded = true;
            this.upperLimitExceeded = false;
        }
    }

    /// <summary>
    /// World position of element 0; requires a non-empty array.
    /// </summary>
    private Vector3 GetFirstElementPosition()
    {
        Vector3 inputAxisClamp = new Vector3(Mathf.Abs(this.scrollListAxis.x), Mathf.Abs(this.scrollListAxis.y),
                                             Mathf.Abs(this.scrollListAxis.z));

        Vector3 _position = scrollableElements[0].transform.position;
        return _position;
    }

    /// <summary>
    /// World position of the last element; requires a non-empty array.
    /// </summary>
    private Vector3 GetLastElementPosition()
    {
        Vector3 inputAxisClamp = new Vector3(Mathf.Abs(this.scrollListAxis.x), Mathf.Abs(this.scrollListAxis.y),
                                             Mathf.Abs(this.scrollListAxis.z));

        Vector3 _position = scrollableElements[scrollableElements.Length - 1].transform.position;
        return _position;
    }
	#endregion

	#region PublicMethods
    /// <summary>
    /// Populates the scroll with a list of object given list.
    /// Initializes ScrollBounds
    /// </summary>
    /// <param name="_scrollableElements">Elements.</param>
    public void InitializeScrollList(List<MonoBehaviour> _scrollableElements)
    {
        // Every overload ends in the GameObject[] version, which replaces the array and runs
        // UpdateBounds.
        GameObject[] _elements = System.Array.ConvertAll<MonoBehaviour, GameObject>(_scrollableElements.ToArray(),
        delegate(MonoBehaviour item) { return item.gameObject; });

        this.InitializeScrollList(_elements);
    }

    /// <summary>
    /// Populates the scroll with a list of objects given array.
    /// Initializes ScrollBounds
    /// </summary>
    /// <param name="_scrollableElements">Elements.</param>

    public void InitializeScrollList(MonoBehaviour[] _scrollableElements)
    {
        
        GameObject[] _elements = System.Array.ConvertAll<MonoBehaviour, GameObject>(_scrollableElements,
           delegate(MonoBehaviour item) { return item.gameObject; });

        this.InitializeScrollList(_elements);
    }

    /// <summary>
    /// Populates the scroll with a list of objects given a list of gameobjects.    
    /// Initializes ScrollBounds
    /// </summary>
    /// <param name="_scrollableElements">Elements.</param>
    public void InitializeScrollList(List<GameObject> _scrollableElements)
    {
        this.InitializeScrollList(_scrollableElements.ToArray());
    }

    /// <summary>
    /// Populates the scroll with a list of objects given an array.
    /// Initializes ScrollBounds
    /// </summary>
    /// <param name="_scrollableElements">Elements.</param>
    public void InitializeScrollList(GameObject[] _scrollableElements)
    {
        this.scrollableElements = _scrollableElements;
        // Reparents and relayers the new elements and recomputes the lower rest position. The
        // upper one is kept from the first call.
        this.UpdateBounds();
    }

    /// <summary>
    /// Moves the root back to the upper rest position, then drops the element array.
    /// InitializeScrollList must supply elements before anything reads scrollableElements again.
    /// </summary>
    public void Reset()
    {
        if (scrollableElements.Length > 0)
        {
            this.scrollableRoot.transform.localPosition = this.scrollPositionUpperReminder;
        }

        this.scrollableElements = null;
        this.currentAcceleration = Vector3.zero;
    }

    public void Clear()
    {
        // Destroys each element's GameObject but leaves the array holding the references.
        foreach(GameObject _gameObject in scrollableElements) 
        {
            Destroy(_gameObject);
        }
    }

    public void ResetPosition()
    {
        this.scrollableRoot.transform.localPosition = this.scrollPositionUpperReminder;
    }

    /// <summary>
    /// Valid indices run from 0 to Length - 2; other values only log an error. Example: with 5
    /// elements, index 3 snaps to element 4.
    /// </summary>
    public void MoveNext(int _indexElement)
    {
        if (_indexElement > this.scrollableElements.Length - 2)
        {
            Debug.LogError("Max index to move is: " + (this.scrollableElements.Length - 2));
        }
        else
        {
            this.Snap(_indexElement+1);
        }
    }

    /// <summary>
    /// Valid indices start at 1; index 0 only logs an error.
    /// </summary>
    public void MovePrevious(int _indexElement)
    {
        if (_indexElement < 1)
        {
            Debug.LogError("Min index to move is: " + 1);
        }
        else
        {
            this.Snap(_indexElement - 1);
        }
    }

    /// <summary>
    /// Finds the element by reference and deletes it by index, or logs when it is absent.
    /// </summary>
    public void Delete(GameObject _elementToDelete)
    {
        int index = 0;
        bool found = false;
        foreach (GameObject _element in scrollableElements)
        {
            if (_element == _elementToDelete)
            {
                found = true;
                break;
            }
            index++;
        }

        if (!found)
        {

            Debug.LogError(_elementToDelete.name + " not finded in scrollableElements");
        }
        else
        {
            Delete(index);
        }
    }

    /// <summary>
    /// Unless the element is last, every later element shifts by the gap between it and the next
    /// one. Example: deleted at local y 0 and next at y -100 gives direction (0,1,0) and distance
    /// 100. The followers move up 100 and the lower rest position moves 100 down.
    /// </summary>
    public void Delete(int _indexToDelete)
    {
        Vector3 elementToDeletePosition = this.scrollableElements[_indexToDelete].transform.localPosition;

        if (_indexToDelete < this.scrollableElements.Length - 1)
        {
            Vector3 direction = (elementToDeletePosition - this.scrollableElements[_indexToDelete + 1].transform.localPosition).normalized;
            float distance = Vector3.Distance(elementToDeletePosition, this.scrollableElements[_indexToDelete + 1].transform.localPosition);
            for (int i = _indexToDelete + 1; i < this.scrollableElements.Length; i++)
            {
                this.scrollableElements[i].transform.localPosition += distance * direction;
            }

            this.scrollPositionLowerReminder -= direction * distance;
        }
        // The element is destroyed and removed from the array; the array shrinks by one.
        Destroy(this.scrollableElements[_indexToDelete]);

        scrollableElements = RemoveIndices(scrollableElements, _indexToDelete);
    }
    #endregion

	#region privateMethod
	/// <summary>
	/// Copies every element except index RemoveAt into a shorter array. Example: [A,B,C] with 1
	/// gives [A,C].
	/// </summary>
	GameObject[] RemoveIndices(GameObject[] IndicesArray, int RemoveAt)
	{
		GameObject[] newIndicesArray = new GameObject[IndicesArray.Length - 1];
	
		int i = 0;
		int j = 0;	
		while(i < IndicesArray.Length)
		{
		    if(i != RemoveAt) 
		    {
		        newIndicesArray[j] = IndicesArray[i];
		        j++;
		    }
		    i++;
		}
		return newIndicesArray;
	}
	#endregion
	
	#region TestingMethods
    /// <summary>
    /// Largest sprite width and height found anywhere in the hierarchy under _root, starting from
    /// _totalSize.
    /// </summary>
    private Vector2 GetObjectSize(Transform _root, Vector2 _totalSize)
    {
        // Without a SpriteRenderer the MinValue size never exceeds the running total, so that node
        // adds nothing.
        Vector2 rootSize = new Vector2(float.MinValue, float.MinValue);
        SpriteRenderer _spriteRenderer = _root.GetComponent<SpriteRenderer>();

        if (_spriteRenderer != null)
        {
            rootSize = new Vector2(_spriteRenderer.bounds.max.x - _spriteRenderer.bounds.min.x, _spriteRenderer.bounds.max.y - _spriteRenderer.bounds.min.y);
        }

        if (rootSize.x > _totalSize.x)
        {
            _totalSize = new Vector2(rootSize.x, _totalSize.y);
        }
        if (rootSize.y > _totalSize.y)
        {
            _totalSize = new Vector2(_totalSize.x, rootSize.y);
        }

        foreach (Transform _child in _root)
        {
            rootSize = GetObjectSize(_child, _totalSize);

            if (rootSize.x > _totalSize.x)
            {
                _totalSize = new Vector2(rootSize.x, _totalSize.y);
            }
            if (rootSize.y > _totalSize.y)
            {
                _totalSize = new Vector2(_totalSize.x, rootSize.y);
            }
        }
            
        return _totalSize;
    }
	#endregion
}
