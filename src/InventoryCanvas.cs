using UnityEngine;
using UnityEngine.UI;
using DigitalVault.Serialize;
using System;


/// <summary>
/// Menu panel that cycles the equipped skin through the saved unlocked skins. Start shows "+N" for
/// unlocked skins beyond the viewed count, plus "count/30". OnEnable runs before Start on first
/// activation and adds a "RobotCyborgMenu" entry if missing, so that entry is included in the
/// counts. ChangeSkin steps an index with wrap-around, equips the chosen skin, reloads materials,
/// updates the view count and saves.
/// </summary>
public class InventoryCanvas : MonoBehaviour {

	public Text number;
	public Text contSkin;

	/// <summary>
	/// This single instance is the one added to the list when the default entry is missing.
	/// </summary>
	private SkinsManager.ElementDefinition defSkin = new SkinsManager.ElementDefinition();

	private bool def = true;

	private int _viewsCont = 0;
	private int index = 0;

	void Start()
    {
		if(Blackboard.Instance.saveData.unlockedSkins == null || Blackboard.Instance.saveData.unlockedSkins.Count < 0)
		{
			gameObject.SetActive(false);
		}else
		{
			_viewsCont = Blackboard.Instance.saveData.unlockedSkins.Count - Blackboard.Instance.saveData.views;
			if(_viewsCont > 0)
			{
				number.text = "+"+_viewsCont;
			}else{
			    number.text = string.Empty;
			}   
			
			contSkin.text = Blackboard.Instance.saveData.unlockedSkins.Count+"/30";
		}

	}


	void OnEnable()
	{
		if(Blackboard.Instance.saveData.unlockedSkins != null && Blackboard.Instance.saveData.unlockedSkins.Count >= 0)
		{
				if(Blackboard.Instance.saveData.unlockedSkins.Find(x => x.name == "RobotCyborgMenu") == null)
				{
					defSkin.name = "RobotCyborgMenu";
					Blackboard.Instance.saveData.unlockedSkins.Add(defSkin);	
				}
		}
		
	}


	public void ChangeSkin(bool right)
	{
		int add = right == false ? -1 : 1;

		if(def )
		{
			// On the first call the index starts at the equipped skin's position. If that skin is
			// not found, FindIndex gives -1, so one step right lands on 0.
			index = Blackboard.Instance.saveData.unlockedSkins.FindIndex(delegate(SkinsManager.ElementDefinition x){return x.name == Blackboard.Instance.saveData.equipedSkin.name;});
			def = false;
		}
		
		index += add;
		

		// Both ends wrap. With 5 skins, stepping left from 0 gives 4 and stepping right from 4
		// gives 0.
		if(index < 0 )
		{
			index = Blackboard.Instance.saveData.unlockedSkins.Count - 1;
		}

		if(index >= Blackboard.Instance.saveData.unlockedSkins.Count )
		{
			index = 0;
		}

		Debug.LogWarning(index);

		Blackboard.Instance.saveData._equipedSkin = Blackboard.Instance.saveData.unlockedSkins[index];

		SkinsManager.Instance.ReloadCompleteMaterialCategoryElement();

		// Each change counts as one view while unseen skins remain. For example, 7 unlocked and 5
		// views show "+2", and after one change they show "+1".
		if(_viewsCont > 0)
		{	
			Blackboard.Instance.saveData.views++;
			_viewsCont = Blackboard.Instance.saveData.unlockedSkins.Count - Blackboard.Instance.saveData.views;
			number.text = "+"+_viewsCont;
		}else
		{
			number.text = string.Empty;
		}      
		// Saves the customization, passing whether an armor is current, and then writes the save
		// game.
		SkinsManager.Instance.SaveCurrentCustomization(SkinsManager.Instance.CurrentArmor != null);
		Blackboard.Instance.SaveGame();
	}





	public void PoseEditor()
	{
		SceneLoader.LoadScene("PoseEditor");
	}

}
