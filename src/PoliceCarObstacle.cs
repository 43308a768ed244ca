/*
 * A police car surprise. Reset parks the car hidden, 20 units along its up axis from offset.
 * RandomInitialization shows it, plays the siren and tweens it down and round, and bobbing starts
 * once the tweens finish.
 */
using UnityEngine;

public class PoliceCarObstacle : SurpriseObstacle {
	
	public GameObject policeCar;
	public Vector3 initialRotation;
	public Vector3 finalRotation;
	public Vector3 offset;
	public AudioClip policeAudioclip;

	private Vector3 originalPosition;
	
	void Awake()
	{
	}
	
	public override void RandomInitialization()
	{
		// The move runs from 0 to 1 s, and the rotation starts at 0.3 s and lasts 0.7 s. Both end
		// at 1 s, when OnComplete enables bobbing.
		Tween tweenA = new Tween(policeCar.transform, 1f, new TweenConfig().localPosition(Vector3.up * 0.4f + this.offset).setEaseType(EaseType.CircOut));
        Tween tweenB = new Tween(policeCar.transform, 0.7f, new TweenConfig().rotation(finalRotation), OnComplete);
        TweenFlow tweenFlow = new TweenFlow();
		tweenFlow.insert(0f, tweenA);
		tweenFlow.insert(0.3f, tweenB);
		tweenFlow.play();
		SoundManager.Instance.Play3DSound(policeAudioclip, policeCar.GetComponent<AudioSource>());

		policeCar.gameObject.SetActive(true);
	}

	public void OnComplete(AbstractTween _tween)
	{
		policeCar.GetComponent<CameraBobbing>().bobbing = true;
	}
	
	public override void Reset()
	{
		policeCar.transform.localPosition = offset + (policeCar.transform.up * 20);
		policeCar.transform.localEulerAngles = initialRotation;
        policeCar.GetComponent<CameraBobbing>().bobbing = false;
        
		policeCar.SetActive(false);
	}
}
