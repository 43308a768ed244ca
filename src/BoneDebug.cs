/*
 * Draws the transform hierarchy below this object every frame, in edit mode too. Each parent-child
 * link is a white line, and each child's rotated axes are red, green and blue lines, 0.05 units
 * long. drawbone recurses depth first.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BoneDebug : MonoBehaviour
{
	void drawbone(Transform t)
	{
		foreach( Transform child in t )
		{
			float length = 0.05f;
			Vector3 vx = new Vector3(length,0,0);
			Vector3 vy = new Vector3(0,length,0);
			Vector3 vz = new Vector3(0,0,length);

			vx = child.rotation * vx;
			vy = child.rotation * vy;
			vz = child.rotation * vz;

			// The endpoints sit 10% and 90% of the way along the segment, leaving a gap at each
			// joint.
			Debug.DrawLine(t.position * 0.1f + child.position * 0.9f, t.position * 0.9f + child.position * 0.1f, Color.white);

			Debug.DrawLine(child.position, child.position + vx, Color.red);
			Debug.DrawLine(child.position, child.position + vy, Color.green);
			Debug.DrawLine(child.position, child.position + vz, Color.blue);

			drawbone(child);
		}
	}
	
    void Update()
	{
		drawbone(transform);
	}
}
