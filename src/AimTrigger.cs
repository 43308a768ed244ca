/*
 * When a collider that carries an EnemyAbstract enters this trigger, its transform and targeting
 * flags are passed to the player's aim.
 */
using UnityEngine;

public class AimTrigger : MonoBehaviour {
	public RunbotPlayer runbotPlayer;
	
	private void OnTriggerEnter(Collider _collider)
	{		
		EnemyAbstract enemy = _collider.GetComponent<EnemyAbstract>();
		
		if (enemy != null) {
			runbotPlayer.AimTarget(_collider.transform, enemy.isTargeteable, enemy.isAutoShootable);
		}
	}
}
