/*
 * Calls RandomInitialization on obstacleToEnable each time a Player-tagged collider enters.
 */
using UnityEngine;

public class SurpriseTrigger : MonoBehaviour {
	public SurpriseObstacle obstacleToEnable;

	private void OnTriggerEnter(Collider _collider)
	{
		if(_collider.CompareTag("Player"))
		{
			obstacleToEnable.RandomInitialization();
		}
	}
}
