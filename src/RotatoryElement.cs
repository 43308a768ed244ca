/*
 * Spins this object around its local up axis every frame while activateRotation is set, at
 * rotatoryVelocity degrees per second.
 */
using UnityEngine;

public class RotatoryElement : MonoBehaviour 
{
	public enum DirectionType
	{
		LEFT,
		RIGHT
	}

	public DirectionType direction;
	public bool activateRotation = true;
	public float rotatoryVelocity = 1;
	void Start () 
	{
		
	}
	
	void Update () 
	{
		if (activateRotation) 
		{
			RotateElement ();
		
		}
	}

	private void RotateElement()
	{
		// LEFT gives positive angles and RIGHT negative ones. A velocity of 90 with RIGHT turns
		// -90 degrees per second at any frame rate.
		float directionMultiplier = 0;

		if (direction == DirectionType.LEFT)
		{
			directionMultiplier = 1;
		}
		else if (direction == DirectionType.RIGHT)
		{
			directionMultiplier = -1;
		}
		
		transform.Rotate (Vector3.up * ((rotatoryVelocity) * (directionMultiplier)) * Time.deltaTime);
	}
}
