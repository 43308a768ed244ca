/*
 * Drives a flying drone that hovers around the player. Update steps it through appear, chase,
 * shoot and go-away phases by easing a target offset that is added to the player's position, and
 * FixedUpdate builds up the time used to smooth the actual movement. A static counter shared by
 * every instance caps how many are active, and the counted flag keeps each drone from being added
 * or removed twice. Being hit while shooting cancels the shot and returns it to chasing.
 */
using UnityEngine;

public class FlyingEnemy : EnemyAbstract {

	private enum FlyingEnemyStates {
		APPEARING,
		CHASING,
		SHOOTING,
		GO_AWAY,
		NONE
	}
	
	public MinMax movementSpeed;
	
	private Transform playerTransform;
	
	private Vector3 targetPosition;
	private Vector3 relativePosition;
	
	public WeaponAbstract weapon;
	
	private FlyingEnemyStates state = FlyingEnemyStates.NONE;
	
	private bool weaponActivePreviousState;

	private Vector3 initialPosition;
	
	private float fixedDeltaTime;
	
	private static int enabledEnemies;
	private bool counted; // this one is among enabledEnemies
	
	public int maxEnemies;
	
	public Gradient difficultyColors;
	
	protected override void Awake() {
		base.Awake();
		
		lifeModule.OnKilled += Kill;
        lifeModule.OnLifeModified += OnLifeModified;

		ChangeColorByDifficulty(0.0f);
	}
	
	void Start() {
		playerTransform = GameMode.Instance.runbotPlayer.transform;
		
		if (playerTransform == null) {
			Debug.LogError("This enemy needs a Player in the scene");
		}

		lifeModule.OnKilled += HandleLifeModuleOnKilled;

		Initialize();
	}
	
	public override void Initialize() {
		// At the cap, Initialize only logs, so the base setup, state and count stay as they were.
		if(enabledEnemies < maxEnemies){
			base.Initialize();
			
			ChangeColorByDifficulty(GameMode.Instance.difficulty.GetPercentage());
			
			playerTransform = GameMode.Instance.runbotPlayer.transform;
			
			state = FlyingEnemyStates.APPEARING;
			initialPosition = GetAppearingPosition();
			targetPosition = playerTransform.up * 4.0f;
			
			if (!counted) {
				enabledEnemies++;
			}
			counted = true;
		}
		else{
		Debug.LogError("Enemy not spawning because there is too many enemies");
		}
	}

	private void HandleLifeModuleOnKilled (GameObject _killed)
	{
		if (counted) {
			enabledEnemies--;
		}
		counted = false;
		weapon.Stop();

		BravoMissionManager.Instance.IncreaseValue("KILL_DRONE", 1f);
	}

	protected override void OnDisable ()
	{
		base.OnDisable();
	}

	void Update() {
		
		if (state == FlyingEnemyStates.APPEARING) {
			
			targetPosition = Vector3.Lerp(targetPosition, initialPosition, movementSpeed.currentValue * Time.deltaTime);
			
			if (IsNearTarget(targetPosition, initialPosition)) {
				relativePosition = GetRandomRelativePosition();
				state = FlyingEnemyStates.CHASING;
			}
		} else if (state == FlyingEnemyStates.CHASING) {

			targetPosition = Vector3.Lerp(targetPosition, relativePosition, movementSpeed.currentValue * Time.deltaTime);
			
			if (IsNearTarget(targetPosition, relativePosition)) {
				weapon.Load();
				state = FlyingEnemyStates.SHOOTING;
			}

		} else if (state == FlyingEnemyStates.SHOOTING) {

			// Fires only once the loaded weapon reports ready and is not already firing.
			if (!weapon.IsActive() && weapon.IsReady()) {
				weapon.Shoot(playerTransform, gameObject, false);
			}
			
			// A change of IsActive from true to false marks the end of a shot, which sends the
			// drone to a new random spot.
			if (weaponActivePreviousState && !weapon.IsActive()) {
				relativePosition = GetRandomRelativePosition();
				state = FlyingEnemyStates.CHASING;
			}
			
			weaponActivePreviousState = weapon.IsActive();
			
		} else if (state == FlyingEnemyStates.GO_AWAY) {

			targetPosition = Vector3.Lerp(targetPosition, Vector3.up * 15, movementSpeed.currentValue * Time.deltaTime);

		}
		
		// targetPosition is an offset from the player. With one 0.02 s physics step since the last
		// frame the drone covers 14% of the remaining distance, and with no step it does not move
		// that frame.
		myTransform.position = Vector3.Lerp(myTransform.position, playerTransform.position + targetPosition, fixedDeltaTime * 7);
		myTransform.LookAt(playerTransform.position + playerTransform.up * 1.5f); 
		
		fixedDeltaTime = 0.0f;
	}

	void FixedUpdate() {
		// Time.deltaTime inside FixedUpdate is the fixed step, so this sums every step taken
		// between two frames until Update resets it.
		fixedDeltaTime += Time.deltaTime;
	}
	
	public Vector3 GetAppearingPosition() {
		// Gives a point 3–6 units ahead, 2–3 above and 1.5–4 to the player's left, measured along
		// the player's current axes.
		Vector3 _offset1 = playerTransform.forward * Random.Range(3.0f, 6f);
		Vector3 _offset2 = playerTransform.up * Random.Range(2.0f, 3f);
		Vector3 _offset3 = playerTransform.right * Random.Range(1.5f, 4f) * -1;
		
		return _offset1 + _offset2 + _offset3;
	}
	
	public Vector3 GetRandomRelativePosition() {
		Vector3 _offset1 = playerTransform.forward * Random.Range(4.0f, 9.0f);
		Vector3 _offset2 = playerTransform.up * Random.Range(-1.0f, 3.0f);
		Vector3 _offset3 = playerTransform.right * Random.Range(1.5f, 4f) * -1;

		// Height ends up 0.5–4.5 above the player because 1.5 is added to the -1 to 3 range.
		return _offset1 + (_offset2 + playerTransform.up * 1.5f) + _offset3;
	}
	
	public bool IsNearTarget(Vector3 _a, Vector3 _b) {
		float _dist = Vector3.Distance(_a, _b);
		
		if (_dist < 0.2f) {
			return true;
		}
		
		return false;
	}

	public override void OnDifficultyChange(MinMax _difficulty) {
		ChangeColorByDifficulty(_difficulty.GetPercentage());
		movementSpeed.SetPercentage(_difficulty.GetPercentage());
	}
	
	public override void RemoveFronScreen(float _timeToRemove) {
		state = FlyingEnemyStates.GO_AWAY;
		// Disabling is delayed so GO_AWAY can first pull the drone toward 15 units above the
		// player.
		Invoke("DelayedDisable", _timeToRemove);
	}
	
	private void DelayedDisable() {
		gameObject.SetActive(false);
		weapon.Stop();
		if (counted) {
			enabledEnemies--;
		}
		counted = false;
	}
	
	private void OnLifeModified(float _currentValue, GameObject _source) {
		if (state == FlyingEnemyStates.SHOOTING) {
			// In SHOOTING the target is still within 0.2 of relativePosition, so the next Update
			// in CHASING reloads and shoots again at once.
			weapon.Reset();
			state = FlyingEnemyStates.CHASING;
		}
	}
	
	private void ChangeColorByDifficulty(float _difficultyPercentage) {
		GetComponent<Renderer>().material.color = difficultyColors.Evaluate(_difficultyPercentage);
	}

}
