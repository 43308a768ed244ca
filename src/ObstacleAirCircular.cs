/*
 * An obstacle that spins by angularVelocity degrees per second in its own space. Initialize sets
 * either the fixed initialRotation or a random yaw from 0 to 360.
 */
using UnityEngine;

public class ObstacleAirCircular : Obstacle {

	public Vector3 initialRotation;
	public Vector3 angularVelocity;
	public bool randomInitialRotation;
	
	private Transform myTransform;

	private void Awake()
	{
		this.myTransform = this.transform;
	}

	private void Update()
	{
		myTransform.Rotate(angularVelocity * Time.deltaTime, Space.Self );
	}
	
	public override void Initialize ()
	{
		base.Initialize ();
		if(!randomInitialRotation)
		{
			this.transform.localEulerAngles = initialRotation;
		}
		else
		{
			this.transform.localEulerAngles = Vector3.up * Random.Range(0f, 360f);
		}
	}

}
