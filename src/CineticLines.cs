/*
 * Keeps a particle emitter ahead of the Player-tagged object, along its smoothed movement
 * direction, and points it back along that direction. Emission scales with per-frame displacement,
 * so the lines show only while moving. ToggleCineticLines switches the whole effect on or off.
 */
using UnityEngine;

public class CineticLines : MonoBehaviour {
	private const float MAX_EMISSION_RATE = 50;
	/// <summary>
	/// Squared per-frame displacement at which emission reaches MAX_EMISSION_RATE.
	/// </summary>
	private const float MAX_EMISSION_RATE_AT_SPEED = 0.3f;
	private const float CLAMP_MAX_EMISSION_RATE = 50;
	
	public float toTargetOffset = 5;
	private bool enableCineticLines = true;
	
	private Transform targetTransform;
	private Transform myTransform;
	
	private Vector3 lastPosition;
	private ParticleSystem myParticleSystem;
	private Quaternion originalRotation;
	
	private Vector3 movementDirection;
	
	void Start()
	{
		targetTransform = GameObject.FindGameObjectWithTag("Player").transform;
		myTransform = transform;
		myTransform.position = targetTransform.position;
		lastPosition = myTransform.position;
		myParticleSystem = GetComponent<ParticleSystem>();
	}
	
	void Update()
	{
		if (enableCineticLines) {
			myTransform.position = targetTransform.position + movementDirection.normalized * toTargetOffset;
			
			// This is a squared distance per frame, not units per second.
			float playerCurrentSpeed = (myTransform.position - lastPosition).sqrMagnitude;
			
			// Eases the direction toward the latest displacement. At deltaTime 0.02 it closes 2%
			// of the gap each frame.
			movementDirection = Vector3.Lerp(movementDirection, (myTransform.position - lastPosition), Time.deltaTime * 1);
			
			if (movementDirection != Vector3.zero) {
				myTransform.forward = -movementDirection;
			}
			
			lastPosition = myTransform.position;
			
			// Displacement 0.3 gives 0.09 squared, so 50 * 0.09 / 0.3 = 15 particles per second.
			// The rate is capped at 50.
			myParticleSystem.emissionRate = Mathf.Min(MAX_EMISSION_RATE * playerCurrentSpeed / MAX_EMISSION_RATE_AT_SPEED, CLAMP_MAX_EMISSION_RATE);
			
			// Stop particles if they are not needed
			if (playerCurrentSpeed < 0.01f) {
				GetComponent<ParticleSystem>().Clear();
				GetComponent<ParticleSystem>().Stop();
			} else {
				
				if (!GetComponent<ParticleSystem>().isPlaying) {
					GetComponent<ParticleSystem>().Play();
				}
			}
		}
	}
	
	public void ToggleCineticLines(bool _option)
	{
		enableCineticLines = _option;
		
		if (_option) {
			myParticleSystem.Play();
		} else {
			myParticleSystem.Stop();
			myParticleSystem.Clear();
		}
	}
}
