/*
 * Each frame closes a speed-scaled fraction of the remaining gap to the target, so the motion
 * eases in.
 */
using UnityEngine;

/// <summary>
/// Simple follow
/// </summary>

public class SimpleFollow : MonoBehaviour {
	public Transform target;
	public float speed;
	
	void Start () {
		
	}
	
	void Update () {
		transform.position = Vector3.Lerp (transform.position, target.position, Time.deltaTime * speed);
	}
}
