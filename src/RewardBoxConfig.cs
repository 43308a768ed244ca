using UnityEngine;

[System.Serializable]
public class RewardBoxConfig 
{
	public int moneyRewardBase; 
	public int skinsCanBeUnlockedPerRange;
	public int specialSkinsStartLevel; //what level is the first that can have a special skin
	public int specialSkinsCanBeUnlockedPerRange;
	public int levelsRangeForArmorReward;
}
