/*
 * Each time this object is enabled, it shows PoseStore's latest photo in a RawImage and plays a
 * flash. The flash alpha rises from 0 to 1 over _timeMax seconds, then falls back to 0 over the
 * same time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class OnTakePicture : MonoBehaviour
{

	public PoseStore poseStore;
	public RawImage imageRaw;
	public Image flash;
	// Use this for initialization
	void OnEnable()
	{
		imageRaw.texture = poseStore.image;
		StartCoroutine(AnimationFlash(flash, 0.1f));
	}

	IEnumerator AnimationFlash(Image _flash, float _timeMax)
	{
		float time = 0;
		// With _timeMax 0.1, multiplicador is 10, so 0.05 s in gives an alpha of 0.5.
		float multiplicador = 1 / _timeMax;

		while (time < _timeMax)
		{
			time += Time.deltaTime;
			float _currentAp = 1 * (time * multiplicador);
			_flash.color = new Color(_flash.color.r, _flash.color.g, _flash.color.b, _currentAp);
			yield return null;
		}

		// Restarts the fade-out from exactly full strength.
		time = _timeMax;

		while (time > 0)
		{
			time -= Time.deltaTime;
			float _currentAp = 1 * (time * multiplicador);
			_flash.color = new Color(_flash.color.r, _flash.color.g, _flash.color.b, _currentAp);

			yield return null;
		}
	}
}
