/*
 * A surprise wall that, when triggered, slides linearly over time seconds to triggerDistance along
 * local forward while its flares turn to damageColor. Reset returns it to the origin with okColor
 * flares.
 */
using UnityEngine;

public class SurpriseMovableWall : SurpriseObstacle 
{
	public Transform wall;
	public AudioClip enableSound;
	public SurpriseTrigger surpriseTrigger;
	public float triggerDistance;
	public float time;
	public exSprite[] flares;
	public Color okColor;
	public Color damageColor;
	
	private TweenChain tweenChain;
	
	public override void RandomInitialization()
	{
		// A fresh chain and tween are built on every trigger.
		tweenChain = new TweenChain();
		
		Tween tween = new Tween(wall, this.time, new TweenConfig().localPosition(Vector3.forward * triggerDistance).setEaseType(EaseType.Linear));
		
		tweenChain.append(tween);

		tweenChain.goToAndPlay(0);
		SoundManager.Instance.Play3DSound(enableSound, wall.GetComponent<AudioSource>());

		foreach(exSprite _flare in this.flares)
		{
			_flare.color = damageColor;
		}

	}
	
	public override void Reset()
	{
		wall.localPosition = Vector3.zero;
		wall.gameObject.SetActive(true);
		surpriseTrigger.transform.localPosition = Vector3.zero;
		// The trigger is moved along its own forward axis, so its rotation decides the direction.
		surpriseTrigger.transform.Translate(Vector3.forward * triggerDistance, Space.Self);

		foreach(exSprite _flare in this.flares)
		{
			_flare.color = okColor;
		}
	}
}
