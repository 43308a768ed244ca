/*
 * A battery (or, with bravoCoin, a power core) lying on the track. When the player runs into it,
 * GameMode counts its points, a battery also gives the robot its power, and it hides with a sound
 * and a particle burst. While the robot's magnetic field is on (RunbotPlayer's
 * onMagneticBateriesPickupConfig), batteries inside the field's reach fly to the robot and are
 * picked up when they get there.
 */
using UnityEngine;

public class PowerItem : AbstractItem
{
	public bool bravoCoin = false;
	public int powerQuantity = 1;
	public AudioClip pickupSound;
	public GameObject pickupParticle;

	/// <summary>
	/// Speed, in units per second, of a battery drawn by the magnet; it has to outrun the robot.
	/// </summary>
	public float magnetSpeed = 40f;
	/// <summary>
	/// Reach of the magnet when the robot's specs give no magneticFieldSize.
	/// </summary>
	public float defaultMagnetRadius = 15f;
	/// <summary>
	/// Point of the robot, from its feet, that drawn batteries head for.
	/// </summary>
	public Vector3 magnetTargetOffset = new Vector3(0f, 1f, 0f);
	public float magnetPickupDistance = 0.5f;

	// The last magnet state RunbotPlayer announced, and for which player, so that batteries placed
	// while the field is already on are drawn as well.
	private static RunbotPlayer magnetOwner;
	private static bool magnetOn;

	private Transform myTransform;
	private RunbotPlayer player;
	private bool magnetized;
	private bool attracted;

	void Awake()
	{
		myTransform = transform;

		if (pickupParticle != null)
		{
			PoolManager.Instance.Register(pickupParticle);
		}
	}

	void OnEnable()
	{
		attracted = false;
		Subscribe();
	}

	// A hidden battery stays subscribed: RunbotPlayer raises onMagneticBateriesPickupConfig without
	// checking for listeners.
	void OnDisable()
	{
		attracted = false;
	}

	void OnDestroy()
	{
		Unsubscribe();
	}

	private void Subscribe()
	{
		if (player != null)
		{
			return;
		}

		GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
		if (playerObject == null)
		{
			return;
		}

		player = playerObject.GetComponent<RunbotPlayer>();
		if (player == null)
		{
			return;
		}

		player.onMagneticBateriesPickupConfig += HandleMagneticBatteriesPickupConfig;
		magnetized = magnetOwner == player && magnetOn;
	}

	private void Unsubscribe()
	{
		if (player != null)
		{
			player.onMagneticBateriesPickupConfig -= HandleMagneticBatteriesPickupConfig;
		}
		player = null;
		magnetized = false;
	}

	private void HandleMagneticBatteriesPickupConfig(bool _isEnable)
	{
		magnetOwner = player;
		magnetOn = _isEnable;
		magnetized = _isEnable;

		if (!_isEnable)
		{
			attracted = false;
		}
	}

	void Update()
	{
		if (player == null)
		{
			// The player may appear after the battery (pooled items wake early); a destroyed one
			// leaves nothing to follow.
			player = null;
			Subscribe();
			return;
		}

		if (!magnetized || bravoCoin)
		{
			return;
		}

		Vector3 target = player.transform.position + magnetTargetOffset;
		float distance = Vector3.Distance(myTransform.position, target);

		if (!attracted)
		{
			float radius = player.robotSpecs != null && player.robotSpecs.magneticFieldSize > 0f
				? player.robotSpecs.magneticFieldSize
				: defaultMagnetRadius;
			attracted = distance <= radius;
		}

		if (attracted)
		{
			myTransform.position = Vector3.MoveTowards(myTransform.position, target, magnetSpeed * Time.deltaTime);

			if (Vector3.Distance(myTransform.position, target) <= magnetPickupDistance)
			{
				PickUp(player);
			}
		}
	}

	void OnTriggerEnter(Collider _collider)
	{
		if (_collider.CompareTag("Player"))
		{
			PickUp(_collider.GetComponent<RunbotPlayer>());
		}
	}

	private void PickUp(RunbotPlayer _player)
	{
		// Only once: the item hides as soon as it is taken.
		if (!gameObject.activeSelf)
		{
			return;
		}

		PlayPickupEffects(pickupSound, pickupParticle, myTransform);

		gameObject.SetActive(false);

		GameMode.Instance.AddPowerItemPoints(this);

		if (!bravoCoin && _player != null)
		{
			_player.AddPower(powerQuantity);
		}
	}

	/// <summary>
	/// The sound and the pooled particle burst of an item taken at the given place.
	/// </summary>
	internal static void PlayPickupEffects(AudioClip _sound, GameObject _particle, Transform _at)
	{
		SoundManager.Instance.Play2DSound(_sound);

		if (_particle != null)
		{
			Poolable pooled = PoolManager.Instance.GetPool(_particle).GetElement();
			if (pooled != null)
			{
				GameObject particle = pooled.gameObject;
				particle.transform.position = _at.position;
				particle.transform.rotation = _particle.transform.rotation;
				particle.SetActive(true);

				ParticleSystem particleSystem = particle.GetComponent<ParticleSystem>();
				if (particleSystem != null)
				{
					particleSystem.Play();
				}
			}
		}
	}

	public override void Initialize(string _currentModule)
	{
		currentModule = _currentModule;
		attracted = false;
		gameObject.SetActive(true);
	}
}
