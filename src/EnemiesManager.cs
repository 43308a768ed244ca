/*
 * Keeps one scene-wide enemy spawner. On Awake it registers every enemy prefab and its death
 * explosion with the pool, and on Start it consumes a one-shot no-enemies power-up from save data.
 * Spawning pulls a pooled clone and initializes it unless that power-up was consumed. Clearing the
 * screen asks each element of every enemy pool to leave.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemiesManager : MonoBehaviour {
	public EnemyAbstract[] availibleEnemies;

	private static EnemiesManager instance;
	private bool _noEnemies;

	public static EnemiesManager Instance {
		get {
			// Outside play mode Awake has not set the static, so the scene is searched instead.
			if (!Application.isPlaying){
				return FindObjectOfType(typeof(EnemiesManager)) as EnemiesManager;
			}
			return instance;
		}
		private set {
			instance = value;
		}
	}
	
	private void OnDestroy() {
		instance = null;
	}
	
	private void Awake() {
		instance = this;
		foreach (EnemyAbstract availibleEnemy in availibleEnemies) {
			PoolManager.Instance.Register(availibleEnemy.gameObject);
			PoolManager.Instance.Register(availibleEnemy.enemyDeathExplosion.gameObject);
		}
	}

	void Start()
	{
		LoadPUEnem();
	}

	public void LoadPUEnem()
	{
		if(Blackboard.Instance.saveData.extraPowerUp.ContainsKey("NoEnemies"))
		{
			_noEnemies = true;
			// Removing the key means the next time this manager loads it will not find the
			// power-up again, while the flag keeps blocking spawns for this instance.
			Blackboard.Instance.saveData.extraPowerUp.Remove("NoEnemies");
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Game:PowerUp:NoEnemies:1:initial");
		}
	}

	public void SpawnEnemy(EnemyAbstract _enemyType, Vector3 _position) {
		if(!_noEnemies)
		{
			GameObject _clone = PoolManager.Get(_enemyType.gameObject, _position, Quaternion.identity);
			_clone.GetComponent<EnemyAbstract>().Initialize();
		}
	}
	
	public bool ThereAreEnemiesInTheScreen() {
		return GameObject.FindGameObjectWithTag("Enemy") != null;
	}
	
	public void RemoveEnemiesFromScreen() {

		if (Application.isPlaying) {

			foreach (EnemyAbstract availibleEnemy in availibleEnemies) {

				Pool _pool = PoolManager.Instance.GetPool(availibleEnemy.gameObject);
				foreach (Poolable objectToPool in _pool.GetElements()) {
					objectToPool.GetComponent<EnemyAbstract>().RemoveFronScreen(0.5f);
				}
			}
		}
	}
}
