/*
 * Shows the game-over offer to double the run's batteries by watching a rewarded video. Open fills
 * the labels and builds a pulse tween. The inherited opened flag lets this happen only once. The
 * watch button either starts a Facebook login or subscribes to the Fyber callbacks and requests a
 * video. Those callbacks unsubscribe themselves, then credit the batteries, grey out the button,
 * or show the no-video notice, which its own close button hides.
 */
using UnityEngine;
using Prime31;

public class GameOverWatchVideoPanel : GameOverPanel
{
	public SpriteBorderButton watchVideoButton;
	public SpriteBorderButton noVideoAvailableCloseButton;
	public TextMesh earnedBatteries;
	public TextMesh totalBatteries;
	public TextMesh bankBatteries;
	public GameObject noVideosAvailable;
	public Transform baterriesParent;
	public AudioClip clip;
	/// <summary>
	/// Run total read in Open, shown doubled and passed to SetBankData when a video completes.
	/// </summary>
	private int batteries;
	private TweenConfig scaleTween;
	public override void Open (bool _forceRefresh)
	{
		// The opened guard keeps the touch handlers from being added a second time; each extra
		// subscription would make a touch run the handler once more.
		if (!opened) {
			opened = true;
			gameObject.SetActive (true);
			noVideosAvailable.gameObject.SetActive (false);
			watchVideoButton.onTouch += HandleonTouch;
			noVideoAvailableCloseButton.onTouch += NoVideosCloseTouch;

			batteries = GameMode.Instance.GetPowerItems (GameMode.COIN_TYPE.Total);
			// Example: 12 batteries show "12 x 2 = " and a total of 24.
			earnedBatteries.text = string.Format ("{0} x 2 = ", batteries);
			totalBatteries.text = (batteries * 2).ToString ();
			bankBatteries.text = Blackboard.Instance.saveData.batteryCells.ToString ();
			// Built once here and reused by HandleOnVideoWatched: it scales the battery group 15%
			// up and back over two ping-pong iterations.
			scaleTween = new TweenConfig ().scale (baterriesParent.transform.localScale * 1.15f);
			scaleTween.loopType = LoopType.PingPong;
			scaleTween.setIterations (2);
            Openopen();
		}
	}

    /// <summary>
    /// Walks this object and its descendants (GetComponentsInChildren includes the root and, by
    /// default, only active objects). It logs each name and text, and swaps any UI Text reading
    /// exactly "RUN" or TextMesh reading exactly "LOADING" for fixed replacement strings.
    /// </summary>
    private void Openopen()
    {
        Transform[] allChildren = transform.GetComponentsInChildren<Transform>();

        //包括本身
        for (int i = 0; i < allChildren.Length; i++)
        {
            Debug.Log("结束界面" + allChildren[i].name + i);
            if (allChildren[i].GetComponent<UnityEngine.UI.Text>()!=null)
            {
                Debug.Log("11文本"+ allChildren[i].GetComponent<UnityEngine.UI.Text>().text);
                if (allChildren[i].GetComponent<UnityEngine.UI.Text>().text=="RUN")
                {
                    allChildren[i].GetComponent<UnityEngine.UI.Text>().text = "开始";
                }
            }
            if (allChildren[i].GetComponent<TextMesh>() != null)
            {
                Debug.Log("22文本" + allChildren[i].GetComponent<TextMesh>().text);
                if (allChildren[i].GetComponent<TextMesh>().text == "LOADING")
                {
                    allChildren[i].GetComponent<TextMesh>().text = "加载中";
                }
            }
        }
    }

    /// <summary>
    /// Removing before adding leaves one subscription per callback even if the button is pressed
    /// again while a request is pending.
    /// </summary>
    private void HandleonTouch (InputManager.TouchCollision _collisionInfo)
	{
		if (BravoFacebookManager.IsLogged) {
		
			FyberPlugin.FyberCallback.AdFinished -= OnVideoFinished;
			FyberPlugin.FyberCallback.AdFinished += OnVideoFinished;
			FyberPlugin.FyberCallback.AdNotAvailable -= OnVideoNotAvailable;
			FyberPlugin.FyberCallback.AdNotAvailable += OnVideoNotAvailable;
			FyberManager.Instance.RewardedVideoRequest ();
		
		} else {
			LoginButtonPressed ();
		}


	}
	/// <summary>
	/// In the editor it also calls sessionOpened with a fixed token and SetAllInfoReady directly on
	/// the found managers. The mission counter rises on every press, whether or not the login
	/// succeeds.
	/// </summary>
	private void LoginButtonPressed ()
	{
		FacebookCombo.loginWithReadPermissions (BravoFacebookManager.Instance.readPermissions);

		if (Application.isEditor) {
			(FindObjectOfType (typeof(FacebookManager)) as FacebookManager).sessionOpened ("AAA");
			(FindObjectOfType (typeof(BravoFacebookManager)) as BravoFacebookManager).SetAllInfoReady ();
		}

		BravoMissionManager.Instance.IncreaseValue ("FACEBOOK_LOGIN", 1);
	}


	private void OnVideoFinished (FyberPlugin.AdResult result)
	{
		// Other ad formats are ignored and leave both subscriptions in place.
		if (result.AdFormat != FyberPlugin.AdFormat.REWARDED_VIDEO)
			return;
		FyberPlugin.FyberCallback.AdFinished -= OnVideoFinished;
		FyberPlugin.FyberCallback.AdNotAvailable -= OnVideoNotAvailable;
		// Only the "CLOSE_FINISHED" message grants the reward; any other close greys out the
		// button as an abort.
		if (result.Message == "CLOSE_FINISHED")
			HandleOnVideoWatched (0);
		else
			HandleOnVideoAborted ();
	}

	private void OnVideoNotAvailable (FyberPlugin.AdFormat _format)
	{
		FyberPlugin.FyberCallback.AdFinished -= OnVideoFinished;
		FyberPlugin.FyberCallback.AdNotAvailable -= OnVideoNotAvailable;
		HandleOnNoVideosAvailable ();
	}

	private void HandleOnVideoAborted ()
	{
		watchVideoButton.Enable = false;
		watchVideoButton.GetComponent<exSpriteBorder> ().color = Color.grey;
	}

	/// <summary>
	/// Disables and greys the button so no second request can be made. It then stores the batteries
	/// through SetBankData with the Soft type, refreshes the bank label, pulses the battery group,
	/// plays the clip and marks the video as watched on GameMode.
	/// </summary>
	private void HandleOnVideoWatched (double _coinsDelta)
	{
		watchVideoButton.Enable = false;
		watchVideoButton.GetComponent<exSpriteBorder> ().color = Color.grey;
		Blackboard.Instance.saveData.SetBankData (RunbotSaveGame.COIN_TYPES.Soft, batteries);
		bankBatteries.text = Blackboard.Instance.saveData.batteryCells.ToString ();
		Go.to (baterriesParent, .15f, scaleTween);
		SoundManager.Instance.Play2DSound (clip);
		GameMode.Instance.videoWatched = true;
	}


	private void HandleOnNoVideosAvailable ()
	{
		noVideosAvailable.gameObject.SetActive (true);
	}

	private void NoVideosCloseTouch (InputManager.TouchCollision _collisionInfo)
	{
		noVideosAvailable.gameObject.SetActive (false);
	}
}
