using UnityEngine;

public class BackgroundCamera : MonoBehaviour {
	
	private Camera mainCamera;
	
	void Start ()
	{
		mainCamera = Camera.main;
	}
	
	//rotamos la cámara de fondo según la cámara principal
	void Update ()
	{
		transform.rotation = mainCamera.transform.rotation;
	}
}
