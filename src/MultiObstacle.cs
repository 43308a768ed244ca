/*
 * A shared collision body for a group of obstacles. SetActivatedObstacle records which obstacle's
 * trigger the player touched. On each collision enter or stay, the RunbotPlayer is asked whether
 * the hit is valid for that obstacle, and ObstacleCollision is reported when it is not.
 */
using UnityEngine;

/**
 * Temporal solution to the problem one to one obstacle to be implemented as Obstacle
 * This compares the activated obstacle
 */
public class MultiObstacle : AbstractTrackElement
{
	
	public GameObject multiObstacleParticleDestroy;

	public bool isTriple;
	public bool isDestroyable = true;
	
	private Obstacle activatedObstacle;
	
	private void Awake()
	{
		// The particle prefab is registered with the pool; a destroyable group without one only
		// logs a warning.
		if(this.multiObstacleParticleDestroy != null)
		{
			PoolManager.Instance.Register(multiObstacleParticleDestroy);
		}
		else if (this.multiObstacleParticleDestroy == null && this.isDestroyable)
		{
			Debug.LogWarning("Obstacle: " + this.name + " does not have multiObstacleParticleDestroy particles");
		}
	}
	
	private void OnCollisionEnter(Collision _collision)
	{
		if(activatedObstacle != null)
		{
			RunbotPlayer player = _collision.gameObject.GetComponent<RunbotPlayer>();
			bool isValid = player.IsValidObstacleCollision(activatedObstacle);
			
			if(!isValid)
			{
				player.ObstacleCollision(activatedObstacle);
			}
		}
		else
		{
			Debug.LogError("Error, player collide with a multiobstacle withhout touching an obstacle trigger");
		}
	}

	/// <summary>
	/// Repeats the enter check on every physics step while contact lasts.
	/// </summary>
	void OnCollisionStay(Collision _collision)
	{
		if(activatedObstacle != null)
		{
			RunbotPlayer player = _collision.gameObject.GetComponent<RunbotPlayer>();
			bool isValid = player.IsValidObstacleCollision(activatedObstacle);
			
			if(!isValid)
			{
				player.ObstacleCollision(activatedObstacle);
			}
		}
		else
		{
			Debug.LogError("Error, player collide with a multiobstacle withhout touching an obstacle trigger");
		}
	}
	
	public void SetActivatedObstacle(Obstacle _obstacle)
	{
		activatedObstacle = _obstacle;
		// The group's isDestroyable setting overrides the recorded obstacle's own flag.
		activatedObstacle.isDestroyable = this.isDestroyable;
	}
	
	public override void Initialize()
	{
		
	}
}
