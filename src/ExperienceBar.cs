/*
 * Shrinks a sliced border sprite to a fraction of its initial width, and emits a short particle
 * burst at the bar's filled edge whenever the fraction grows.
 */
using UnityEngine;

public class ExperienceBar : MonoBehaviour
{
	public exSpriteBorder spriteBorder;
	public Transform particleEffect;
	public Transform LevelUp;
	private ParticleSystem particleEffectCache;
	private float originalWidth;

	/// <summary>
	/// Starts at 1, so a first SetPercentage call never counts as growth.
	/// </summary>
	private float oldPercentage = 1f;

	private void Awake()
	{
		Initialize();
		particleEffect.gameObject.SetActive(false);
	}

	private void Initialize()
	{
		if(particleEffectCache ==  null)
		{
			originalWidth = this.spriteBorder.width;
			if (spriteBorder != null)
			{
				particleEffect.position = spriteBorder.transform.position - Vector3.forward;
				particleEffectCache = particleEffect.GetComponent<ParticleSystem>();
			}
		}
	}

	public void SetPercentage(float _percentage)
	{
		_percentage = Mathf.Clamp01(_percentage);
		if(particleEffectCache == null)
			Initialize();
		
		spriteBorder.width = _percentage * originalWidth;
		if(_percentage > oldPercentage)
		{
			particleEffect.gameObject.SetActive(true);
			// Places the burst at the filled end, one unit toward the camera and ten units back.
			// For example, 0.5 of width 200 at scale 1 gives 100 minus 10, which is 90 right of
			// the border.
			particleEffect.position = spriteBorder.transform.position - Vector3.forward + Vector3.right*_percentage*originalWidth * spriteBorder.scale.x - Vector3.right * 10;
			particleEffectCache.Emit(4);
		}
		else
		{
			particleEffect.gameObject.SetActive(false);
		}

		oldPercentage = _percentage;
	}
}
