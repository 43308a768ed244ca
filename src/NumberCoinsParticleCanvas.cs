/*
 * Shows a short coloured text for half a second at the screen position of a world target, and
 * keeps it over the target every frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class NumberCoinsParticleCanvas : MonoBehaviour {

	public Text text;
	public RectTransform rectTransform;
	public Transform target;
	
	// Update is called once per frame
	void Update () {
		if (target != null) {
			rectTransform.position = RectTransformUtility.WorldToScreenPoint (Camera.main, target.position);
		}
	}

	public void DelayHandle(string _text, Transform _target, Color _color) {
		// Stopping the earlier coroutine means a new call restarts the half-second timer, instead
		// of the old timer clearing the new text.
		StopAllCoroutines ();

		text.text = string.Empty;
		target = _target;
		if (target != null) {
			rectTransform.position = RectTransformUtility.WorldToScreenPoint (Camera.main, target.position);
		}
		text.color = _color;
		StartCoroutine (Delay (_text));
	}

	private IEnumerator Delay (string _text) {
		text.text = _text;
		yield return new WaitForSeconds(0.5f);
		text.text = string.Empty;
	}
}
