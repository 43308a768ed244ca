/*
 * Grants a mission reward by passing coinType and the reward quantity to SetBankData, and raises
 * the XP multiplier by 3.
 */
using UnityEngine;

public class RunbotMoneyReward : BravoAbstractReward
{
	const float MULTIPLIER_XP_INCREASE = 3;

	public RunbotSaveGame.COIN_TYPES coinType;

	public override void GiveReward(BravoMission _achievement)
	{
		Blackboard.Instance.saveData.SetBankData(coinType,_achievement.GetReward().quantity);	
		Blackboard.Instance.saveData.currentMuliplierXP+=MULTIPLIER_XP_INCREASE; 

	}
}
