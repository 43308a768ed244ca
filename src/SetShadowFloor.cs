/*
 * Caches its transform and renderer in Start, then deactivates its own game object.
 */
using UnityEngine;

public class SetShadowFloor : MonoBehaviour {
	public Matrix4x4 matrix;
	public Vector4 lightDirection;
	
	private Transform myTransform;
	private int frameCheck;
	private Renderer myRenderer;
	
	private void Start () {
		// CACHE VARIABLES
		myTransform = transform;
		myRenderer = GetComponent<Renderer>();
		gameObject.SetActive(false);
	}
}
