/*
 * Base behaviour whose subclasses grant a reward for a given BravoMission.
 */
using UnityEngine;

public abstract class BravoAbstractReward : MonoBehaviour 
{

	public abstract void GiveReward(BravoMission _mission);

	
}
