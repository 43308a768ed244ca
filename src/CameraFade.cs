/*
 * A full-screen color laid over the camera's view, used to flash the screen white (a revive, the
 * ahead-start take-off) and clear it again. StartFade moves the overlay from its present color to
 * the given one over the given seconds; a color with alpha 0 clears the screen.
 */
using UnityEngine;

public class CameraFade : MonoBehaviour
{
	/// <summary>
	/// The overlay as it is now; alpha 0 leaves the view untouched.
	/// </summary>
	public Color currentScreenOverlayColor = new Color(0f, 0f, 0f, 0f);

	private Color targetScreenOverlayColor = new Color(0f, 0f, 0f, 0f);
	private Color startScreenOverlayColor = new Color(0f, 0f, 0f, 0f);
	private float fadeDuration;
	private float fadeElapsed;
	private bool fading;

	/// <summary>
	/// Fades the overlay to _newScreenOverlayColor in _fadeDuration seconds; 0 seconds sets it at once.
	/// </summary>
	public void StartFade(Color _newScreenOverlayColor, float _fadeDuration)
	{
		if (_fadeDuration <= 0f)
		{
			currentScreenOverlayColor = _newScreenOverlayColor;
			targetScreenOverlayColor = _newScreenOverlayColor;
			fading = false;
			return;
		}

		startScreenOverlayColor = currentScreenOverlayColor;
		targetScreenOverlayColor = _newScreenOverlayColor;
		fadeDuration = _fadeDuration;
		fadeElapsed = 0f;
		fading = true;
	}

	void Update()
	{
		if (!fading)
		{
			return;
		}

		fadeElapsed += Time.deltaTime;
		float t = Mathf.Clamp01(fadeElapsed / fadeDuration);
		currentScreenOverlayColor = Color.Lerp(startScreenOverlayColor, targetScreenOverlayColor, t);

		if (t >= 1f)
		{
			fading = false;
		}
	}
}
