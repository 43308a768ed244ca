/*
 * Turns the object to face the main camera each frame and pulses its scale between its starting
 * scale and a fraction of it.
 */
using UnityEngine;

public class BillBoardPulse : MonoBehaviour
{
	private Vector3 originalScale;
	private bool scaleUp;
	public float pulseSpeed = 10;
	public float minScaleMultiplier = 0.5f;
	
	private Transform cameraTransform;
	private Transform myTransform;
	
	private void Start()
	{
		cameraTransform = Camera.main.transform;
		myTransform = transform;
		originalScale = myTransform.localScale;
	}
	
	private void Update()
	{
		if (cameraTransform != null) {
			// Negative up is passed as the up vector, which flips the look orientation.
			myTransform.LookAt(cameraTransform.position, -Vector3.up);
		}
		
		Vector3 currentScale = myTransform.localScale;
		// At full size the scale starts shrinking, and at minScaleMultiplier of full size it
		// starts growing. With original x 2 and multiplier 0.5, it swings between 2 and 1 at
		// pulseSpeed units per second.
		if (currentScale.x >= originalScale.x) {
			scaleUp = false;	
		} 
		
		if (myTransform.localScale.x <= originalScale.x * minScaleMultiplier) {
			scaleUp = true;
		}
		
		if (scaleUp) {
			myTransform.localScale = Vector3.MoveTowards(myTransform.localScale, originalScale, Time.deltaTime * pulseSpeed);
		} else {
			myTransform.localScale = Vector3.MoveTowards(myTransform.localScale, Vector3.zero, Time.deltaTime * pulseSpeed);
		}
	}
}
