/*
 * Obstacle holding left and right turn points and next-module attach transforms.
 */
using UnityEngine;

public class CornerObstacle : Obstacle {
	
	public Transform turnPointLeft;
	public Transform turnPointRight;
	public Transform nextModuleLeftPosition;
	public Transform nextModuleRightPosition;
}
