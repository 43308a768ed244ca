/*
 * Draws a straight laser from point zero to effectDistance along forward. It fades in and widens
 * as its time runs toward the given duration, then deactivates itself.
 */
using UnityEngine;

public class TrackLaserLoadingEffect : LoadingEffectAbstract {
	public float effectDistance = 10.0f;
	public float maxWidth = 0.3f;
	public LineRenderer laserPath;
	public Color originalColorStart;
	public Color originalColorEnd;
	public bool avoidFlickering; 
	
	public override void Initialize(WeaponAbstract _sourceWeapon, float _duration)
	{
		duration = _duration;
		
		gameObject.SetActive(true);
		
		laserPath.SetPosition(0, Vector3.zero);
		laserPath.SetPosition(1, Vector3.forward * effectDistance);
		// Resetting progress lets each reactivation restart the effect from zero.
		currentDuration = 0;
		UpdateEffect();
	}
	
	void Update()
	{
		// UpdateEffect still runs on the frame that deactivates the object.
		if (currentDuration > duration) {
			gameObject.SetActive(false);
		}
		
		UpdateEffect();
	}
	
	void UpdateEffect()
	{
		float normalized = currentDuration / duration;
		
		if (!avoidFlickering) {
			// Little flickering effect to recreate the electric look
			if (normalized > 0.1f && normalized < 0.15f) {
				laserPath.GetComponent<Renderer>().enabled = false;
			} else if (normalized >= 0.2f && normalized < 0.25f) {
				laserPath.GetComponent<Renderer>().enabled = false;
			} else if (normalized >= 0.25f && normalized < 0.3f) {
				laserPath.GetComponent<Renderer>().enabled = false;
			} else {
				laserPath.GetComponent<Renderer>().enabled = true;
			}
		}
		
		// Alpha and width both follow progress. At 0.5, alpha is halved and width is half of
		// maxWidth.
		Vector4 normalizedColorMult = new Vector4(1, 1, 1, normalized);
		laserPath.SetColors(Vector4.Scale(originalColorStart, normalizedColorMult), Vector4.Scale(originalColorEnd, normalizedColorMult));
		laserPath.SetWidth(normalized * maxWidth, normalized * maxWidth);
		
		currentDuration += Time.deltaTime;
	}
}
