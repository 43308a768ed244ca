/*
 * A track slot that places one randomly chosen obstacle, taken from the ModulesManager pool, as
 * its own child at its origin.
 */
using UnityEngine;

public class ObstacleContainer : AbstractTrackElement {

	public GameObject[] obstaclesContained;
	
	private AbstractTrackElement instancedObstacle;
	
	public override void Initialize()
	{
		GameObject randomObstacle = obstaclesContained[Random.Range(0, obstaclesContained.Length)];
		
		// The pooled obstacle becomes a child, so later calls return here until that child is
		// detached.
		if(transform.GetChildCount() > 0)
			return;
		if(instancedObstacle != null)
			instancedObstacle.gameObject.SetActive(false);
		instancedObstacle = ModulesManager.Instance.GetObstacleFromPool(randomObstacle.GetComponent<AbstractTrackElement>());
		
		instancedObstacle.transform.parent = this.transform;
		instancedObstacle.transform.localPosition = Vector3.zero;
		instancedObstacle.transform.localRotation = this.transform.localRotation;
	}
}
