/*
 * Keeps this object at a fixed positional offset from a followed transform every frame, after
 * adding a rotation offset once at start.
 */
using UnityEngine;

public class CameraUIPositioner : MonoBehaviour 
{
	public Transform transformToFollow;
	public Vector3 offset;
	public Vector4 offsetRotation;
		
	private void Start()
	{
		// The offset is added to the quaternion's x, y, z and w one component at a time rather
		// than composed as a rotation, and only here at startup.
		transform.rotation = new Quaternion(transform.rotation.x + offsetRotation.x, transform.rotation.y + offsetRotation.y, transform.rotation.z + offsetRotation.z, transform.rotation.w + offsetRotation.w);
	}

	private void Update()
	{
		SetPosition();
	}

	public void SetPosition()
	{
		transform.position = new Vector3(transformToFollow.position.x + offset.x, transformToFollow.position.y + offset.y, transformToFollow.position.z + offset.z);
		transform.rotation.Set(transform.rotation.x + offsetRotation.x, transform.rotation.y + offsetRotation.y, transform.rotation.z + offsetRotation.z, transform.rotation.w + offsetRotation.w);
	}
}
