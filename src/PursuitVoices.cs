/*
 * The voices of the robot's pursuers: while enabled (from the end of the intro until the run starts
 * over) it plays one of its clips at random, waiting a random time between minDelay and maxDelay
 * seconds before each.
 */
using UnityEngine;

public class PursuitVoices : MonoBehaviour
{
	public AudioClip[] voices;
	public float minDelay = 6f;
	public float maxDelay = 12f;

	private float nextVoiceTime;

	void OnEnable()
	{
		ScheduleNextVoice();
	}

	void Update()
	{
		if (Time.time < nextVoiceTime)
		{
			return;
		}

		if (voices != null && voices.Length > 0)
		{
			AudioClip voice = voices[Random.Range(0, voices.Length)];
			SoundManager.Instance.Play2DSound(voice);
		}

		ScheduleNextVoice();
	}

	private void ScheduleNextVoice()
	{
		nextVoiceTime = Time.time + Random.Range(minDelay, maxDelay);
	}
}
