/*
 * Drives a FollowSpline car. Awake keeps the car's local pose. The trigger sets its movement time,
 * starts it and plays the siren. Reset resets the car, restores its pose and moves the trigger.
 */
using UnityEngine;

public class SurpriseTrackCar : SurpriseObstacle 
{
	public BezierSplineComponent spline;
	public FollowSpline car;

	public float triggerDistance;
	public float time;
	public AudioClip policeSound;
	public SurpriseTrigger surpriseTrigger;

	private Vector3 originalPosition;
	private Quaternion originalRotation;
	
	void Awake()
	{
		this.originalPosition = car.transform.localPosition;
		this.originalRotation = car.transform.localRotation;
	}
	
	public override void RandomInitialization()
	{
		// Set before Initialize, so the value is in place when the car starts.
		this.car.movementTime = time;
		this.car.Initialize();
		SoundManager.Instance.Play3DSound(policeSound, car.GetComponent<AudioSource>());
	}
	
	public override void Reset()
	{
		this.car.Reset();
		this.car.transform.localPosition = originalPosition;
		this.car.transform.localRotation = originalRotation;
		surpriseTrigger.transform.localPosition = Vector3.forward * triggerDistance;
	}
}
