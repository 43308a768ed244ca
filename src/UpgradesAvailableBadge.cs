/*
 * Shows or hides a badge, and the count in its child TextMesh, from the number of purchasable
 * upgrades in the shop category. The badge refreshes on enable and whenever the battery or coin
 * bank changes. It unsubscribes on disable or when a scene is about to load.
 */
using UnityEngine;

/// <summary>
/// this script shows the number of upgrades available for its category in the shop
/// </summary>
public class UpgradesAvailableBadge : MonoBehaviour
{

	public RunbotSaveGame.SHOP_CATEGORIES category;
	private TextMesh quantityIndicator;

	void Awake ()
	{
		quantityIndicator = GetComponentInChildren<TextMesh> ();
		// Awake runs before OnEnable, so the child TextMesh is found and the badge is set once
		// before the first subscriptions.
		UpdateBadge (0, 0);
	}


	void OnEnable ()
	{	
		UpdateBadge (0, 0);
		Blackboard.Instance.saveData.onBatteryBankChangedEvent += UpdateBadge;
		Blackboard.Instance.saveData.onCoinsBankChangedEvent += UpdateBadge;
		Blackboard.Instance.onSceneISGoingToBeLoaded += UnSubscribe;
	}

	void OnDisable ()
	{
		UnSubscribe ();
	}

	/// <summary>
	/// The two ints only match the bank events' signature and are ignored. The count is always
	/// re-read from the save data, and a count of zero or less hides both renderers.
	/// </summary>
	public void UpdateBadge (int _current, int _amount)
	{
		int count = Blackboard.Instance.saveData.GetPurchasablesUpgradeOfCategory (category);

		if (count <= 0) {
			GetComponent<Renderer> ().enabled = false;

			if (quantityIndicator != null) {
				quantityIndicator.GetComponent<Renderer> ().enabled = false;
			}
		} else {

			GetComponent<Renderer> ().enabled = true;

			if (quantityIndicator != null) {
				quantityIndicator.GetComponent<Renderer> ().enabled = true;
				quantityIndicator.text = "<color=#000000FF>" + count.ToString () + "</color>";
			}
		}
	}

	/// <summary>
	/// Also removes itself from the scene-load event, so a later OnEnable can subscribe again
	/// without duplicate handlers.
	/// </summary>
	void UnSubscribe ()
	{
		Blackboard.Instance.onSceneISGoingToBeLoaded -= UnSubscribe;
		Blackboard.Instance.saveData.onBatteryBankChangedEvent -= UpdateBadge;
		Blackboard.Instance.saveData.onCoinsBankChangedEvent -= UpdateBadge;
	}
}
