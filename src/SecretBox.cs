/*
 * A secret box (a card for the game-over card draw) lying on the track. When the player runs into
 * it, GameMode counts it (and plays the HUD's card animation), and it hides with a sound and a
 * particle burst.
 */
using UnityEngine;

public class SecretBox : AbstractItem
{
	public AudioClip pickupSound;
	public GameObject pickupParticle;

	void Awake()
	{
		if (pickupParticle != null)
		{
			PoolManager.Instance.Register(pickupParticle);
		}
	}

	void OnTriggerEnter(Collider _collider)
	{
		if (_collider.CompareTag("Player"))
		{
			PickUp();
		}
	}

	private void PickUp()
	{
		// Only once: the box hides as soon as it is taken.
		if (!gameObject.activeSelf)
		{
			return;
		}

		PowerItem.PlayPickupEffects(pickupSound, pickupParticle, transform);

		gameObject.SetActive(false);

		GameMode.Instance.AddSecretBoxPicked(this);
	}

	public override void Initialize(string _currentModule)
	{
		currentModule = _currentModule;
		gameObject.SetActive(true);
	}
}
