/*
 * Hides every visual upgrade piece of the robot, then shows the ones the save data says the player
 * has unlocked. Start gathers the inspector fields into one array, disables them all, then calls
 * UpdateParts, which reads each upgrade level from Blackboard's save data. UpdateParts returns
 * only the objects it switched on during that call, so a caller can tell which parts newly
 * appeared.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfigureRobotParts : MonoBehaviour
{
	public GameObject upgradeChest;
	public GameObject upgradeLegUpperLeft;
	public GameObject upgradeLegUpperRight;
	public GameObject upgradeLegLowerLeft;
	public GameObject upgradeLegLowerRight;
	public GameObject upgradeShoulderLeft;
	public GameObject upgradeShoulderRight;
	public GameObject upgradeArmLeft;
	public GameObject upgradeArmRight;
	public GameObject upgradeHead;

	/// <summary>
	/// Filled only in Start, so DisableAllUpgrades needs Start to have run first, or the foreach
	/// meets a null array.
	/// </summary>
	private GameObject[] visualUpgrades;

	// Use this for initialization
	void Start()
	{
		visualUpgrades = new GameObject[]{	upgradeChest,
											upgradeLegUpperLeft,
											upgradeLegUpperRight,
											upgradeLegLowerLeft,
											upgradeLegLowerRight,
											upgradeShoulderLeft,
											upgradeShoulderRight,
											upgradeArmLeft,
											upgradeArmRight,
											upgradeHead};

		DisableAllUpgrades();
		UpdateParts();
	}
	
	public void DisableAllUpgrades()
	{
		foreach (GameObject upgrade in visualUpgrades)
		{
			upgrade.SetActive(false);
		}
	}
	

	/// <summary>
	/// A part is collected only when its upgrade level is above zero and it is inactive in the
	/// hierarchy, so a second call with unchanged save data returns an empty list.
	/// </summary>
	public List<GameObject> UpdateParts()
	{
		List<GameObject> disabledObjects = new List<GameObject>();

		if (Blackboard.Instance.saveData.GetUpgradeLevel(RunbotSaveGame.ROBOT_UPGRADES.VisualHead) > 0
            && !upgradeHead.activeInHierarchy)
		{
			disabledObjects.Add(upgradeHead);
		}

		// Paired parts are judged by the left piece alone, and the right piece is switched on with
		// it.
		if (Blackboard.Instance.saveData.GetUpgradeLevel(RunbotSaveGame.ROBOT_UPGRADES.VisualShoulders) > 0
            && !upgradeShoulderLeft.activeInHierarchy)
		{
			disabledObjects.Add(upgradeShoulderLeft);
			disabledObjects.Add(upgradeShoulderRight);
		}

		if (Blackboard.Instance.saveData.GetUpgradeLevel(RunbotSaveGame.ROBOT_UPGRADES.VisualArms) > 0
            && !upgradeArmLeft.activeInHierarchy)
		{
			disabledObjects.Add(upgradeArmLeft);
			disabledObjects.Add(upgradeArmRight);
		}

		if (Blackboard.Instance.saveData.GetUpgradeLevel(RunbotSaveGame.ROBOT_UPGRADES.VisualUpperLegs) > 0
            && !upgradeLegUpperLeft.activeInHierarchy)
		{
			disabledObjects.Add(upgradeLegUpperLeft);
			disabledObjects.Add(upgradeLegUpperRight);
		}


		if (Blackboard.Instance.saveData.GetUpgradeLevel(RunbotSaveGame.ROBOT_UPGRADES.VisualLowerLegs) > 0
            && !upgradeLegLowerLeft.activeInHierarchy)
		{
			disabledObjects.Add(upgradeLegLowerLeft);
			disabledObjects.Add(upgradeLegLowerRight);
		}

		if (Blackboard.Instance.saveData.GetUpgradeLevel(RunbotSaveGame.ROBOT_UPGRADES.VisualChest) > 0
            && !upgradeChest.activeInHierarchy)
		{
			disabledObjects.Add(upgradeChest);
		}

		foreach (GameObject disabledObject in disabledObjects)
		{
			disabledObject.SetActive(true);
		}

		return disabledObjects;
	}
	

}
