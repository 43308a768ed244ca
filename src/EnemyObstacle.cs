/*
 * An Obstacle that, after its base trigger handling, spawns enemyToSpawn four units above a
 * Player-tagged collider that enters it.
 */
using UnityEngine;

public class EnemyObstacle : Obstacle {
	public EnemyAbstract enemyToSpawn;

	public override void OnTriggerEnter(Collider _col)
	{
		base.OnTriggerEnter(_col);
		if(_col.gameObject.CompareTag("Player")) 
		{
			EnemiesManager.Instance.SpawnEnemy(enemyToSpawn, _col.transform.position + Vector3.up*4);
		}
	}
}
