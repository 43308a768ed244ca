/*
 * Share button that opens a Facebook share dialog built from a link, an image, a localized title
 * and a message set from other code, then listens for the dialog outcome. The success and failure
 * handlers each remove both subscriptions, so whichever fires first ends listening for that
 * dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FacebookPost : FacebookCommonButton {

	public string postMessageSetInCode;
	public string linkNameKey;

	public string linkUrl;
	public string imageUrl;

	public string titleKey;

	#region FACEBOOK MANAGER
	protected override void FacebookButtonPressed(InputManager.TouchCollision _collisionInfo)
    {
		// The keys are the names the share dialog reads, and the title is looked up from titleKey
		// when the button is pressed.
		Dictionary<string,object> dataToPash = new Dictionary<string, object>();
		dataToPash.Add("contentURL",linkUrl);
		dataToPash.Add("title",LocalizationManager.getInstance().GetText(titleKey));
		dataToPash.Add("imageURL",imageUrl);
		dataToPash.Add("description",postMessageSetInCode);
		Prime31.FacebookCombo.showFacebookShareDialog(dataToPash);
		Prime31.FacebookManager.shareDialogSucceededEvent += DialogCompletedOK;
		Prime31.FacebookManager.shareDialogFailedEvent += DialogDidNotCompletedError;
	}

	public void DialogCompletedOK(String _url)
	{
		Prime31.FacebookManager.shareDialogSucceededEvent -= DialogCompletedOK;
		Prime31.FacebookManager.shareDialogFailedEvent -= DialogDidNotCompletedError;
	}
	public void DialogDidNotCompleted()
	{
		Prime31.FacebookManager.shareDialogSucceededEvent -= DialogCompletedOK;
		Prime31.FacebookManager.shareDialogFailedEvent -= DialogDidNotCompletedError;
				
	}
	public void DialogDidNotCompletedError(Prime31.P31Error _error)
	{
		Debug.LogError("[FACEBOOK] Error posting: "+_error);
		DialogDidNotCompleted();
	}
	#endregion
}
