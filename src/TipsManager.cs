/*
 * A singleton that picks a hint after a death. SetLastDead sorts the killer object into a
 * DEAD_TYPE. GetTip then draws a random tip that matches that type, the player's rank and owned
 * upgrades, and resets the stored type to NONE. A later call without a new death therefore draws
 * from all types. Awake keeps the first instance, and later copies destroy their component.
 */
using UnityEngine;
using System.Collections.Generic;


public class TipsManager : MonoBehaviour
{
	[System.Serializable]
	public class TipDefinition
	{
		public string name;
		public DEAD_TYPE deadType;
		public RunbotSaveGame.ROBOT_UPGRADES requiredUpgrade;
		public int minimumRankToShow = 1;
		public RunbotSaveGame.ROBOT_UPGRADES linkedToUpgrade = RunbotSaveGame.ROBOT_UPGRADES.None;
	}

	public static TipsManager Instance{get; protected set;}

	public TipDefinition[] tipDefinitions;

	public enum DEAD_TYPE{NONE, LOW_ENERGY, COLLISION, ENERGY_COLLISION, DAMAGE, DRONE}

	DEAD_TYPE lastDeadType;

	void Awake()
	{
		if (Instance != null)
		{
			Destroy(this);
		}
		else
		{
			Instance = this;
		}
	}

	public void SetLastDead(GameObject _killer)
	{
		// A killer tagged Player is read as running out of energy. Mines count as damage, and
		// shield-breakable obstacles as energy collisions. A bullet whose name matches neither
		// laser leaves the previous value unchanged.
		if (_killer.CompareTag("Player"))
		{
			lastDeadType = DEAD_TYPE.LOW_ENERGY;
		}
		else if (_killer.GetComponent<Obstacle>() != null)
		{
			lastDeadType = DEAD_TYPE.NONE;

			if (_killer.GetComponent<Mine>() != null
                || _killer.GetComponent<AirMine>() != null
                || _killer.GetComponent<AirMineMovable>() != null)
			{
				lastDeadType = DEAD_TYPE.DAMAGE;
			}
			else if (_killer.GetComponent<Obstacle>().destroyWithShield == true)
			{
				lastDeadType = DEAD_TYPE.ENERGY_COLLISION;
			}
		}
		else if (_killer.GetComponent<BulletAbstract>())
		{
			if (_killer.name.Contains("LaserStraightBullet"))
			{
				lastDeadType = DEAD_TYPE.DRONE;
			}
			else if (_killer.name.Contains("LaserTrackBullet"))
			{
				lastDeadType = DEAD_TYPE.DAMAGE;
			}
		}
		else
		{
			lastDeadType = DEAD_TYPE.NONE;
		}

		Debug.Log("LAST DEAD TYPE: " + lastDeadType);
	}

	public TipDefinition GetTip()
	{
		TipDefinition tip = GetRandomTip(lastDeadType);
		lastDeadType = DEAD_TYPE.NONE;
		return tip;
	}

	/// <summary>
	/// A tip is skipped when it needs an upgrade at level 0. NONE accepts every death type, and the
	/// player's rank must reach minimumRankToShow, so rank 2 excludes a tip needing 3. The result
	/// is null when nothing qualifies.
	/// </summary>
	TipDefinition GetRandomTip(DEAD_TYPE _deadType)
	{
		List<TipDefinition> possibleTips = new List<TipDefinition>();

		int level = (int)Blackboard.Instance.experienceModule.GetRank(Blackboard.Instance.saveData.playerExperience);
		
		foreach (TipDefinition tip in tipDefinitions)
		{
			if (tip.requiredUpgrade != RunbotSaveGame.ROBOT_UPGRADES.None 
                && Blackboard.Instance.saveData.GetUpgradeLevel(tip.requiredUpgrade) == 0)
			{
				continue;
			}
			else if (_deadType == DEAD_TYPE.NONE || tip.deadType == _deadType)
			{
				if (level >= tip.minimumRankToShow)
				{
					possibleTips.Add(tip);
				}
			}
			
		}

		if (possibleTips.Count > 0)
			return possibleTips[Random.Range(0, possibleTips.Count)];
		else
			return null;
	}
}
