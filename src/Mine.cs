/*
 * Runs a mine obstacle. MineWarning plays a warning sound and turns the laser yellow. MineExplode
 * hides the laser and tweens the mine upward while spinning, and the end of that rise fires
 * particles, sound and damage to the player scaled by distance. Initialize restores the laser,
 * visibility and position so the object can be used again after DelayedDesactivate turns it off.
 */
using UnityEngine;

public class Mine : Obstacle {
	
	public Transform mine;
	public float damage;
	/// <summary>
	/// Compared against squared distance, not plain distance.
	/// </summary>
	const float DISTANCE_TO_ZERO_DAMAGE = 4.0f;

	public ParticleSystem explodeParticles;
	public AudioClip explodeSound;
	public AudioClip warningSound;
	public GameObject laser;

	TweenConfig tweenConfig;
	TweenConfig rotateConfig;

	void Awake() {
		tweenConfig = new TweenConfig().localPosition(Vector3.up * 1.5f).setEaseType(EaseType.ExpoOut).onComplete(MineAnimationEnd);
		rotateConfig = new TweenConfig().localRotation(Vector3.up * 800).setEaseType(EaseType.ExpoIn);
	}

	public void MineWarning() {
		SoundManager.Instance.Play3DSound(warningSound, mine.GetComponent<AudioSource>());
		laser.GetComponent<Renderer>().material.SetColor("_Color", Color.yellow);
	}

	public void MineExplode() {
		laser.SetActive(false);
		Go.to(mine, 0.4f, tweenConfig);
		Go.to(mine, 0.4f, rotateConfig);
	}

	public void MineAnimationEnd() {
		explodeParticles.gameObject.SetActive(true);
		explodeParticles.Play();
		SoundManager.Instance.Play3DSound(explodeSound, mine.GetComponent<AudioSource>()); 

		if (GameObject.FindGameObjectWithTag("Player") != null) {
			RunbotPlayer playerScript = GameObject.FindGameObjectWithTag("Player").GetComponent<RunbotPlayer>();
			if (playerScript == null) {
				Debug.LogError("[ERROR] - Doing damage to a null player");
			}
			else {
				float distanceToPlayer = (playerScript.transform.position - this.transform.position).sqrMagnitude;

				// Damage falls linearly with squared distance from damage+1.5 at zero. With damage
				// 10 at 1 unit it is 1*-10/4+10+1.5 = 9, and it reaches zero at a squared distance
				// of 4*11.5/10 = 4.6, about 2.1 units.
				float extraDamage = distanceToPlayer * -damage / DISTANCE_TO_ZERO_DAMAGE + damage + 1.5f;

				if(extraDamage > 0)
					playerScript.RecieveDamage(extraDamage, this.gameObject, true);
			}

			// Hiding and deactivation happen only when a Player object exists.
			mine.GetComponent<Renderer>().enabled = false;
			Invoke("DelayedDesactivate", 1);
		}
	}

	/// <summary>
	/// Overload with the tween parameter, serving as the completion callback set in Awake.
	/// </summary>
	public void MineAnimationEnd(AbstractTween _tween) {
		MineAnimationEnd();
	}

	void DelayedDesactivate() {
		this.gameObject.SetActive(false);
	}

	void Reset() {
		laser.SetActive(true);
		mine.GetComponent<Renderer>().enabled = true;
		mine.localPosition = Vector3.zero;
		if (Application.isPlaying) {
			laser.GetComponent<Renderer>().material.SetColor("_Color", Color.green);
		}
	}

	public override void Initialize() {
		base.Initialize();
		Reset();
	}
}
