/*
 * Sequencer event that moves the affected object along a Bezier spline over the event's Duration.
 * It turns the object toward a target transform, else a point on a second spline, else the path
 * tangent. Movement runs either in ProcessEvent from sequencer time or in FixedUpdate from its own
 * accumulated time, depending on updateInPhysicsUpdate. FireEvent captures the starting pose and
 * creates the iterators. StopEvent and UndoEvent restore the pose; StopEvent also clears the
 * iterator, which halts both update paths.
 */
using UnityEngine;

[USequencerEvent("Transform/Move object over spline")]
[USequencerFriendlyName("Move object over spline")]
public class uMoveOverSpline : USEventBase
{
	public BezierSplineComponent moveBezierSpline;
	public bool updateInPhysicsUpdate;
	public BezierSplineComponent lookBezierSpline;
	public Transform lookAtTarget;

	private BaseSpline.SplineIterator moveIterator;
	private BaseSpline.SplineIterator lookIterator;
	public float lookSpeed = 3f;
	public bool startLookingInstantly = true;

	private Vector3 lookAtPosition = Vector3.zero;

	private float accumulatedTime = 0;
	
	public Vector3 upVector = Vector3.up;
	
	private Quaternion sourceRotation = Quaternion.identity;
	private Vector3 sourcePosition = Vector3.zero;
	
	private bool initialPositionSet = false;

	private Transform lookTransform;

	public override void FireEvent()
	{
		if (!moveBezierSpline)
		{
			Debug.LogWarning("The USMatchObjectEvent event does not provice a spline", this);
			return;
		}
		
		sourceRotation = AffectedObject.transform.localRotation;
		sourcePosition = AffectedObject.transform.position;
		accumulatedTime = 0;
		moveIterator = moveBezierSpline.Spline.GetIterator();
		moveIterator.SetTransform(moveBezierSpline.transform);

		if (lookBezierSpline != null)
		{
			lookIterator = lookBezierSpline.Spline.GetIterator();
			lookTransform = lookBezierSpline.transform;
		}

		// With startLookingInstantly the object snaps to the spline start and faces its look
		// direction on fire, instead of turning gradually.
		if ((moveIterator != null) && startLookingInstantly && !initialPositionSet)
		{
			SetInitialTransform();
		}
	}

	public override void ProcessEvent(float deltaTime)
	{
		if (!moveBezierSpline)
		{
			Debug.LogWarning("The USMatchObjectEvent event does not provice a a spline", this);
			return;
		}

		// In physics mode FixedUpdate does all movement, so this path does nothing.
		if (updateInPhysicsUpdate)
		{
			return;
		}

		// Offset scales spline length by the fraction of Duration; length 20, Duration 4 and
		// deltaTime 1 give 5, a quarter of the way along.
		float offset = moveBezierSpline.Spline.Length * deltaTime / Duration;
		if (moveIterator == null)
		{
			return;
		}

		if (startLookingInstantly && !initialPositionSet)
		{
			SetInitialTransform();
		}
		moveIterator.SetOffset(offset);

		Vector3 direction;
		// Look priority: an explicit target wins, then the look spline, then the movement tangent.
		if ((lookAtTarget == null) && (lookBezierSpline != null))
		{
			offset = lookBezierSpline.Spline.Length * deltaTime / Duration;
			lookIterator.SetOffset(offset);
			lookAtPosition = lookTransform.TransformPoint(lookIterator.GetPosition());
			direction = (lookAtPosition - AffectedObject.transform.position).normalized;
		}
		else if (lookAtTarget != null)
		{
			lookAtPosition = lookAtTarget.position;
			direction = (lookAtPosition - AffectedObject.transform.position).normalized;
		}
		else
		{
			direction = moveIterator.GetTangent();
		}

		AffectedObject.transform.position = moveIterator.GetPosition();

		// This is the change since the previous call; times 1.0 then 1.1 give 0.1, and with
		// lookSpeed 3 the blend factor is 0.3. Abs keeps it positive if time runs backward.
		float physicsTimeStep = deltaTime - accumulatedTime;
		AffectedObject.transform.localRotation = Quaternion.Lerp(AffectedObject.transform.localRotation, Quaternion.LookRotation(direction, upVector), Mathf.Abs(physicsTimeStep) * lookSpeed);
		accumulatedTime = deltaTime;
	}

	void FixedUpdate()
	{
		if (!updateInPhysicsUpdate)
		{
			return;
		}

		// accumulatedTime is only advanced at the end, so the first fixed step places the object
		// at offset 0.
		float offset = moveBezierSpline.Spline.Length * accumulatedTime / Duration;
		if (moveIterator == null)
		{
			return;
		}

		if (startLookingInstantly && !initialPositionSet)
		{
			SetInitialTransform();
		}
		moveIterator.SetOffset(offset);

		Vector3 direction;
		if ((lookAtTarget == null) && (lookBezierSpline != null))
		{
			offset = lookBezierSpline.Spline.Length * accumulatedTime / Duration;
			lookIterator.SetOffset(offset);
			lookAtPosition = lookTransform.TransformPoint(lookIterator.GetPosition());
			direction = (lookAtPosition - AffectedObject.transform.position).normalized;
		}
		else if (lookAtTarget != null)
		{
			lookAtPosition = lookAtTarget.position;
			direction = (lookAtPosition - AffectedObject.transform.position).normalized;
		}
		else
		{
			direction = moveIterator.GetTangent();
		}
		
		AffectedObject.transform.position = moveIterator.GetPosition();

		// The rotation blend is fixed per physics step, for example 0.02 × 3 = 0.06.
		AffectedObject.transform.localRotation = Quaternion.Lerp(AffectedObject.transform.localRotation, Quaternion.LookRotation(direction, upVector), Time.fixedDeltaTime * lookSpeed);
		accumulatedTime += Time.fixedDeltaTime;
	}

	public override void StopEvent()
	{
		UndoEvent();
		initialPositionSet = false;
		// Clearing the iterator stops both update paths until FireEvent creates a new one.
		moveIterator = null;
	}
	
	public override void UndoEvent()
	{
		if (!AffectedObject)
			return;
		
		// Resetting the flag lets the next fire or update snap to the start again.
		initialPositionSet = false;
		AffectedObject.transform.localRotation = sourceRotation;
		AffectedObject.transform.position = sourcePosition;
	}

	void SetInitialTransform()
	{
		initialPositionSet = true;
		moveIterator.SetOffset(0);
		AffectedObject.transform.position = moveIterator.GetPosition();

		Vector3 direction;
		if ((lookAtTarget == null) && (lookBezierSpline != null))
		{
			lookIterator.SetOffset(0);
			lookAtPosition = lookIterator.GetPosition() + lookTransform.position;
			direction = (lookAtPosition - AffectedObject.transform.position).normalized;
		}
		else if (lookAtTarget != null)
		{
			lookAtPosition = lookAtTarget.position;
			direction = (lookAtPosition - AffectedObject.transform.position).normalized;
		}
		else
		{
			direction = moveIterator.GetTangent();
		}
		// The first facing is set directly rather than blended, so the object starts already
		// turned.
		AffectedObject.transform.localRotation = Quaternion.LookRotation(direction, upVector);
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		// Draws the current look point and a line to it, for checking the look direction in the
		// scene view.
		Gizmos.DrawSphere(lookAtPosition, 0.2f);
		Gizmos.DrawLine(AffectedObject.transform.position, lookAtPosition);
	}
}
