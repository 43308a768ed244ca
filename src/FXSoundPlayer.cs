/*
 * Sends a clip to SoundManager's 2D playback on this object's required AudioSource, using either
 * the inspector clip or one passed in.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class FXSoundPlayer : MonoBehaviour
{
	public AudioClip soundClip;
	public List<AudioClip> clips = new List<AudioClip>();

	public void PlaySound()
	{
		SoundManager.Instance.Play2DSound(soundClip,GetComponent<AudioSource>());

	}
	public void PlaySound(AudioClip _clip)
	{
		SoundManager.Instance.Play2DSound(_clip,GetComponent<AudioSource>());
	}

}
