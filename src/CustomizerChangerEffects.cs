/*
 * Drives the particle and audio effects of a changer sequence. HitFloor shows the floor burst,
 * plays a sound, starts a repeating sparks loop and raises HitFloorEvent. StartParticles enables
 * the customizer effect, and StopChangingParticles ends the sparks by stopping every coroutine.
 * Awake hides both effect objects so neither shows before it is triggered.
 */
using UnityEngine;
using System.Collections;

public class CustomizerChangerEffects : MonoBehaviour 
{
	public GameObject hitFloor;
	public GameObject enableCustomizer;
	public ParticleSystem sparks;
	public Transform[] sparksSpawnPoints;
	public GameObject upParticles;

	public AudioClip touchFloorAudio;

	public delegate void CustomizerChangerHandler();
	private event CustomizerChangerHandler hitFloorHandlers;
	/// <summary>
	/// Subscriptions are combined and removed under a lock on this instance, so concurrent adds and
	/// removes do not lose handlers.
	/// </summary>
	public event 
		CustomizerChangerHandler HitFloorEvent { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] add { hitFloorHandlers = (CustomizerChangerHandler)System.Delegate.Combine(hitFloorHandlers, value); } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] remove { hitFloorHandlers = (CustomizerChangerHandler)System.Delegate.Remove(hitFloorHandlers, value); } }



	public void Awake()
	{
		hitFloor.SetActive(false);
		enableCustomizer.SetActive(false);
	}
	public void HitFloor()
	{
		hitFloor.SetActive(true);
		hitFloor.GetComponent<ParticleSystem>().Play();
		StartCoroutine(StartSparksEmission());
		SoundManager.Instance.Play2DSound(touchFloorAudio);

		if (hitFloorHandlers != null)
			hitFloorHandlers();
	}
	public void StartParticles()
	{
		enableCustomizer.SetActive(true);
		enableCustomizer.GetComponent<ParticleSystem>().Play();
		upParticles.GetComponent<ParticleSystem>().Stop();
	}
	IEnumerator StartSparksEmission()
	{
		// Each pass waits a random 0.1 to 0.8 seconds, moves the sparks to a random spawn point,
		// plays them, then starts a new pass. The loop therefore runs until StopAllCoroutines. An
		// empty spawn point array throws on the index below.
		yield return new WaitForSeconds(Random.Range(0.1f, 0.8f));
		sparks.transform.position = sparksSpawnPoints[Random.Range(0, sparksSpawnPoints.Length)].position;
		yield return new WaitForEndOfFrame();
		sparks.Play();
		StartCoroutine(StartSparksEmission());
	}
	public void StopChangingParticles()
	{
		StopAllCoroutines();
		upParticles.GetComponent<ParticleSystem>().Play();
	}
	public void StopUpParticles()
	{
		upParticles.GetComponent<ParticleSystem>().Stop();
		enableCustomizer.GetComponent<ParticleSystem>().Stop();
		// Samples the out clip at its full length, which snaps the object to that clip's final
		// pose without playing it.
		GetComponent<Animation>().GetClip("CustomizerChangerOut").SampleAnimation(gameObject,GetComponent<Animation>()["CustomizerChangerOut"].length);
	}
}
