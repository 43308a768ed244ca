/*
 * Flies coin particles from this particle system into a target transform and reports each arrival
 * to the game HUD. AbsortionParticles plays the system, waits attractionTime and switches emission
 * off. Then, each frame, it pulls a growing number of the first particles toward destinyCoins at a
 * rising speed; each arrival kills the particle, plays the target animation and sound, and
 * notifies GameHudCanvas. When all have landed, the system dies or LeftShift is pressed, emission
 * is restored, the system is stopped and cleared, and the HUD computes its result. Awake must run
 * first, since it caches the system and its rate.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using UnityEngine.UI;

public class ParticleForceEditor : MonoBehaviour
{
	public Camera cameraUI;
	private ParticleSystem.Particle[] _particles;
	private ParticleSystem _system;

	public float attractionTime, timeBetweenParticle = 1f, particleChageTime = 0.1f, attractionIncrement;

	/// <summary>
	/// attractionForce grows by attractionIncrement every frame of the pull and is reset to zero
	/// when the pull ends, so each run starts slow again.
	/// </summary>
	private float attractionForce, delayBetweenParticles;

	public int particlesToMove, emissionRate;

	/// <summary>
	/// Keeps the rate read in Awake, so the pull can zero emission and put it back afterwards.
	/// </summary>
	private int _emissionRate;

	public Transform destinyCoins;

	public RectTransform canvasUI;

	public List<ParticleSystem.Particle> poolParticlesMoving = new List<ParticleSystem.Particle>();

    public Animator destinyAnimation;
    public string destinyAnimationToPlay;

    public MoneyPauseGamePlay moneyPauseGamePlay;
    void Awake()
	{
		_system = GetComponent<ParticleSystem>();
		_particles = new ParticleSystem.Particle[_system.particleCount];
		delayBetweenParticles = timeBetweenParticle;
		// This overwrites the inspector value of emissionRate with the system's own rate.
		emissionRate = (int)_system.emissionRate;
		_emissionRate = emissionRate;
	}

	void Update()
	{
		// LeftShift starts a new pull only while no particle is alive; during a pull, the same key
		// ends it.
		if (!isSystemAlive() && Input.GetKeyDown(KeyCode.LeftShift))
			AbsortionParticlesHandler();
	}

	bool isSystemAlive()
	{
		if (_system && _system.IsAlive())
			return true;
		else
			return false;
	}

	public void SetMouseClickOrigin()
	{
		Vector3 origin = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		transform.position = origin;
	}

	public void SetOriginByTransform(Transform origin)
	{
		transform.position = origin.position;
	}

	public void SetOriginByTransform(Vector3 origin)
	{
		transform.position = origin;
	}

	public void AbsortionParticlesHandler()
	{
		if (!isSystemAlive())
		{
			StartCoroutine(AbsortionParticles());
		}
	}

	public IEnumerator AbsortionParticles()
	{
		if (!_system.isPlaying)
			_system.Play();

		Vector3 _distance = Vector3.zero;
		Vector3 _normalDirection = Vector3.zero;

		yield return new WaitForSeconds(attractionTime);

		_system.emissionRate = 0;
		// The buffer is resized to the particles alive after the wait. GetParticles fills at most
		// its length, and counterPart is compared with this length to detect that all have landed.
		_particles = new ParticleSystem.Particle[_system.particleCount];

		if (poolParticlesMoving.Count <= 0)
			poolParticlesMoving = new List<ParticleSystem.Particle>(_particles);
		int movingParticles = particlesToMove;
		int counterPart = 0;

		// frac keeps the particle count at the start and is passed to the HUD on every arrival.
		int frac = _system.GetParticles(_particles);
		while (_system.isPlaying)
		{
			int count = _system.GetParticles(_particles);
			attractionForce += attractionIncrement;
            
			for (int i = 0; i < count; i++)
			{
				// Only indexes below movingParticles - 1 move: with particlesToMove 3, the first
				// two particles fly at once, and with 1, none move until the chronometer adds one.
				if (i < movingParticles - 1)
				{
					_particles[i].position = Vector3.MoveTowards(_particles[i].position, destinyCoins.position, Time.deltaTime * attractionForce);

					// MoveTowards returns the target itself once the step reaches it, so a zero
					// distance marks an arrival.
					if (Vector3.Distance(destinyCoins.position, _particles[i].position) <= 0f)
					{
                        destinyAnimation.speed = 2f;
                        destinyAnimation.Play(destinyAnimationToPlay);
						_particles[i].lifetime = 0;
						counterPart++;
                        GetComponent<AudioSource>().Play();
						GameHudCanvas.Instance.HandlerOnBatteryBankChangedEventDelay(frac);
					}
                    // Once the target clip has played through and no transition runs, Rebind
                    // resets the animator so the next arrival plays it from the start.
                    if (destinyAnimation.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f && !destinyAnimation.IsInTransition(0))
                    {
                        destinyAnimation.Rebind();
                    }
                }
            }

			// The chronometer counts frames, not seconds: with timeBetweenParticle 1 and
			// particleChageTime 0.1, one more particle joins every ten frames.
			if (ParticleTimeChronometer() <= 0)
			{
				movingParticles += 1;
				delayBetweenParticles = timeBetweenParticle;
			}

			// Moved positions and zeroed lifetimes take effect only once written back here.
			_system.SetParticles(_particles, count);

			if (counterPart == _particles.Length || !isSystemAlive() || Input.GetKeyDown(KeyCode.LeftShift))
			{
				attractionForce = 0;
				_system.emissionRate = _emissionRate;
				_system.Stop();
                _system.Clear();
                destinyAnimation.Play(destinyAnimationToPlay);

                GameHudCanvas.Instance.CalculateResult();
                yield break;
			}

			yield return null;
		}
	}

	float ParticleTimeChronometer()
	{
		delayBetweenParticles -= particleChageTime;
		return delayBetweenParticles;
	}

	void OnParticleCollision(GameObject other)
	{
	}

	void PoolController()
	{
		for (int i = poolParticlesMoving.Count - 1; i >= 0; i--)
		{
			if (Vector3.Distance(destinyCoins.position, _particles[i].position) <= 0f)
			{
				Debug.LogWarning("Particula " + _particles[i].position.ToString());
				var _particleReference = poolParticlesMoving.Find(x => _particles[i].Equals(x));
				poolParticlesMoving.Remove(_particleReference);
				
				if (poolParticlesMoving.Count <= 0)
				{
					Debug.LogWarning("Parando el sistema de partículas");
					_system.Stop();
					_system.Clear();
					_emissionRate = 15;
					break;
				}
			}
		}
	}
}
