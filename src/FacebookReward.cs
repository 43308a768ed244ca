/*
 * Grants coins to the save bank when a Facebook share dialog succeeds or a Facebook session opens,
 * depending on rewardType. Pressing the button only subscribes to the matching success and failure
 * events, and the handlers grant the reward and unsubscribe. A one-time reward is recorded by the
 * presence of the rewardId PlayerPrefs key, and once that key is set the object is hidden.
 */
using UnityEngine;
using Prime31;

public class FacebookReward : MonoBehaviour {

	#region VARIABLES INSPECTOR
	public SpriteBorderButton buttonOpenDialog;
    public RunbotSaveGame.COIN_TYPES coinType;
    public int quantity;
    public string rewardId;
	public bool oneTime = false;
	public BravoText coinsText;
	public ACTION_TO_REWARD rewardType;
	#endregion

	public enum ACTION_TO_REWARD{
		LOGIN,
		DIALOG
	}

	void Awake(){
		if(coinsText != null){
			coinsText.SetColor(Color.green);
			coinsText.SetText("+"+quantity);
		}
	}

	#region METODOS MONOBEHAVIOUR
    private void OnEnable()
    {
		// A one-time reward that has already been claimed hides the object instead of listening to
		// the button.
		if (oneTime && PlayerPrefs.HasKey(rewardId)) {
			gameObject.SetActive(false);
		} else {
			buttonOpenDialog.onTouch += DialogOpenedHandler;
		}
	}

    private void OnDisable()
    {
        buttonOpenDialog.onTouch -= DialogOpenedHandler;
	}

    private void DialogOpenedHandler(InputManager.TouchCollision _collisionInfo)
    {
			if (rewardType == ACTION_TO_REWARD.DIALOG) {
					FacebookManager.shareDialogSucceededEvent += OkHandler;
					FacebookManager.shareDialogFailedEvent += DialogDidNotCompletedError;
			} else if (rewardType == ACTION_TO_REWARD.LOGIN) {
					FacebookManager.sessionOpenedEvent += LoginOkHandler;
					FacebookManager.loginFailedEvent += DialogDidNotCompletedError;
			}
	}

	public void LoginOkHandler(){
		FacebookManager.sessionOpenedEvent -= LoginOkHandler;
		// The login path has no URL, so an empty string is passed in order to reuse the grant
		// logic.
		OkHandler (string.Empty);
	}

	public void OkHandler(string _url="")
    {
			if (rewardType == ACTION_TO_REWARD.DIALOG) {
					FacebookManager.shareDialogSucceededEvent -= OkHandler;
					FacebookManager.shareDialogFailedEvent -= DialogDidNotCompletedError;
			} else if (rewardType == ACTION_TO_REWARD.LOGIN) {
					FacebookManager.sessionOpenedEvent -= LoginOkHandler;
					FacebookManager.loginFailedEvent -= DialogDidNotCompletedError;
			}

			Debug.Log("[FACEBOOK] Dialog OK, reward: "+coinType+" Quantity: "+quantity);
			// Only the presence of the key is checked, so the stored string value does not matter.
			// With oneTime set and the key present, nothing is granted.
			if (oneTime && !PlayerPrefs.HasKey (rewardId)){
				Blackboard.Instance.saveData.SetBankData(coinType,quantity);
				PlayerPrefs.SetString(rewardId,"whatever");
				gameObject.SetActive(false);
			}else if(!oneTime)
				Blackboard.Instance.saveData.SetBankData(coinType,quantity);
	}
	
	public void DialogDidNotCompleted()
    {
			Debug.Log("[FACEBOOK] Dialog did not completed");

			if (rewardType == ACTION_TO_REWARD.DIALOG) {
					FacebookManager.shareDialogSucceededEvent -= OkHandler;
					FacebookManager.shareDialogFailedEvent -= DialogDidNotCompletedError;
			} else if (rewardType == ACTION_TO_REWARD.LOGIN) {
					FacebookManager.sessionOpenedEvent -= LoginOkHandler;
					FacebookManager.loginFailedEvent -= DialogDidNotCompletedError;
			}

	}

	public void DialogDidNotCompletedError(P31Error _error)
    {
			// Cleanup runs before logging, so the subscriptions are removed for either rewardType.
			DialogDidNotCompleted();
			Debug.LogError("[FACEBOOK] Error with dialog: "+_error);
	}
	#endregion
}
