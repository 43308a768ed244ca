/*
 * Plays spark particles, a light animation and sounds through the object's own AudioSource when
 * either public method is called.
 */
using UnityEngine;

public class MehcanicalArms : MonoBehaviour {

	public ParticleSystem sparks;
	public AudioClip sparksSound;
	public AudioClip mechanicSounds;
	public GameObject sparkLight;

	public void StartSoldering()
	{
		sparks.Play();
		sparkLight.GetComponent<Animation>().Play();
		SoundManager.Instance.Play3DSound(sparksSound,GetComponent<AudioSource>());
	}

	public void MechanicMovement()
	{
		// The random pitch, from 0.8 to 1.4, stays set on the shared source for any later sound it
		// plays.
		GetComponent<AudioSource>().pitch = Random.Range(0.8f,1.4f);
		SoundManager.Instance.Play3DSound(mechanicSounds,GetComponent<AudioSource>());
	}
}
