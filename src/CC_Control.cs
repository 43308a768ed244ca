/*
 * A posable joint that tints its material to show selection and takes a world rotation, applying
 * it as local Euler angles except on frozen axes.
 */
using UnityEngine;

[System.Serializable]
public class CC_Control : MonoBehaviour {

	public static CC_Control current;
	
	public bool Freeze_X;
	public bool Freeze_Y;
	public bool Freeze_Z;
	
	[HideInInspector]
	public Transform myTransform;

	private Material material;
	
	// Use this for initialization
	void Start () {
		// The first joint to start becomes current, and later joints leave it as it is.
		if(current == null)
			current = this;

		if(myTransform == null)
			myTransform = transform;

		material = GetComponent<Renderer>().material;
	}
	
	public void SetColor(Color _color)
	{
		material.color = _color;
	}

	public void SetRotation (Quaternion _rotation){
		// Removing the parent's rotation turns the world rotation into one relative to the parent,
		// which is what localEulerAngles expects.
		if (transform.parent != null){
			_rotation = Quaternion.Inverse (transform.parent.rotation) * _rotation;
		}
		// Each unfrozen axis is written on its own, so a frozen axis keeps its current local
		// angle.
		if (Freeze_X == false)
			transform.localEulerAngles = new Vector3 (_rotation.eulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z);
		if (Freeze_Y == false)
			transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, _rotation.eulerAngles.y, transform.localEulerAngles.z);
		if (Freeze_Z == false)
			transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, _rotation.eulerAngles.z);
	}
}
