/*
 * Weapon state machine over IDLE, LOADING, READY and ACTIVE. Load starts loading, or goes straight
 * to READY when load time is zero. Update moves loading to READY and counts active time down to
 * IDLE, and Shoot spawns a bullet through BulletsManager only when READY. A cooldown gates both
 * Update steps, and load time is rescaled whenever GameMode's difficulty changes.
 */
using UnityEngine;

[System.Serializable]
public class WeaponAbstract : MonoBehaviour
{
	public enum WeaponStates{ IDLE, LOADING, READY, ACTIVE };
	public delegate void WeaponStateChange(WeaponAbstract _weapon);
	
	public MinMax loadTime;
	public BulletAbstract bullet;
	public Transform shootPoint;
	public float shootDamage;
	public float coolDownTime;
	public LoadingEffectAbstract loadingEffect;
	public AudioClip shootSound;
	public GameObject muzzleFlashParticles;
	private float currentLoadTime;
	private WeaponStates state;
	private float currentActiveTime;
	private AudioSource weaponAudioSource;
	private GameObject instantiatedMuzzleFlash;
	private float currentCooldownTime;
	private BulletAbstract lastShottedBullet;
	public AudioSource audioSource;
	
	public event WeaponStateChange OnWeaponIdle;
	public event WeaponStateChange OnWeaponReady;
	
	void Awake()
	{
		state = WeaponStates.IDLE;
	}
	
	void Start()
	{
		// With zero load time, the weapon starts ready and can fire without Load.
		if (loadTime.currentValue == 0) {
			state = WeaponStates.READY;
		}
		if (bullet == null)
		{
			Debug.LogError("Weapons need a bullet");
		}
		
		if (audioSource != null) {
			weaponAudioSource = audioSource;
		} else {
			weaponAudioSource = GetComponent<AudioSource>();
		}
		
		// One muzzle flash is created and parented to the shoot point, and each shot replays it.
		instantiatedMuzzleFlash = Instantiate(muzzleFlashParticles, shootPoint.position, shootPoint.rotation) as GameObject;
		instantiatedMuzzleFlash.transform.parent = shootPoint;
	}
	
	public void Load()
	{
		currentLoadTime = 0;
		if (loadTime.currentValue == 0) {
			state = WeaponStates.READY;
		} else {
			state = WeaponStates.LOADING;	
		}
	}
	
	protected virtual void OnEnable()
	{
		GameMode.Instance.onDifficultyChangeEvent += OnDifficultyChange;
		OnDifficultyChange(GameMode.Instance.difficulty);
	}
	
	protected virtual void OnDisable()
	{
		if (GameMode.Instance != null) {
			GameMode.Instance.onDifficultyChangeEvent -= OnDifficultyChange;
		}
	}
	
	void Update()
	{
		currentCooldownTime += Time.deltaTime;
		
		// Until coolDownTime has passed since the counter was last zeroed (start, Reset or return
		// to IDLE), neither loading nor active time advances.
		if (currentCooldownTime < coolDownTime) {
			return;
		}
		
		if (state == WeaponStates.LOADING) {
			currentLoadTime += Time.deltaTime;
			
			// The effect is started once per load, when its object is inactive, since Initialize
			// activates it.
			if (loadingEffect != null && !loadingEffect.gameObject.activeInHierarchy) {
				loadingEffect.Initialize(this, loadTime.currentValue);
			}
			
			// Leftover time is dropped. With load time 1.0 and 1.02 accumulated, the weapon
			// becomes READY with the counter at 0.
			if (currentLoadTime >= loadTime.currentValue)
			{
				currentLoadTime = 0;
				state = WeaponStates.READY;
				if (OnWeaponReady != null) {
					OnWeaponReady(this);
				}
			}
		}
		
		if (state == WeaponStates.ACTIVE) {
			currentActiveTime -= Time.deltaTime;
			
			// ACTIVE lasts bullet.activeTime, set in Shoot. When it expires, the flash stops, idle
			// listeners are told and the cooldown restarts.
			if (currentActiveTime <= 0) {
				currentActiveTime = 0;
				state = WeaponStates.IDLE;
				instantiatedMuzzleFlash.GetComponent<ParticleSystem>().Stop();
				if (OnWeaponIdle != null) {
					OnWeaponIdle(this);
				}
				
				currentCooldownTime = 0;
			}
		}
		
	}
	
	public BulletAbstract Shoot(Transform _target, GameObject _shooter, bool _forceShoot = false)
	{
		// Forcing sets READY from any state, which skips loading and cooldown.
		if (_forceShoot) {
			state = WeaponStates.READY;
		}
		
		if (state == WeaponStates.READY) {
			lastShottedBullet = BulletsManager.Instance.SpawnBullet(bullet, _target, shootPoint, shootDamage, _shooter);
			
			Shoot ();
			
			return lastShottedBullet;
		}
		
		return null;
	}
	
	public BulletAbstract Shoot(Vector3 _position, GameObject _shooter, bool _forceShoot = false)
	{
		if (_forceShoot) {
			state = WeaponStates.READY;
		}
		
		if (state == WeaponStates.READY) {
			lastShottedBullet = BulletsManager.Instance.SpawnBullet(bullet, _position, shootPoint, shootDamage, _shooter);
			
			Shoot ();
			
			return lastShottedBullet;
		}
		
		return null;
	}
	
	public void Stop()
	{
		// The state changes only if a bullet has been fired.
		if (lastShottedBullet != null) {
			lastShottedBullet.Stop();
			state = WeaponStates.IDLE;
		}
	}
	
	public void Reset()
	{
		Stop ();
		
		currentActiveTime = 0;
		currentCooldownTime = 0;
		currentLoadTime = 0;
	}
	
	void Shoot()
	{
		currentActiveTime = bullet.activeTime;
		// Weapons with zero load time stay READY after firing, so they can shoot again at once.
		// Others go ACTIVE and must be loaded again after they return to IDLE.
		if (loadTime.currentValue != 0) {
			state = WeaponStates.ACTIVE;
		}
		SoundManager.Instance.Play3DSound(shootSound, weaponAudioSource);
		instantiatedMuzzleFlash.SetActive(true);
		instantiatedMuzzleFlash.GetComponent<ParticleSystem>().Play();
	}
	
	public bool IsReady()
	{
		return state == WeaponStates.READY;
	}
	
	public bool IsActive()
	{
		return state == WeaponStates.ACTIVE;
	}
	
	public void OnDifficultyChange(MinMax _difficulty)
	{
		// Passes one minus the difficulty percentage, so difficulty 0.75 gives 0.25.
		loadTime.SetPercentage(1 - _difficulty.GetPercentage());
	}
	
	public WeaponStates GetWeaponState()
	{
		return state;
	}
	
	public void SetActiveTime(float _newActiveTime)
	{
		currentActiveTime = _newActiveTime;
		
		// Forwards the new time to the last bullet, cast as a LaserStraightBullet.
		if (lastShottedBullet != null) {
			(lastShottedBullet as LaserStraightBullet).SetActiveTime(_newActiveTime);
		}
	}
}
