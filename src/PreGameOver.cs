/*
 * Runs the revive countdown shown before game over. OnEnable resets a 10-second timer and shows
 * the video offer on the first enable, the paid revive afterwards. It also colors the cost by
 * whether the player's coins cover it. Update ticks the timer while the panel is open and
 * unpaused, beeping and pulsing on each whole second. A separate safety counter clears the pause
 * if a video wait lasts 10 seconds. A completed rewarded video hides the panel and revives the
 * player.
 */
using UnityEngine;
using System;
using Prime31;

public class PreGameOver : MonoBehaviour
{
	public BravoText countDown;
	public SpriteBorderButton reviveButton;
	public SpriteBorderButton watchVideoButton;
	public MeshButton speedUpCountDownButton;
	public BravoText reviveCost;
	public BravoText tips;

	public AudioClip countDownSound;

	public GameObject noVideoAvailable;
	public SpriteBorderButton noVideoAvailableCloseButton;

	float timer;
	RunbotPlayer player;
	bool paused;
	
	[SerializeField]
	private GameObject _WatchVideo;
	[SerializeField]
	private GameObject _ReviveButton;
	
	[HideInInspector]
	public int reviveCostQuantity;
	
	private int secondsCounter;
	private TweenConfig scaleTween;
	private TweenConfig scaleTween2;
	private ScoresResume scoresResume;
	
	
	private bool opened;
	
	private bool waitingVideo;
	
	bool _firstVideo = true;
	/// <summary>
	/// True only until the first enable of this component, which shows the video button instead of
	/// the revive button.
	/// </summary>
	bool _firstGame = true;
	
	/// <summary>
	/// Safety timeout in seconds while waitingVideo is set; it is reset to 10 only when it expires.
	/// </summary>
	float waitingVideoCountDOwn = 10;
	
	void Awake ()
	{
		noVideoAvailable.gameObject.SetActive (false);
		scoresResume = GetComponent <ScoresResume> ();
		scaleTween = new TweenConfig ().scale (countDown.transform.localScale * 1.15f);
		scaleTween.loopType = LoopType.PingPong;
		scaleTween.setIterations (2);
		scaleTween2 = new TweenConfig ().scale (Vector3.one * 1.15f);
		scaleTween2.loopType = LoopType.PingPong;
		scaleTween2.setIterations (2);

	}
	public void Open ()
	{
		gameObject.SetActive (true);
		opened = true;
	}
	
	void OnEnable ()
	{
		speedUpCountDownButton.onTouch += SpeedUpCountDown;
		if (_firstGame) {
			_ReviveButton.SetActive (false);
			_WatchVideo.SetActive (true);
			_firstGame = false;
		} else {
			_ReviveButton.SetActive (true);
			_WatchVideo.SetActive (false);
		}
		
		reviveCostQuantity = GameMode.Instance.runbotPlayer.GetReviveCost ();
		// Timer starts at 10 and secondsCounter at 9, so beeps come as the timer crosses 9, 8 and
		// so on down to 0, ten in all.
		timer = 10;
		secondsCounter = 9;
		reviveCost.SetText (reviveCostQuantity);
		if (Blackboard.Instance.saveData.bravoCoins < reviveCostQuantity) {
			reviveCost.SetColor (Color.red);
		} else {
			reviveCost.SetColor (Color.white);
		}
		if (Blackboard.Instance.firstTime) {
			reviveButton.gameObject.SetActive (false);
		}
		
	}
	
	
	void OnDisable ()
	{
		speedUpCountDownButton.onTouch -= SpeedUpCountDown;
		opened = false;
	}
	
	// Update is called once per frame
	public void Update ()
	{
		if (!paused && opened) {
			// At zero this code only stops ticking; closing the panel is not done here.
			if (timer <= 0) {
				return;
			}
			countDown.SetText (GetFloatFormated (timer));
			timer -= Time.deltaTime;
			if (timer <= secondsCounter) {
				SoundManager.Instance.Play2DSound (countDownSound);
				secondsCounter--;
				Go.to (countDown.transform, .15f, scaleTween);
				// After the decrement this holds only when secondsCounter is 2, so the text turns
				// red as the timer passes 3 seconds.
				if (secondsCounter <= 2 && secondsCounter > 1) {
					countDown.SetColor (Color.red);
				}
				// Buttons pulse only when coins strictly exceed the cost.
				if (Blackboard.Instance.saveData.bravoCoins > reviveCostQuantity) {
					Go.to (countDown.transform, .15f, scaleTween);
					Go.to (reviveButton.transform, .15f, scaleTween2);
					Go.to (watchVideoButton.transform, .15f, scaleTween2);
				}
				
			}
		}
		// Runs whether or not the panel is paused, so a pause held while waiting for a video is
		// lifted after 10 seconds.
		if (opened && waitingVideo) {
			waitingVideoCountDOwn -= Time.deltaTime;
			if (waitingVideoCountDOwn <= 0) {
				Debug.LogError ("[ERROR] SECURITY COUNTER FOR DELAYED VIDEOS");
				waitingVideoCountDOwn = 10;
				paused = false;
				waitingVideo = false;
			}
		}
		
		
	}
	
	/// <summary>
	/// Only REWARDED_VIDEO with "CLOSE_FINISHED" revives, and it also counts both revive missions;
	/// the unsubscribe happens for any format.
	/// </summary>
	void OnVideoFinished (FyberPlugin.AdResult result)
	{
		switch (result.AdFormat) {
		case FyberPlugin.AdFormat.REWARDED_VIDEO:
			Debug.Log ("video closed with result: " + result.Status + "and message: " + result.Message);
			if (result.Message == "CLOSE_FINISHED") {
				gameObject.SetActive (false);
				GameMode.Instance.Revive ();
				BravoMissionManager.Instance.IncreaseValue ("REVIVE", 1);
				BravoMissionManager.Instance.IncreaseValue ("REVIVE_IN_A_PLAY", 1);
			}
			break;
		}
		FyberPlugin.FyberCallback.AdFinished -= OnVideoFinished;
	}
	
	void HandleOnNoVideosAvailable ()
	{
		waitingVideo = false;
		noVideoAvailable.gameObject.SetActive (true);
		// Added here and removed in HandleonTouch, so each notice shown adds one handler.
		noVideoAvailableCloseButton.onTouch += HandleonTouch;
		paused = false;
	}
	
	void HandleonTouch (InputManager.TouchCollision _collisionInfo)
	{
		noVideoAvailable.gameObject.SetActive (false);
		noVideoAvailableCloseButton.onTouch -= HandleonTouch;
		paused = false;
		waitingVideo = false;
	}
	
	void HandleOnVideoAborted ()
	{
		waitingVideo = false;
		paused = false;
		timer = 0;
	}
	
	void SpeedUpCountDown (InputManager.TouchCollision _collisionInfo)
	{
		// Each tap removes 1.5 seconds; a negative timer counts as finished in Update.
		timer -= 1.5f;
	}
	
	/// <summary>
	/// Keeps one digit after the "." by truncating: 7.86 shows "7.8", while a whole 10 shows "10".
	/// </summary>
	private string GetFloatFormated (float _float)
	{
		string floatFormated = _float.ToString ();
		if (floatFormated.Contains (".")) {
			floatFormated = floatFormated.Substring (0, floatFormated.IndexOf (".") + 2);
		}
		
		return floatFormated;
	}
}
