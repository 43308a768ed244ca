/*
 * Base class for buttons that act only while a Facebook session is open. Start picks login or
 * logout handling from BravoFacebookManager.IsLogged. LoginSucceed enables the button, hooks its
 * touch handler and waits for logout. LogoutSucceed disables the button and waits for the next
 * session-opened event. Subclasses supply the action through FacebookButtonPressed, and OnDestroy
 * removes every subscription.
 */
using UnityEngine;
using Prime31;
using ex2D;
using JsonFx.Json;


public abstract class FacebookCommonButton : MonoBehaviour
{
    public SpriteBorderButton facebookActionButton;

    protected abstract void FacebookButtonPressed(InputManager.TouchCollision _collisionInfo);

    public bool disableIfNotLogged = true;

    protected virtual void Start()
    {
        if (!BravoFacebookManager.IsLogged)
        {
            LogoutSucceed();
        }
        else
        {
            LoginSucceed();
        }
    }

    protected virtual void OnEnable()
    {
        // Outside Android, iOS and the Windows player or editor, the object deactivates itself as
        // soon as it is enabled.
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.WindowsEditor)
        {
            gameObject.SetActive(false);
            return;
        }
    }

    protected virtual void OnDisable()
    {
        
    }

    protected virtual void LoginSucceed()
    {
        gameObject.SetActive(true);
        facebookActionButton.setState(SpriteBorderButton.ButtonState.Normal);
        facebookActionButton.onTouch += FacebookButtonPressed;

        // Each state handler unsubscribes from the event that led to it and subscribes to the
        // opposite one, so only one of the two session events is listened for at a time.
        FacebookManager.sessionOpenedEvent -= LoginSucceed;

        BravoFacebookManager.Instance.LogOutEvent += LogoutSucceed;
    }

    public virtual void LogoutSucceed()
    {
        if (disableIfNotLogged)
        {
            // With disableIfNotLogged off, the button stays visible but in the Disabled state.
            gameObject.SetActive(false);
        }
        facebookActionButton.setState(SpriteBorderButton.ButtonState.Disabled);
        facebookActionButton.onTouch -= FacebookButtonPressed;

        FacebookManager.sessionOpenedEvent += LoginSucceed;

        BravoFacebookManager.Instance.LogOutEvent -= LogoutSucceed;
    }

    protected virtual void OnDestroy()
    {
        facebookActionButton.onTouch -= FacebookButtonPressed;
        FacebookManager.sessionOpenedEvent -= LoginSucceed;

        BravoFacebookManager.Instance.LogOutEvent -= LogoutSucceed;
    }
}
