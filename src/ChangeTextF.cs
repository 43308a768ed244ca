/*
 * Shows one of two share-button labels, depending on whether the first share is still pending.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeTextF : MonoBehaviour
{
	public GameObject firsTime;
	public GameObject otherTime;
	void Awake()
	{
		UpdateButtonText();
	}

	private void UpdateButtonText()
	{
		//share text up
		firsTime.SetActive(Blackboard.Instance.saveData.firstTimeShare);
		otherTime.SetActive(!Blackboard.Instance.saveData.firstTimeShare);
	}
	public void FirstTimeShare()
	{
		// The first call grants 200 soft coins, clears the flag, saves and swaps the labels; after
		// that it does nothing, so the reward is given only once.
		if(Blackboard.Instance.saveData.firstTimeShare)
		{
			Blackboard.Instance.saveData.firstTimeShare = false;
			Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, 200);
			Blackboard.Instance.SaveGame();
			UpdateButtonText();
		}
	}
}
