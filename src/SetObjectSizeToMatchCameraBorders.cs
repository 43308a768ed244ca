/*
 * Scales this object once at Start so the screen-space extent of the first MeshRenderer on it or
 * its children, plus screenOffset pixels, fills the screen. Screen width sets the x scale and
 * screen height sets the z scale.
 */
using UnityEngine;

public class SetObjectSizeToMatchCameraBorders : MonoBehaviour {

	public float screenOffset;
	public Camera cameraToCenter;
	
	void Start()
	{
		MeshRenderer myMeshRenderer = GetComponentInChildren<MeshRenderer>();

		Vector3 min = cameraToCenter.WorldToScreenPoint(myMeshRenderer.bounds.min);
		Vector3 max = cameraToCenter.WorldToScreenPoint(myMeshRenderer.bounds.max);
			
		float scaleX = Screen.width / (max.x - min.x + screenOffset);
		float scaleZ = Screen.height / (max.y - min.y + screenOffset);

		transform.localScale = new Vector3(transform.localScale.x * scaleX, transform.localScale.y, transform.localScale.z * scaleZ);
	}
}
