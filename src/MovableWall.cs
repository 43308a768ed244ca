/*
 * An obstacle whose movableWall child waits out a start delay, then slides along local left. It
 * reverses each time it has travelled more than maxDistance, and Initialize restores the start
 * state.
 */
using UnityEngine;

public class MovableWall : Obstacle {

	public Transform movableWall;
	public float velocity;
	public float delay;

	private Vector3 previousPosition;
	private float accumulatedDisplacement;
	private Vector3 originalPosition;
	private float timeCounter;

	private float direction = 1;
	private float maxDistance = 6;

	private void Awake()
	{
		originalPosition = movableWall.transform.localPosition;
	}

	private void Update()
	{
		timeCounter -= Time.deltaTime;
		if(timeCounter >= 0)
			return;

		// Initialize sets previousPosition to zero as a marker, so the first moving frame takes
		// the current position instead of counting distance from the origin.
		if(previousPosition == Vector3.zero)
			previousPosition = this.movableWall.localPosition;

		movableWall.localPosition += Vector3.left* (velocity * Time.deltaTime)*direction;
		accumulatedDisplacement += Vector3.Distance(movableWall.localPosition, previousPosition);
		// For example, with velocity 2 the wall covers 6 units in about 3 s and then reverses.
		if(accumulatedDisplacement > maxDistance)
		{
			direction *= -1;
			accumulatedDisplacement = 0;
		}
		previousPosition = movableWall.localPosition;

		if(Input.GetKeyDown(KeyCode.LeftCommand))
		{
			this.transform.Rotate(Vector3.up * 90);
			this.Initialize();
	 	}
	}
	
	public override void Initialize ()
	{
		base.Initialize ();
		movableWall.GetComponent<Obstacle>().Initialize();
		movableWall.transform.localPosition = originalPosition;
		accumulatedDisplacement = 0;
		timeCounter = delay;
		previousPosition = Vector3.zero;
		direction = 1;
	}
	
}
