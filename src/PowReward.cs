/*
 * Serializable power-up reward record whose type shows in the inspector, while value and name
 * (default "powerUp") are hidden. The typed constructor sets only powType.
 */
using UnityEngine;
using System;

[Serializable]
public class PowReward
{
		public PowReward ()
		{
		}

		public PowReward (PowType _type)
		{
				powType = _type;
		}

		#region VariablesInspector
		public PowType powType;	
	
		#region Hidden
		[HideInInspector]
		public float value;
		[HideInInspector]
		public string name = "powerUp";
		#endregion
	
		#endregion
}
