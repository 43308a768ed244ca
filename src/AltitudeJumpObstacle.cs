/*
 * Obstacle subtype carrying a jumpForce vector hidden from the Inspector.
 */
using UnityEngine;

public class AltitudeJumpObstacle : Obstacle {

	[HideInInspector]
	public Vector3 jumpForce;
}
