/*
 * A pooled pickup that reacts when a collider tagged "Player" enters its trigger. It plays a
 * sound, spawns a pooled particle at its position, hides itself, then applies its type's effect to
 * the player and bumps the matching mission counters. Awake registers the particle prefab with the
 * pool so GetPool can serve it later. Initialize reactivates the item for a module and lifts it
 * one unit.
 */
using UnityEngine;

public class PowerUp : AbstractItem
{
	public POWERUP_TYPE type = POWERUP_TYPE.Magnetic;
	public AudioClip pickupSound;
	public GameObject pickupParticle;
	public GameObject jetPackTuto;

	public enum POWERUP_TYPE
	{
		Magnetic,
		AutoArmorRefill,
		AutoShieldRefill,
		AutoShootRefill,
		Jetpack,
		ScoreMultiplier
	}


	// Use this for initialization
	void Awake ()
	{
		PoolManager.Instance.Register (pickupParticle);
	}
	

	void OnTriggerEnter (Collider _collider)
	{
		if (_collider.CompareTag ("Player")) {
			// The tutorial event is sent for every powerup type while the tutorial flag is on.
			if (Blackboard.Instance.showTutorial) {
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("Tutorial:Game:8");
			}
			
			SoundManager.Instance.Play2DSound (pickupSound);
			// The pooled instance is reused, so position and rotation are set each time, the
			// rotation copied from the prefab.
			GameObject particle = PoolManager.Instance.GetPool (pickupParticle).GetElement ().gameObject;
			particle.transform.position = transform.position;
			particle.transform.rotation = pickupParticle.transform.rotation;
			particle.SetActive (true);
			// Simulate, with its default restart, rewinds a reused system to the start before
			// Play.
			particle.GetComponent<ParticleSystem> ().Simulate (.005f, true);
			particle.GetComponent<ParticleSystem> ().Play ();
			// Hiding happens before the switch; the effect still applies because it only uses the
			// collider's components and singletons.
			gameObject.SetActive (false);

			switch (type) {
			case POWERUP_TYPE.Magnetic:
				_collider.GetComponent<RunbotPlayer> ().ConfigMagneticObjectPicked (true);

                BravoMissionManager.Instance.IncreaseValue ("COLLECT_MAGNETIC", 1);
				BravoMissionManager.Instance.IncreaseValue ("COLLECT_MAGNETIC_ACCUMULATIVE", 1);
				break;
			case POWERUP_TYPE.Jetpack:
				_collider.GetComponent<RunbotPlayer> ().ForceFly (false);
				BravoMissionManager.Instance.IncreaseValue ("COLLECT_JETPACK", 1);
				BravoMissionManager.Instance.IncreaseValue ("COLLECT_JETPACK_ACCUMULATIVE", 1);
				break;

			case POWERUP_TYPE.AutoArmorRefill:

				_collider.GetComponent<RunbotPlayer> ().UpdateAutoArmor (1);	//update auto armor
				
				BravoMissionManager.Instance.IncreaseValue ("COLLECT_AUTOARMOR", 1);
				BravoMissionManager.Instance.IncreaseValue ("COLLECT_AUTOARMOR_ACCUMULATIVE", 1);
				// Armor refill also switches the player's shield flag on.
				_collider.GetComponent<RunbotPlayer> ().shield.activateShield = true;
				break;
			case POWERUP_TYPE.AutoShootRefill:
				_collider.GetComponent<RunbotPlayer> ().UpdateAutoShoot (1);	//update auto shoot
				BravoMissionManager.Instance.IncreaseValue ("COLLECT_AUTOMISSILES", 1);
				BravoMissionManager.Instance.IncreaseValue ("COLLECT_AUTOMISSILES_ACCUMULATIVE", 1);
				break;


			case POWERUP_TYPE.AutoShieldRefill:
				_collider.GetComponent<RunbotPlayer> ().UpdateAutoShield (1);	//update auto shield
				BravoMissionManager.Instance.IncreaseValue ("COLLECT_AUTOSHIELD", 1);
				BravoMissionManager.Instance.IncreaseValue ("COLLECT_AUTOSHIELD_ACCUMULATIVE", 1);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("Game:PowerUp:Shield:1:Picked");
				break;
			
			// ScoreMultiplier touches no player component and counts no mission.
			case POWERUP_TYPE.ScoreMultiplier:
				GameMode.Instance.UpdateInGameMuliplierXp ();
				break;

			}
		}

	}

	/// <summary>
	/// The offset is added to the current position, so each call lifts the item another unit.
	/// </summary>
	public override void Initialize (string _module)
	{
		currentModule = _module;
		transform.position += Vector3.up;
		gameObject.SetActive (true);


	}
}
