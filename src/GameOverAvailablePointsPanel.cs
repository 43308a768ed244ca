/*
 * Game-over panel that shows the battery cell count from the save data and refreshes it whenever
 * the battery bank changes while the panel is enabled.
 */
using UnityEngine;

public class GameOverAvailablePointsPanel : GameOverPanel {
	
		#region Variables Inspector
		public BravoText creditsValue;
		#endregion
		#region Metodos Publicos
		public void ShowPanelUI(){
				creditsValue.gameObject.SetActive (true);
				creditsValue.SetText(Blackboard.Instance.saveData.batteryCells);
		}
		
		public override void Open(bool _forceRefresh = false) {
				// Only the first Open shows the panel; later calls do nothing while opened stays
				// true.
				if (!opened) {
						opened = true;
						
						gameObject.SetActive(true);
						
						ShowPanelUI();
				}
		}
		#endregion
		#region Metodos Privados
		private void OnEnable () {
				Blackboard.Instance.saveData.onBatteryBankChangedEvent += OnBatteriesChanged;
		}
		
		private void OnDisable () {
				Blackboard.Instance.saveData.onBatteryBankChangedEvent -= OnBatteriesChanged;
		}
		private void OnBatteriesChanged( int _currentAmount, int _newAmount)
		{
				// The label shows the first event argument.
				creditsValue.SetText(_currentAmount.ToString());
		}
		#endregion
}
