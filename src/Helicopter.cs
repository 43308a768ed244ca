/*
 * Runs a helicopter boss through a state machine. It appears behind the player, flies ahead and
 * turns back, and attacks with three cannons in random patterns. Now and then it swings around to
 * attack from behind, and finally it spins away before dying. States write a target offset and
 * rotation on the owner, and Update eases the real transform toward the player's scaled position
 * plus that offset. Coroutines run on ModulesManager.Instance because states are not
 * MonoBehaviours.
 */
using UnityEngine;
using System.Collections;

public class Helicopter : EnemyAbstract {
	public WeaponAbstract centerCannon;
	public WeaponAbstract leftCannon;
	public WeaponAbstract rightCannon;
	
	public MinMax delayBetweenShoots;
	
	private FSM<Helicopter> fsm;
	
	private AppearState appearState;
	private AttackingState attackingState;
	private AttackFromBehind attackFromBehind;
	private DiyingState dyingState;

	private Vector3 targetPosition;
	private Transform playerTransform;
	
	/// <summary>
	/// This is overwritten in FixedUpdate, not summed, so a frame with several physics steps still
	/// eases by one step.
	/// </summary>
	private float fixedDeltaTime;

	private Vector3 targetRotation;

	/// <summary>
	/// These are the lerp rates for position and rotation, and each state sets them on Enter.
	/// </summary>
	private float smooth = 4f;
	private float rotationSmooth = 4f;
	
	protected override void Awake() {
		base.Awake();
		
		fsm = new FSM<Helicopter>(this);
		
		appearState = fsm.CreateFSMState<AppearState>();
		attackingState = fsm.CreateFSMState<AttackingState>();
		dyingState = fsm.CreateFSMState<DiyingState>();
		attackFromBehind = fsm.CreateFSMState<AttackFromBehind>();
	}
	
	void Start () {
	}
	
	void Update () {
		fsm.Update();

		// Scale multiplies component-wise, so an axis that is zero in GameDirection drops the
		// player's position on that axis.
		Vector3 _scaledPosition = Vector3.Scale(playerTransform.position, ModulesManager.Instance.GameDirection);

		myTransform.position = Vector3.Lerp(myTransform.position, _scaledPosition + targetPosition, fixedDeltaTime * smooth);
		myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.Euler(targetRotation), fixedDeltaTime * rotationSmooth);

