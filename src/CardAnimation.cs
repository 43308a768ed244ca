/*
 * Plays the HUD's card animation when a secret box is picked: the card icon swells and settles
 * back. It runs on unscaled time, so it also plays while the game is slowed.
 */
using System.Collections;
using UnityEngine;

public class CardAnimation : MonoBehaviour
{
	/// <summary>
	/// The card icon to pulse; this object when none is set.
	/// </summary>
	public Transform card;
	public float pulseScale = 1.5f;
	public float pulseDuration = 0.4f;

	private Vector3 originalScale;
	private bool pulsing;

	void Awake()
	{
		if (card == null)
		{
			card = transform;
		}
		originalScale = card.localScale;
	}

	public void HandleAnimationCard()
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		// A new pick restarts the pulse from the resting size.
		StopAllCoroutines();
		card.localScale = originalScale;
		StartCoroutine(Pulse());
	}

	private IEnumerator Pulse()
	{
		pulsing = true;
		float elapsed = 0f;
		float half = pulseDuration * 0.5f;

		while (elapsed < pulseDuration)
		{
			elapsed += Time.unscaledDeltaTime;
			// Up to pulseScale in the first half, back to 1 in the second.
			float t = elapsed < half ? elapsed / half : 1f - (elapsed - half) / half;
			card.localScale = originalScale * Mathf.Lerp(1f, pulseScale, Mathf.Clamp01(t));
			yield return null;
		}

		card.localScale = originalScale;
		pulsing = false;
	}

	void OnDisable()
	{
		if (pulsing)
		{
			card.localScale = originalScale;
			pulsing = false;
		}
	}
}
