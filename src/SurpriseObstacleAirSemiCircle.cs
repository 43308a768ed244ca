/*
 * A semicircle obstacle. Reset rotates it and shifts it 3 units along its own right axis, and the
 * trigger plays a 0.2 s tween back to the local origin along with a sound.
 */
using UnityEngine;

public class SurpriseObstacleAirSemiCircle : SurpriseObstacle {
	public Transform semiCircleObject;
	public Vector3 rotation;
	public AudioClip enableSound;
	
	private TweenChain tweenChain;
	
	
	void Awake()
	{
		// The chain is built once here and replayed from time 0 on each trigger.
		tweenChain = new TweenChain();
		
		Tween tween = new Tween(semiCircleObject, 0.2f, new TweenConfig().localPosition(Vector3.zero));
		
		tweenChain.append(tween);
	}
	
	public override void RandomInitialization()
	{
		tweenChain.goToAndPlay(0);
		SoundManager.Instance.Play3DSound(enableSound, this.GetComponent<AudioSource>());

	}
	
	public override void Reset()
	{
		semiCircleObject.localPosition = Vector3.zero;
		semiCircleObject.localEulerAngles = rotation;
		semiCircleObject.Translate(Vector3.right * 3f, Space.Self);
	}
}
