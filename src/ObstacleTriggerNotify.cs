/*
 * Forwards trigger enter and exit events from this collider to an Obstacle: leaveNullInMostCases
 * when it is set, otherwise the Obstacle on the parent transform.
 */
using UnityEngine;

public class ObstacleTriggerNotify : MonoBehaviour {

	public Obstacle leaveNullInMostCases;

	private void OnTriggerEnter(Collider _collider)
	{
		if(leaveNullInMostCases == null)
		{
			transform.parent.GetComponent<Obstacle>().OnTriggerEnter (_collider);
		}
		else
		{	
			leaveNullInMostCases.OnTriggerEnter(_collider);
		}
		
	}

	private void OnTriggerExit(Collider _collider)
	{
		if(leaveNullInMostCases == null)
		{
			transform.parent.GetComponent<Obstacle>().OnTriggerExit (_collider);
		}
		else
		{	
			leaveNullInMostCases.OnTriggerExit(_collider);
		}
		
	}
}
