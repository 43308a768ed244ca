/*
 * Returns the world position of nextModulePosition as the attach point for the next module, and on
 * the way copies forceForJump into any child AltitudeJumpObstacle's jumpForce; _cornerType is
 * ignored.
 */
using UnityEngine;

public class AltitudeChangeModule : Module 
{
	public Vector3 forceForJump;
	public Transform nextModulePosition;

	public override Vector3 GetNextModuleAttachPosition( Module.CORNER_TYPE _cornerType )
	{
		Vector3 nextAttachPosition = nextModulePosition.position;

        if (transform.GetComponentInChildren<AltitudeJumpObstacle>() != null)
        {
            transform.GetComponentInChildren<AltitudeJumpObstacle>().jumpForce = forceForJump;
        }
		return nextAttachPosition;
	}
}
