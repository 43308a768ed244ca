/*
 * Shows a Facebook login button while no session is open and hides it once a session opens. Start
 * picks the state from the current login status. The login and logout handlers each remove their
 * own event subscription and add the other's. The first successful login on this save grants
 * coins, tells the score panel and sets an analytics dimension.
 */
using UnityEngine;
using Prime31;
using GameAnalyticsSDK;

public class FacebookLoginButtonCanvas : MonoBehaviour
{
    public GameObject parent;
    public GameObject extraCoins;
  	public ScoresResumeCanvas scorePanel;
    // Use this for initialization
	void Start ()
	{
        // if facebook hasnt been logged in, then display the extra coins text
        if (Blackboard.Instance.saveData.firsTimeLogFacebook)
        {
            if (extraCoins != null)
                extraCoins.SetActive(true);
        }
        else
        {
            if (extraCoins != null)
                extraCoins.SetActive(false);
        }

		if(BravoFacebookManager.IsLogged)
		{
			LoginSucceeded();
		}
		else
		{
			LogoutSucceed();
		}

	}

	void OnEnable()
	{
		// On any platform other than Android, iPhone or the Mac or Windows editor, the button
		// turns itself off as soon as it is enabled.
		if(Application.platform != RuntimePlatform.Android && 
		   Application.platform != RuntimePlatform.IPhonePlayer && 
		   Application.platform != RuntimePlatform.OSXEditor && 
		   Application.platform != RuntimePlatform.WindowsEditor)
		{
			gameObject.SetActive(false);
			return;
		}
	}
	
	public void LoginButtonPressed()
	{
		// A este método se le pinchará desde el editor
	    FacebookManager.sessionOpenedEvent += LoginSucceeded;
	    FacebookCombo.loginWithReadPermissions(BravoFacebookManager.Instance.readPermissions);

	    // In the editor the session-opened path is triggered by hand, which runs LoginSucceeded
	    // through the subscription added just above.
	    if (Application.isEditor)
	    {
	        (FindObjectOfType(typeof(FacebookManager)) as FacebookManager).sessionOpened("AAA");
	        (FindObjectOfType(typeof(BravoFacebookManager)) as BravoFacebookManager).SetAllInfoReady();
	    }

	    // Counts the press toward the mission, whether or not the login then succeeds.
	    BravoMissionManager.Instance.IncreaseValue("FACEBOOK_LOGIN", 1);
    }


    public void LoginSucceeded()
    {         
        Debug.Log("LOGIN SUCCEEDED"); 
        // enable here then disable the fb button login 
        if (Blackboard.Instance.saveData.firsTimeLogFacebook)
        {
            // Clearing the flag first means the 200 soft coins are granted only once for this save
            // data.
            Blackboard.Instance.saveData.firsTimeLogFacebook = false;
            extraCoins.SetActive(false);
            Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, 200);
            scorePanel.LoggedToFacebook();
            GameAnalytics.SetCustomDimension01("Facebook");
        }
        // LOGIN SUCCESS
        GameAnalytics.NewDesignEvent("Facebook:Login");
        FacebookManager.sessionOpenedEvent -= LoginSucceeded;
        BravoFacebookManager.Instance.LogOutEvent += LogoutSucceed; 
        if (parent != null)
        {
          
        }
        gameObject.SetActive(false);
    }
    public void LogoutSucceed()
    {
        Debug.Log("LOGOUT SUCCEEDED");

        FacebookManager.sessionOpenedEvent += LoginSucceeded;
        // Hiding this button on login re-enables it through this handler when the logout event
        // fires.
        BravoFacebookManager.Instance.LogOutEvent -= LogoutSucceed; 

        // LOGOUT SUCCESS
        gameObject.SetActive(true);
    }


    void OnDestroy()
    {
        // Both events belong to other objects, so they must drop this handler when this button is
        // destroyed.
        FacebookManager.sessionOpenedEvent -= LoginSucceeded;
        BravoFacebookManager.Instance.LogOutEvent -= LogoutSucceed;
    }

	public void FacebookButton(string where)
	{
		GameAnalytics.NewDesignEvent("Facebook:Button:" + where);
	}
}
