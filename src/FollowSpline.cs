/*
 * Moves its object along one Bezier spline and turns it toward a point moving on a second spline,
 * along the movement tangent, or not at all. Speeds are set so each spline is covered in its
 * configured time. Each frame either advances the iterators by elapsed time or, with
 * setPositionByTime, jumps them to the offset for setSplineTime. Update does nothing until
 * Initialize has run, either from Awake with playOnAwake or from a caller.
 */
using UnityEngine;
using Spline;

public class FollowSpline : MonoBehaviour {
	public BezierSplineComponent moveBezierSpline;
	public BezierSplineComponent lookBezierSpline;
	public float movementTime = 1;
	public float lookTime = 1;
	public Vector3 upVector = Vector3.up;
	public bool setPositionByTime;
	public float setSplineTime;
	public bool disableLookAt;
	public bool playOnAwake;

	BaseSpline.SplineIterator moveIterator;
	BaseSpline.SplineIterator lookIterator;
	float movementSpeed;
	float lookSpeed;
	bool initialized;
	Vector3 lookAtPosition = Vector3.zero;

	void Awake() {
		if (playOnAwake) {
			Initialize();
		}
	}

	public void Initialize() {
		if (!initialized) {
			initialized = true;
			moveIterator = moveBezierSpline.Spline.GetIterator();
			moveIterator.SetTransform(moveBezierSpline.transform);
			// Speed in spline length per second, so the whole spline takes movementTime: a length
			// of 20 and a time of 4 give 5 per second.
			movementSpeed = moveBezierSpline.Spline.Length / movementTime;
			if(lookBezierSpline != null) {
				lookIterator = lookBezierSpline.Spline.GetIterator();
				lookIterator.SetTransform(lookBezierSpline.transform);
				lookSpeed = lookBezierSpline.Spline.Length / lookTime;
			}
		}
	}

	/// <summary>
	/// Only clears the flag, so Update stops until Initialize builds new iterators and speeds.
	/// </summary>
	public void Reset() {
		initialized = false;
	}

	void Update() {
		if (!initialized) {
			return;
		}

		if (!setPositionByTime) {
			moveIterator.Iterate(movementSpeed * Time.deltaTime);
			if(lookBezierSpline != null) {
				lookIterator.Iterate(lookSpeed * Time.deltaTime);
				lookAtPosition = lookIterator.GetPosition();
				// The direction uses the position from before this frame's move, because position
				// is assigned only at the end of Update.
				Vector3 lookAtDirection = (lookAtPosition - this.transform.position).normalized;
				this.transform.localRotation = Quaternion.LookRotation(lookAtDirection, upVector);
			}
			else if(!disableLookAt){
				this.transform.localRotation = Quaternion.LookRotation(moveIterator.GetTangent(), upVector);
			}
		}
		else {
			// Converts setSplineTime into a distance along the spline: length 20, movementTime 4
			// and setSplineTime 1 give offset 5.
			float setSplineTimeSpline = moveBezierSpline.Spline.Length * setSplineTime / movementTime;
			moveIterator.SetOffset(setSplineTimeSpline);
			if(lookBezierSpline != null) {
				setSplineTimeSpline = lookBezierSpline.Spline.Length * setSplineTime / lookTime;
				lookIterator.SetOffset(setSplineTimeSpline);
				lookAtPosition = lookIterator.GetPosition();
				Vector3 lookAtDirection = (lookAtPosition - this.transform.position).normalized;
				this.transform.localRotation = Quaternion.LookRotation(lookAtDirection, upVector);
			}
			else if(!disableLookAt) {
				this.transform.localRotation = Quaternion.LookRotation(moveIterator.GetTangent(), upVector); 
			}
		}

		this.transform.position = moveIterator.GetPosition();
	}
}
