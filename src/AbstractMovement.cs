/*
 * Deactivates the object once its elapsed time reaches LifeTime, and resets the counter so a
 * reused instance starts again from zero.
 */
using UnityEngine;

public abstract class AbstractMovement : MonoBehaviour {
	protected Transform myTransform;
	public float LifeTime{ get; set; }

	private float timeCounter;

	void Awake()
	{
		myTransform = transform;
	}

	protected virtual void Update()
	{
		if(timeCounter >= LifeTime)
		{
			timeCounter = 0;
			gameObject.SetActive(false);
		}

		timeCounter += Time.deltaTime;
	}
}
