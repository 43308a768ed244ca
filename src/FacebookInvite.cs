/*
 * Invite button that becomes active once the base class handles login, and opens the app invite
 * dialog through FacebookCombo when pressed.
 */
using UnityEngine;
using System.Collections.Generic;

using Prime31;

public class FacebookInvite : FacebookCommonButton
{
    public string inviteMsgKey;
    public string title;
    
    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void FacebookButtonPressed(InputManager.TouchCollision _collisionInfo)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("app_id", BravoFacebookManager.Instance.facebookAppId);
        // Message and title are looked up through LocalizationManager, using the keys set in the
        // inspector.
        parameters.Add("message", LocalizationManager.getInstance().GetText(inviteMsgKey));
        parameters.Add("title", LocalizationManager.getInstance().GetText(title));
        parameters.Add("filters", "['app_non_users']");

        Prime31.FacebookCombo.showAppInviteDialog("https://itunes.apple.com/es/app/runbot/idAPP_STORE_ID?mt=8", null);
    }
}