		fixedDeltaTime = 0f;
	}
	
	void FixedUpdate() {
		fixedDeltaTime = Time.deltaTime;
	}
	
	public override void Initialize() {
		base.Initialize();
		fsm.ChangeState(appearState);
	}
	
	public override void OnDifficultyChange(MinMax _difficulty) {
	}
	
	public override void Kill(GameObject _whoHasDie) {
	
		// This runs on every Kill call, including the second one made from the dying state's Exit.
		GameDirector.Instance.ForceZoneChange();
	
		// The first call starts the dying state. When DiyingState.Exit calls Kill, that state is
		// still current, so the kill completes here.
		if (fsm.GetCurrentState() != dyingState) {
			fsm.ChangeState(dyingState);
		} else {
			base.Kill(_whoHasDie);
		}
	}

	private Vector3 GetShootPoint(Transform _shotPoint) {
		return _shotPoint.position + _shotPoint.forward * 100.0f;
	}
	
	/// <summary>
	/// Takes flags for the left, center and right cannons in that order, and a 1 loads that cannon.
	/// An array with fewer than three entries throws.
	/// </summary>
	private void Load(params int[] cannons)
	{
		if (cannons[0] == 1)
			leftCannon.Load();
		if (cannons[1] == 1)
			centerCannon.Load();
		if (cannons[2] == 1)
			rightCannon.Load();
	}

	private void SetRotation(Vector3 _rotation)
	{
		// Only the pitch (x) of each cannon changes, and yaw and roll are kept.
		Transform leftCannonTransform = leftCannon.transform;
		Transform centerCannonTransform = centerCannon.transform;
		Transform rightCannonTransform = rightCannon.transform;
		
		leftCannonTransform.localEulerAngles = new Vector3(_rotation.x, leftCannonTransform.localEulerAngles.y, leftCannonTransform.localEulerAngles.z);
		centerCannonTransform.localEulerAngles = new Vector3(_rotation.x, centerCannonTransform.localEulerAngles.y, centerCannonTransform.localEulerAngles.z);
		rightCannonTransform.localEulerAngles = new Vector3(_rotation.x, rightCannonTransform.localEulerAngles.y, rightCannonTransform.localEulerAngles.z);
	}
	
	public override void RemoveFronScreen(float _timeToRemove) {
	}
	
	private class AppearState : FSM<Helicopter>.FSMState {
		
		private bool ended;
		private float stateTime = 5;

		public override void Enter() {
			base.Enter();

			owner.gameObject.SetActive(true);
			owner.playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
			// Starts 5 units above and 5 behind the player, with the target offset matching so
			// there is no jump on the first frame.
			owner.myTransform.position = owner.playerTransform.position + owner.playerTransform.up * 5f + owner.playerTransform.forward * -5.0f;
			owner.targetPosition = owner.playerTransform.up * 5f + owner.playerTransform.forward * -5.0f;
			owner.myTransform.forward = owner.playerTransform.forward;
			owner.targetRotation = owner.myTransform.rotation.eulerAngles;
			Vector3 _rotation = owner.myTransform.rotation.eulerAngles;
			// The 30° roll goes only on the real rotation, so the slow 0.5 rotation rate levels it
			// out as it flies in.
			owner.myTransform.rotation = Quaternion.Euler(new Vector3(_rotation.x, _rotation.y, _rotation.z + 30f));
			stateTime = 4f;
			owner.rotationSmooth = 0.5f;
			owner.smooth = 4f;
			ended = false;

		}
		
		public override void Execute() {
			base.Execute();

			stateTime -= Time.deltaTime;
			if (stateTime > 0f) {
				// For 4 s the offset moves forward at 6 units per second (smooth 4 plus 2),
				// carrying the helicopter from 5 behind to about 19 ahead of the player.
				owner.targetPosition += owner.playerTransform.forward * Time.deltaTime * (owner.smooth + 2f);
			} else {
				owner.rotationSmooth = 3.5f;
				owner.targetRotation = Quaternion.LookRotation(owner.playerTransform.forward * -1f + Vector3.down * 0.3f).eulerAngles;
				
				// ended makes sure only one delayed switch starts, even though Execute keeps
				// running this branch.
				if (!ended) {
					ModulesManager.Instance.StartCoroutine (DelayedMethod (1.2f));
				}
					
				ended = true;
			}
		}
		
		IEnumerator DelayedMethod(float _delay) {
			yield return new WaitForSeconds(_delay);
			// Skips the switch if another state, such as dying, took over during the wait.
			if (owner.fsm.GetCurrentState() == this) {
				owner.fsm.ChangeState(owner.attackingState);
			}
		}
		
		public override void Exit() {
			base.Exit();
		}
	}
	
	private class AttackingState : FSM<Helicopter>.FSMState {
		private float delayTime;
		private float timeCounter;
		private bool shooting;

		private int shootsToChangeToOtherAttackingState;
		private int shootsCounter;
		
		/// <summary>
		/// Each row holds flags for the left, center and right cannons: three single-cannon and
		/// three two-cannon patterns.
		/// </summary>
		private int[][] coreographys = new int[6][]{new int[]{1,0,0}, new int[]{0,1,0}, new int[]{0,0,1}, new int[]{1,1,0}, new int[]{0,1,1}, new int[]{1,0,1}};
		
		private Vector3 initialRotation = new Vector3(20f,0f,0f);
		private Vector3 currentRotation = Vector3.zero;
		
		public override void Enter() {
			base.Enter();

			DifficultyChangeEvent(GameMode.Instance.difficulty);
			
			// One cycle lasts the center cannon's load time plus its bullet's active time plus the
			// difficulty-scaled pause. It stays fixed until the next Enter, even if difficulty
			// changes meanwhile.
			delayTime = owner.centerCannon.loadTime.currentValue + owner.centerCannon.bullet.activeTime + owner.delayBetweenShoots.currentValue;
			// Starting the counter full means the first volley loads 0.1 s after entering.
			timeCounter = delayTime;
			
			// Each cannon is shot by WeaponReady and reports back through WeaponIdle. Exit removes
			// these handlers so they stop acting in other states.
			owner.leftCannon.OnWeaponReady += WeaponReady;
			owner.centerCannon.OnWeaponReady += WeaponReady;
			owner.rightCannon.OnWeaponReady += WeaponReady;
			
			owner.leftCannon.OnWeaponIdle += WeaponIdle;
			owner.centerCannon.OnWeaponIdle += WeaponIdle;
			owner.rightCannon.OnWeaponIdle += WeaponIdle;

			GameMode.Instance.onDifficultyChangeEvent += DifficultyChangeEvent;
			
			// The int overload of Random.Range excludes the top, so 4 to 7 volleys run before the
			// switch.
			shootsToChangeToOtherAttackingState = UnityEngine.Random.Range(4, 8);
			shootsCounter = 0;
			owner.smooth = 4f;
			owner.rotationSmooth = 0.5f;

			Debug.Log("ATTACKING STATE");
		}

		private void DifficultyChangeEvent (MinMax _difficulty) {
			// The percentage is inverted, so a difficulty of 0.75 passes 0.25 to the pause.
			owner.delayBetweenShoots.SetPercentage(1.0f -_difficulty.GetPercentage());
		}
		
		public override void Exit() {
			owner.leftCannon.OnWeaponReady -= WeaponReady;
			owner.centerCannon.OnWeaponReady -= WeaponReady;
			owner.rightCannon.OnWeaponReady -= WeaponReady;
			
			owner.leftCannon.OnWeaponIdle -= WeaponIdle;
			owner.centerCannon.OnWeaponIdle -= WeaponIdle;
			owner.rightCannon.OnWeaponIdle -= WeaponIdle;

			if (GameMode.Instance != null) {
				GameMode.Instance.onDifficultyChangeEvent -= DifficultyChangeEvent;
			}
		}
		
		public override void Execute() {
			base.Execute();
			
			timeCounter += Time.deltaTime;
			
			if (timeCounter >= delayTime + 0.1f){ 
				currentRotation = initialRotation;
				owner.SetRotation(currentRotation);
				// The counter rises once per volley loaded, not once per cannon fired.
				owner.Load(coreographys[UnityEngine.Random.Range(0,coreographys.Length)]);
				timeCounter = 0f;
				
				shootsCounter++;
			}
			
			if (shooting) {
				// While the volley fires, pitch eases from 20° toward level, sweeping the shots
				// downward.
				currentRotation = Vector3.Slerp(currentRotation, new Vector3(0f,0f,0f), Time.deltaTime * 4f);
				owner.SetRotation(currentRotation);
			}
		}
		
		private void WeaponReady(WeaponAbstract _weapon) {
			
			_weapon.Shoot(owner.GetShootPoint(_weapon.shootPoint), owner.gameObject, false);
			shooting = true;
		}
		
		private void WeaponIdle(WeaponAbstract _weapon) {
			
			// This is checked when a cannon goes idle. With a target of 5, the switch comes on the
			// first idle after the fifth volley, while shooting is still true.
			if (shooting && shootsCounter == shootsToChangeToOtherAttackingState) {
				ChangeState(owner.attackFromBehind);
			}
			
			// Cleared on the first idle, so when two cannons fire only the first idle can trigger
			// the switch.
			shooting = false;
		}
	}
	
	private class AttackFromBehind : FSM<Helicopter>.FSMState {
		
		enum STATES{
			movingBehind,
			attackingFromBehind,
			exit
		}
		
		// Time to go to the scene and change camera
		private float goAwayTime;
		// Time attacking behind
		private float attackingTime;
		// Current State
		private STATES state;
		// Coreography to shoot with the cannons
		private int[] coreography;
		// To make changes oneTime
		private bool oneTime;	
		private bool oneTime2;	
		// The coreographys that can take the cannons
		private int[][] coreographys = new int[][]{new int[]{1,1,0}, new int[]{0,1,1}, new int[]{1,0,1}};
		// Stores the value of target Rotation before make the changes to helicopter
		private Vector3 originalTargetRotation;
		// Stores the value of target Position before make the changes to helicopter
		private Vector3 originalTargetDisplacement;
		
		private int sign;
		
		public override void Enter() {
			base.Enter();

			// The state spends 1.5 s swinging away, then 2 s firing from behind.
			goAwayTime = 1.5f;
			attackingTime = 2f;
			state = STATES.movingBehind;
			
			owner.rotationSmooth = 0.5f;
			owner.smooth = 4f;
			
			coreography = coreographys[UnityEngine.Random.Range(0,coreographys.Length)];
			oneTime = false;
			oneTime2 = false;
			// Saved so the exit coroutine can put the helicopter back where the attacking state
			// left it.
			originalTargetRotation = owner.targetRotation;
			originalTargetDisplacement = owner.targetPosition;
			
			if (Random.Range(0,2) == 0)
				sign = 1;
			else
				sign = -1;
			
			// Puts cannons in a suitable shooting position
			owner.SetRotation(new Vector3(20f,0f,0f));

			// The left shot point yaws 2° one way and the right 2° the other to spread the pair,
			// and Exit applies the opposite turns.
			Vector3 _rotation; _rotation = owner.leftCannon.shootPoint.transform.localRotation.eulerAngles;
			owner.leftCannon.shootPoint.transform.localRotation = Quaternion.Euler(new Vector3(_rotation.x, _rotation.y-2f, _rotation.z));
			_rotation = owner.rightCannon.shootPoint.transform.localRotation.eulerAngles;
			owner.rightCannon.shootPoint.transform.localRotation = Quaternion.Euler(new Vector3(_rotation.x, _rotation.y+2f, _rotation.z));
		}
		
		public override void Execute() {
			base.Execute();
			
			if (state == STATES.movingBehind) {
				goAwayTime -= Time.deltaTime;
				if (goAwayTime >= 0f) {
					// These steps are per frame, not scaled by time, so the swing distance and the
					// roll of 3° per frame depend on frame rate.
					owner.targetPosition += owner.transform.right * 0.15f * sign + owner.playerTransform.forward * -0.3f;
					owner.targetRotation += new Vector3(0f,0f,-3f*sign);
				} else if (!oneTime) {
					// oneTime stops the jump and the coroutines from repeating on later frames
					// once the timer is spent.
					oneTime = true;

					// Jumps to 20 behind and 5 above the player, facing forward. The target offset
					// and rotation are matched so easing does not pull it back.
					owner.myTransform.position = owner.playerTransform.position + owner.playerTransform.forward * -20f + owner.playerTransform.up * 5.0f;
					owner.targetPosition = owner.playerTransform.forward * -20f + owner.playerTransform.up * 5.0f;
					owner.myTransform.rotation = Quaternion.LookRotation(owner.playerTransform.forward);
					owner.targetRotation = owner.myTransform.rotation.eulerAngles;
					
					ModulesManager.Instance.StartCoroutine (DelayedStateChange ());
					
					ModulesManager.Instance.StartCoroutine(Camera.main.GetComponent<RunbotCamera>().LookAtHelicopterBehindYou(owner.myTransform));

				}
			}
			if(state == STATES.attackingFromBehind && !oneTime2)
			{
				// Creeps 0.2 units forward per frame, and each flagged cannon refires whenever it
				// is not ACTIVE.
				owner.targetPosition += owner.playerTransform.forward * 0.2f;
				
				if (coreography[0] == 1 && owner.leftCannon.GetWeaponState() != WeaponAbstract.WeaponStates.ACTIVE)
					owner.leftCannon.Shoot(owner.GetShootPoint(owner.leftCannon.shootPoint), owner.gameObject, true);
				if (coreography[1] == 1 && owner.centerCannon.GetWeaponState() != WeaponAbstract.WeaponStates.ACTIVE)
					owner.centerCannon.Shoot(owner.GetShootPoint(owner.centerCannon.shootPoint), owner.gameObject, true);
				if (coreography[2] == 1 && owner.rightCannon.GetWeaponState() != WeaponAbstract.WeaponStates.ACTIVE)
					owner.rightCannon.Shoot(owner.GetShootPoint(owner.rightCannon.shootPoint), owner.gameObject, true);
				
				attackingTime -= Time.deltaTime;
				
				if(attackingTime <= 0f)
				{
					// oneTime2 ends this branch so the exit coroutine starts only once.
					oneTime2 = true;
					ModulesManager.Instance.StartCoroutine (DelayedStateChangToExit ());
				}
			}
		}
		
		IEnumerator DelayedStateChange() {
			yield return new WaitForSeconds(1f);
			
			// The cannons load 1 s in, then the nose tilts toward the player ahead and the offset
			// rises 1 unit. Firing begins 1 s after that.
			owner.Load(coreography);
			
			owner.targetRotation = Quaternion.LookRotation(owner.playerTransform.forward + Vector3.down * 0.6f).eulerAngles;
			owner.targetPosition += Vector3.up * 1f;
			yield return new WaitForSeconds(1f);
			
			state = STATES.attackingFromBehind;
		}
		
		/// <summary>
		/// Everything before the first yield runs inside StartCoroutine, so the camera switch, the
		/// snap back and the cannon stop happen in the same frame the attack ends.
		/// </summary>
		IEnumerator DelayedStateChangToExit() 
		{
			//exit from helicopter point of view
			Camera.main.GetComponent<RunbotCamera>().ChangeCameraToHelicopterMode(false);

			// Both the target and the real transform are set, so the helicopter snaps to the saved
			// pose without easing.
			owner.targetRotation = originalTargetRotation;
			owner.myTransform.rotation = Quaternion.Euler(owner.targetRotation);
			
			owner.targetPosition = originalTargetDisplacement;
			owner.myTransform.position = owner.playerTransform.position + originalTargetDisplacement;
			
			owner.centerCannon.Stop();
			owner.leftCannon.Stop();
			owner.rightCannon.Stop();
			
			yield return new WaitForSeconds(1f);
			
			state = STATES.exit;
			if (owner.fsm.GetCurrentState() == this) {
				owner.fsm.ChangeState(owner.attackingState);
			}
		}
		
		public override void Exit() {
			base.Exit();

			Vector3 _rotation;
			_rotation = owner.leftCannon.shootPoint.transform.localRotation.eulerAngles;
			// Undoes the ±2° yaw applied in Enter.
			owner.leftCannon.shootPoint.transform.localRotation = Quaternion.Euler(new Vector3(_rotation.x, _rotation.y+2f, _rotation.z));
			_rotation = owner.rightCannon.shootPoint.transform.localRotation.eulerAngles;
			owner.rightCannon.shootPoint.transform.localRotation = Quaternion.Euler(new Vector3(_rotation.x, _rotation.y-2f, _rotation.z));
		}
	}
	
	private class DiyingState : FSM<Helicopter>.FSMState {
		private float sign;
		private float timeCounter;

		public override void Enter() {
			base.Enter();

			owner.rotationSmooth = 0.3f;
			owner.smooth = 4f;
			
			int _sign = Random.Range(0, 2);
			
			if (_sign == 0) {
				sign = 1f;
			} else if (_sign == 1) {
				sign = -1f;
			}
			timeCounter = Random.Range(1.2f, 1.8f);
		}
		
		public override void Execute() {
			base.Execute();

			// Drifts sideways and backward at 6 units per second relative to the player.
			owner.targetPosition += (owner.playerTransform.right * sign + owner.playerTransform.forward * -1f) * Time.deltaTime * (owner.smooth  + 2f);
			owner.targetRotation = Quaternion.LookRotation(owner.playerTransform.right * sign).eulerAngles;
			// The roll of 15° per second is added straight to the transform, on top of the eased
			// rotation.
			owner.myTransform.Rotate(new Vector3(0f, 0f, 15f * Time.deltaTime * sign), Space.Self);
			timeCounter -= Time.deltaTime;
			if (timeCounter <= 0f) {
				// Setting null calls Exit while this state is still current, so the Kill in Exit
				// completes. Afterwards the machine has no state and its Update does nothing.
				owner.fsm.ChangeState(null);
			}
		}
		
		public override void Exit() {
			base.Exit();

			Camera.main.GetComponent<RunbotCamera>().ChangeCameraFromHelicopterToNormal();

			owner.Kill(owner.gameObject);
		}
	}
	
}
