/*
 * Toggles Facebook connection from one button. The label is refreshed from the login state on each
 * enable. Login goes through the linked login button, so that button's reward, mission and
 * analytics steps run too.
 */
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;
public class FacebookLogoutButtonCanvas : MonoBehaviour
{
	public FacebookLoginButtonCanvas butonLogin;
	public Text label;
    void OnEnable()
    {
        if (BravoFacebookManager.IsLogged)
        {
            label.text = "Disconnect";
        }
        else
        {
            label.text = "Connect";
        }
    }

    public void FacebookButtonPressed()
    {
        if (BravoFacebookManager.IsLogged)
        {
            BravoFacebookManager.Instance.LogOut();
            label.text = "Connect";
			GameAnalytics.NewDesignEvent("Facebook:Logoff");
        }

        else
        {
            butonLogin.LoginButtonPressed();
            // The label changes at once, before the login result is known; the next OnEnable
            // resets it from the real state.
            label.text = "Disconnect";
            butonLogin.FacebookButton("option");            

        }
    }
}
