/*
 * Holds the assigned mission identifiers and a per-mission progress record keyed by string; each
 * record's lockedLevel starts at -1.
 */
using UnityEngine;
using System.Collections.Generic;
public class BravoMissionsDataModel
{	
	public string[] assignedMissions;
	public Dictionary<string, MissionData> missions = new Dictionary<string, MissionData>();
	
	public class MissionData
	{
		public float currentValue;
		public int timesAssigned;
		public int lockedLevel = -1;
	}
}
