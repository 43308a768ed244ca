/*
 * Orbits around rotationCenter about the world up axis at speed degrees per second.
 */
using UnityEngine;

public class CFX_Demo_RotateCamera : MonoBehaviour
{
	public Transform rotationCenter;
	public float speed = 30;
	/// <summary>
	/// Static, so one flag pauses every instance.
	/// </summary>
	public static bool rotating = true;

	// Update is called once per frame
	void Update()
	{
		if (rotating)
		{
			transform.RotateAround(rotationCenter.position, Vector3.up, speed * Time.deltaTime);
		}
	}
}
