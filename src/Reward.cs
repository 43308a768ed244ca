/*
 * Component that holds a RewardType, set in the inspector or by the one-argument constructor.
 */
using UnityEngine;
using BitStrap;

public class Reward : MonoBehaviour
{
		#region VariablesInspector
		public RewardType type;
		#endregion
	
		#region UnityMonobehaviour
		public Reward ()
		{
		}

		public Reward (RewardType rewardType)
		{
				type = rewardType;
		}
		#endregion
}
