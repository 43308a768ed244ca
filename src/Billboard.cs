/*
 * Turns the object every frame to face a camera, using the main camera when none is assigned.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    public Transform cameraTransform = null;
    private Transform myTransform = null;

	void Start () 
    {
        if (cameraTransform == null)
        {
            cameraTransform = Camera.main.transform;
        }

        myTransform = transform;
	}
	
	void Update () 
    {
        if (cameraTransform != null)
        {
            // The up hint is world down, so the facing is rolled 180 degrees compared with a plain
            // LookAt.
            myTransform.LookAt(cameraTransform.position, -Vector3.up);
        }
	}
}
