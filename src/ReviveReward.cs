/*
 * Picks a random power-up to offer on revival, shows its icon on this object's Image, and later
 * grants it by copying the key and its value from powerUps into the saved extraPowerUp dictionary.
 * SetReviveReward must run before AddPowerUpToList or RemovePowRevive, because both read the key
 * it leaves in keyPowUnlocked. Granting also asks CardView to show a mini card and makes GameMode
 * and EnemiesManager reload their power-ups.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ReviveReward : MonoBehaviour {


	/// <summary>
	/// Maps each key to the value stored in save data when it is granted. SetReviveReward removes
	/// keys the player already owns, so the dictionary only shrinks while this object lives.
	/// </summary>
	public Dictionary<string, float> powerUps = new Dictionary<string, float> {{"MultiDistanceX15", 1.5f}, {"MultiDistanceX2", 2f}, {"ExtraAfterburner", 8}, {"ExtraArmor", 1}, {"NoEnemies", 1}, {"Revive", 1}};
	/// <summary>
	/// Read at fixed positions 0, 1, 3, 4 and 5 by SetReviveReward, so those slots must hold the
	/// matching icons.
	/// </summary>
	public List<Sprite> icons = new List<Sprite> ();
	public CardView cardView;
	private Image _componentImg;
	private string keyPowUnlocked;

	void Awake(){
	
		// The Image is cached only if present, but SetReviveReward writes to it unconditionally.
		if (GetComponent<Image> ()) {
			_componentImg = GetComponent<Image> ();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetReviveReward () {
		
		// One of the six cases below, whatever keys are left; a case whose key was removed draws
		// again, and the armor's two cases always keep theirs.
		int _randomIndex = Random.Range (0, 6);

		switch (_randomIndex) {

		case 0: 
			if (powerUps.ContainsKey ("MultiDistanceX15")) {
				// The two distance multipliers count as one slot: owning either drops this key and
				// draws again.
				if (!Blackboard.Instance.saveData.extraPowerUp.ContainsKey ("MultiDistanceX15") && !Blackboard.Instance.saveData.extraPowerUp.ContainsKey ("MultiDistanceX2")) {
					keyPowUnlocked = "MultiDistanceX15";
					_componentImg.sprite = icons [0];
				} else {
					powerUps.Remove ("MultiDistanceX15");
					// Redraws with this key gone, so its case draws again if it comes up.
					SetReviveReward ();
				}
			} else {
				SetReviveReward ();
			}
			break;

		case 1: 
			if (powerUps.ContainsKey ("MultiDistanceX2")) {
				if (!Blackboard.Instance.saveData.extraPowerUp.ContainsKey ("MultiDistanceX15") && !Blackboard.Instance.saveData.extraPowerUp.ContainsKey ("MultiDistanceX2")) {
					keyPowUnlocked = "MultiDistanceX2";
					_componentImg.sprite = icons [1];
				} else {
					powerUps.Remove ("MultiDistanceX2");
					SetReviveReward ();
				}
			} else {
				SetReviveReward ();
			}
			break;
		case 2:
			// Armor is offered without checking whether it is already owned.
			if (powerUps.ContainsKey ("ExtraArmor")) {
				keyPowUnlocked = "ExtraArmor";
				_componentImg.sprite = icons [5];
			}
			break;
		case 3:
			if (powerUps.ContainsKey ("NoEnemies")) {
				if (!Blackboard.Instance.saveData.extraPowerUp.ContainsKey ("NoEnemies")) {
					keyPowUnlocked = "NoEnemies";
					_componentImg.sprite = icons [3];
				} else {
					powerUps.Remove ("NoEnemies");
					SetReviveReward ();
				}
			} else {
				SetReviveReward ();
			}
			break;
		case 4: 
			if (powerUps.ContainsKey ("Revive")) {
				if (!Blackboard.Instance.saveData.extraPowerUp.ContainsKey ("Revive")) {
					keyPowUnlocked = "Revive";
					_componentImg.sprite = icons [4];
				} else {
					powerUps.Remove ("Revive");
					SetReviveReward ();
				}
			} else {
				SetReviveReward ();
			}
			break;

		case 5: 
			if (powerUps.ContainsKey ("ExtraArmor")) {
				keyPowUnlocked = "ExtraArmor";
				_componentImg.sprite = icons [5];
			}
			break;
		}
	}

	public void AddPowerUpToList ()
	{
		// Armor may be granted again while it is owned: its entry is then set once more.
		Blackboard.Instance.saveData.extraPowerUp [keyPowUnlocked] = powerUps [keyPowUnlocked];
		// CheckKey turns the key into its card sprite, and ReloadMiniCards puts it in the first
		// free slot unless that sprite is already shown.
		cardView.ReloadMiniCards (cardView.CheckKey (keyPowUnlocked));
		GameMode.Instance.LoadPU ();
		EnemiesManager.Instance.LoadPUEnem ();
		// Armor also has to be applied to the player right away, besides being recorded.
		if (keyPowUnlocked == "ExtraArmor") {
			GameMode.Instance.runbotPlayer.PowerUpArmorRevive ();
		}
			
	}

	/// <summary>
	/// Undoes the grant using the same key that SetReviveReward chose.
	/// </summary>
	public void RemovePowRevive () {	
		Blackboard.Instance.saveData.extraPowerUp.Remove (keyPowUnlocked);
	}
}
