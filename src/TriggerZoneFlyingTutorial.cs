/*
 * Marks itself activated when the triggerer object enters while the player is Flying.
 * FlyingTutorial reads this flag. OnEnable clears it and looks up the player.
 */
using UnityEngine;

public class TriggerZoneFlyingTutorial : MonoBehaviour
{
	public bool activated;
	public GameObject triggerer;
	RunbotPlayer _robot;

	void OnEnable()
	{
		activated = false;
		_robot = FindObjectOfType<RunbotPlayer>();
	}

	void OnTriggerEnter2D(Collider2D _collider)
	{
		if (_collider.gameObject.Equals(triggerer) && _robot.currentState == RunbotPlayer.CHARACTER_STATES.Flying)
		{
			activated = true;
		}
	
	}
}
