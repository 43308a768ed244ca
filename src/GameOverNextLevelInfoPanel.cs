/*
 * Game-over panel that swaps the main left and right buttons for sell and equip reward buttons,
 * and on a press hands the reward to BoxReward and SkinsManager. Selling saves the current
 * customization and shows the popup in sell mode. Equipping unlocks the pending element into the
 * save data and then sets the next reward.
 */
using UnityEngine;

public class GameOverNextLevelInfoPanel : GameOverPanel {

		#region Variables Inspector
		public SpriteBorderButton sellButton;
		public SpriteBorderButton equipButton;
		public int sellMultiplier;
		public GameObject mainPanelLeftButtons;
		public GameObject mainPanelRightButtons;
		public exSpriteBorder soldRewardInfo;
		public TextMesh soldRewardText;
		#endregion
		#region Metodos Monobehaviour
		private void OnEnable () {
				sellButton.onTouch += OnTouchSellButtonHandler;
				equipButton.onTouch += OnTouchEquipButtonHandler;
		}
		
		private void OnDisable() {
				sellButton.onTouch -= OnTouchSellButtonHandler;
				equipButton.onTouch -= OnTouchEquipButtonHandler;
		}
		#endregion
		#region Metodos Publicos
		public override void Open(bool _forceRefresh = false) {
				if (!opened) {
						opened = true;			
						gameObject.SetActive(true);
						ShowPanelUI();
				}
				// Clearing opened right after means every Open call reactivates the panel and
				// reruns ShowPanelUI.
				opened = false;
		}
		#endregion
		
		#region Metodos Privados
		public void ShowPanelUI(){
				ShowRewardButtons(false);
		}
		
		/// <summary>
		/// The reward controls and the main buttons are always opposite: true shows sell, equip and
		/// the sold info, while false shows the main button groups.
		/// </summary>
		public void ShowRewardButtons(bool active){
				sellButton.gameObject.SetActive(active);
				equipButton.gameObject.SetActive(active);
				soldRewardInfo.gameObject.SetActive(active);
				
				mainPanelLeftButtons.SetActive(!active);
				mainPanelRightButtons.SetActive(!active);
		}
		
		public void Close() {
				opened = false;
				gameObject.SetActive(false);
		}
		#endregion
		#region Handler - Delegates
		private void OnTouchSellButtonHandler(InputManager.TouchCollision _collisionInfo) {
				ControlEquipmentWhenSell();
		}
		
		private void OnTouchEquipButtonHandler(InputManager.TouchCollision _collisionInfo)
		{
				ControlEquipmentWhenEquip ();
		}
		#endregion
		#region Metodos Privados
		private void ControlEquipmentWhenSell()
		{
				// bodyMode is true when SkinsManager has no current armor.
				bool bodyMode = SkinsManager.Instance.CurrentArmor ? false : true;
				
				// The equipped skin, or null when there is none, is preloaded before the
				// customization is saved.
				if(Blackboard.Instance.saveData.equipedSkin!=null){
						BoxReward.instance.PreloadMaterialsHandler(Blackboard.Instance.saveData.equipedSkin);
				}else{
						BoxReward.instance.PreloadMaterialsHandler(null);
				}
				
				SkinsManager.Instance.SaveCurrentCustomization (bodyMode);
				ShowRewardButtons (false);
				BoxReward.instance.SetPopUpInfo (BoxReward.instance.rewardGift, true);
		}
		
		private void ControlEquipmentWhenEquip()
		{
				bool bodyMode = SkinsManager.Instance.CurrentArmor ? false : true;
				// Without a pending element nothing is unlocked, but the buttons are still hidden
				// and SetReward still runs.
				if (BoxReward.instance.elementToUnlock != null) {
						Blackboard.Instance.saveData.UnlockItem(BoxReward.instance.elementToUnlock, bodyMode);
						BoxReward.instance.SetPopUpInfo (BoxReward.instance.rewardGift, false);
				}
				Debug.LogWarning ("Elemento desbloqueado: " + BoxReward.instance.elementToUnlock);
				ShowRewardButtons (false);
				BoxReward.instance.SetReward ();
		}
		#endregion
}
