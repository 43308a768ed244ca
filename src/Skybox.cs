using UnityEngine;

public class Skybox : MonoBehaviour {
	public Transform cameraToFollow;
	Transform myTransform;
	Vector3 lastTargetCameraPosition;

	// Use this for initialization
	void Start () {
		myTransform = transform;

		if (cameraToFollow == null) {
			cameraToFollow = Camera.main.transform;
		}
	}
	
	// Update is called once per frame
	void Update () {
		myTransform.rotation = cameraToFollow.rotation;
	}
}
