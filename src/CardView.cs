/*
 * Maps power-up keys to card sprites and shows them in a fixed row of mini card Images. Awake
 * fills the slots front to back with one card for each saved power-up that has a sprite, and
 * ReloadMiniCards later adds a single card in the first inactive slot. Keys without a sprite are
 * skipped and take no slot.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class CardView : MonoBehaviour {

	public Sprite cardArmor;
	public Sprite cardJetpack;
	public Sprite cardMagnetInfinite;
	public Sprite cardMagnetTime1;
	public Sprite cardMagnetTime2;
	public Sprite cardJetpackTime1;
	public Sprite cardJetpackTime2;
	public Sprite cardSpeed1;
	public Sprite cardSpeed2;
	public Sprite cardRevive;
	public Sprite card4;
	public Sprite cardMoreDifficult;
	public Sprite cardNoEnemies;
	public Sprite cardNight;
	public Sprite cardCoins50;
	public Sprite cardCoins100;
	public Sprite cardCoinsX2;
	public Sprite cardCoinsX3;

	/// <summary>
	/// Filled front to back, where an active slot means its sprite is in use; there must be at
	/// least as many slots as recognised saved power-ups.
	/// </summary>
	public Image[] cards;

	void Awake ()
	{
		int cardConuter = 0;

		if (Blackboard.Instance.saveData.extraPowerUp != null) {
			foreach (KeyValuePair<string, float> power in Blackboard.Instance.saveData.extraPowerUp) {
				Sprite sprite = CheckKey (power.Key);
				if (sprite != null) {
					cards [cardConuter].sprite = sprite;
					cards [cardConuter].gameObject.SetActive (true);
					cardConuter++;
				}
			}
		}
	}

	/// <summary>
	/// Walks the slots in order: if an active slot already shows this sprite, nothing is added;
	/// otherwise the first inactive slot gets it. For example, with slot 0 showing Armor, adding
	/// Armor changes nothing, while adding Revive fills slot 1.
	/// </summary>
	public void ReloadMiniCards (Sprite _sprite) {
		bool check = false;
		for (int i = 0; i < cards.Length; i++) {
			if (cards [i].gameObject.activeSelf) {
				if (cards [i].sprite == _sprite) {
					check = true;
				}
			} else if (check == false) {
				cards [i].sprite = _sprite;
				cards [i].gameObject.SetActive (true);
				break;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Returns null for unknown keys, and Awake skips those.
	/// </summary>
	public Sprite CheckKey (string keyForCheck)
	{
		switch (keyForCheck) {
		case "ExtraCoinsX2":
			return cardCoinsX2;
		case "ExtraCoinsX3":
			return cardCoinsX3;
		case "MultiDistanceX15":
			return cardSpeed1;
		case "MultiDistanceX2": 
			return cardSpeed2;
		case "4Card":
			return card4;
		case "ExtraAfterburnerTime15":
			return cardJetpackTime1;
		case "ExtraAfterburnerTime2":
			return cardJetpackTime2;
		case "ExtraMagnetTime15":
			return cardMagnetTime1;
		case "ExtraMagnetTime2":
			return cardMagnetTime2;
		case "Money50":
			return cardCoins50;
		case "Money100":
			return cardCoins100;
		case "NoEnemies":
			return cardNoEnemies;
		case "Revive":
			return cardRevive;
		case "ExtraAfterburner":
			return cardJetpack;
		case "NightMode":
			return cardNight;
		case "ExtraArmor":
			return cardArmor;
		case "ExtraMagnetic":
			return cardMagnetInfinite;
		case "DificultExtra":
			return cardMoreDifficult;
		default:
			return null;
		}
	}
}
