/*
 * Base for enemies. Awake adds a LifeModule whose kill event calls Kill, and max life is rescaled
 * from the game difficulty on Awake, OnEnable and Initialize. Kill plays a sound and a pooled
 * explosion, then deactivates the object so Initialize can reuse it.
 */
using UnityEngine;

public abstract class EnemyAbstract : MonoBehaviour
{
	public MinMax enemyLifeRange;
	
	public ParticleSystem enemyDeathExplosion;
	public AudioClip enemyDeathSound;
	
	protected Transform myTransform;
	private Pool pool;
	
	public bool isTargeteable;
	public bool isAutoShootable;

	protected LifeModule lifeModule;
	
	public abstract void OnDifficultyChange(MinMax _difficulty);
	
	public abstract void RemoveFronScreen(float _timeToRemove);
	
	/// <summary>
	/// Guards Kill so the sound and explosion happen once, until Initialize clears the flag.
	/// </summary>
	private bool diying = false;
	
	protected virtual void Awake()
	{
		myTransform = transform;
		pool = PoolManager.Instance.GetPool(enemyDeathExplosion.gameObject, true);
		
		lifeModule = gameObject.AddComponent(typeof(LifeModule)) as LifeModule;
		lifeModule.OnKilled += this.Kill;
		lifeModule.SetMaxLife(enemyLifeRange.SetPercentage(GameMode.Instance.difficulty.GetPercentage()));
	}
	
	protected virtual void OnEnable()
	{
		// Subscribes while enabled. OnDisable unsubscribes, checking GameMode.Instance for null
		// first.
		GameMode.Instance.onDifficultyChangeEvent += OnDifficultyChange;
		lifeModule.SetMaxLife(enemyLifeRange.SetPercentage(GameMode.Instance.difficulty.GetPercentage()));
	}
	
	protected virtual void OnDisable()
	{
		if (GameMode.Instance != null) {
			GameMode.Instance.onDifficultyChangeEvent -= OnDifficultyChange;
		}
	}
	
	public virtual void Initialize()
	{
		gameObject.SetActive(true);
		if (GetComponent<LifeModule>() != null) {
			GetComponent<LifeModule>().SetMaxLife(enemyLifeRange.SetPercentage(GameMode.Instance.difficulty.GetPercentage()));
		}
		diying = false;
	}
	
	public virtual void Kill(GameObject _killer)
	{
		if (! diying)
		{
			diying = true;
			
			SoundManager.Instance.Play2DSound(enemyDeathSound);
			// Takes an explosion from the pool fetched in Awake and places it at the enemy's
			// position.
			pool.GetElement(transform.position).GetComponent<ParticleSystem>().Play();
			gameObject.SetActive(false);
		}
	}
	
	public LifeModule GetLifeModule()
	{
		return lifeModule;
	}
	public bool IsDiying()
	{
		return diying;	
	}
}
