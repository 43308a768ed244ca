/*
 * Shows a login button while no Facebook session is open and hides itself once one opens. Start
 * chooses the state from BravoFacebookManager.IsLogged. LogoutSucceed hooks the touch handler and
 * the session-opened event, then shows the object. LoginSucceeded removes both, listens for logout
 * and hides the object. A press requests login with the configured read permissions and counts one
 * login mission step.
 */
using UnityEngine;
using Prime31;

public class FacebookLoginButton : MonoBehaviour
{
    public SpriteBorderButton loginButton;

    void Start()
    {
        if (BravoFacebookManager.IsLogged)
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
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.WindowsEditor)
        {
            gameObject.SetActive(false);
            return;
        }
    }

    void LoginButtonPressed(InputManager.TouchCollision _collisionInfo)
    {
        FacebookCombo.loginWithReadPermissions(BravoFacebookManager.Instance.readPermissions);
        // In the editor, the FacebookManager and BravoFacebookManager found in the scene are
        // driven directly: a session is opened and all info is marked ready.
        if (Application.isEditor)
        {
            (GameObject.FindObjectOfType(typeof(FacebookManager)) as FacebookManager).sessionOpened("AAA");
            (GameObject.FindObjectOfType(typeof(BravoFacebookManager)) as BravoFacebookManager).SetAllInfoReady();
        }

        // The mission counter is incremented on every press, before any login result is known.
        BravoMissionManager.Instance.IncreaseValue("FACEBOOK_LOGIN", 1);
    }

    public void LoginSucceeded()
    {
        Debug.Log("LOGIN SUCCEEDED");
        loginButton.onTouch -= LoginButtonPressed;
        Prime31.FacebookManager.sessionOpenedEvent -= LoginSucceeded;

        BravoFacebookManager.Instance.LogOutEvent += LogoutSucceed;

        // The LogOutEvent subscription made above brings the object back through LogoutSucceed
        // while it is inactive.
        gameObject.SetActive(false);
    }

    public void LogoutSucceed()
    {
        Debug.Log("LOGOUT SUCCEEDED");
        loginButton.onTouch += LoginButtonPressed;
        Prime31.FacebookManager.sessionOpenedEvent += LoginSucceeded;

        BravoFacebookManager.Instance.LogOutEvent -= LogoutSucceed;

        gameObject.SetActive(true);

    }

    void OnDestroy()
    {
        loginButton.onTouch -= LoginButtonPressed;
        Prime31.FacebookManager.sessionOpenedEvent -= LoginSucceeded;

        BravoFacebookManager.Instance.LogOutEvent -= LogoutSucceed;
    }
}
