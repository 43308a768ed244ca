/*
 * Serializable reward definition with a type, a list of power-up rewards and a required experience
 * value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BitStrap;

[Serializable]
public class RewardData
{
		
		public void SetExperienceRequired(float _experienceRequired)
		{
				experienceRequired = _experienceRequired;
		}
	
		public float experienceRequired{ 
				get{
					return _experienceRequired;
				}
				set{ 
					// A value that is not positive becomes 1000, so 0 gives 1000 and 250 stays
					// 250. Writing the public _experienceRequired field directly bypasses this
					// check.
					_experienceRequired = value > 0?value:1000;
				}
		}
	
		#region Variables Inspector
		public RewardType type;
		public float _experienceRequired;
		public List<PowReward>	powReward;
		#endregion
}
