/*
 * Game-over share panel with a Facebook score post button and an Everyplay button. Open runs its
 * body once per opened flag: it fills the post message with the distance, shows or hides the
 * Everyplay button depending on the Everyplay manager, sets the reward login text, and hides the
 * login background when the player is already logged in. When a Facebook session opens, the panel
 * requests scores and lays out the post button again. Button moves use midpoints of the current x
 * positions, so Awake must record the original positions before any layout runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BitStrap;
using Prime31;


/// <summary>
/// Game over panel with the Facebook post scores button and the Everyplay share button.
/// </summary>
/// 
public class GameOverLeaderboardPanel : GameOverPanel
{

	#region VariablesInspector
    public FacebookPost postScores;
    public SpriteBorderButton everyPlayButton;
    public FacebookReward reward;
    public BravoText facebookText;
    public GameObject loginBackground;

    /// <summary>
    /// Awake records these positions so EnableFacebookPostScores can restore the layout after
    /// buttons have been moved.
    /// </summary>
    private Vector3 originalFacebookPostPosition;
    private Vector3 originalEveryplayPosition;
	#endregion


	#region Metodos Monobehaviour
    private void OnEnable() {
			FacebookManager.sessionOpenedEvent += FacebookLoginHandler;
			everyPlayButton.onTouch += EveryPlayShare;
	}

    private void OnDisable() {
			FacebookManager.sessionOpenedEvent -= FacebookLoginHandler;
			everyPlayButton.onTouch -= EveryPlayShare;
	}

    void Awake()
    {
        originalEveryplayPosition = everyPlayButton.transform.localPosition;
        originalFacebookPostPosition = postScores.transform.localPosition;
    }
	 #endregion

    #region METODOS PUBLICOS


		public override void Open(bool _forceRefresh = false)
		{
			if (!opened) {
				opened = true;
				
				gameObject.SetActive(true);

				// The [SCORE] placeholder in the localized message becomes the run distance, cut
				// to one decimal by ParseFloat.
				postScores.postMessageSetInCode = LocalizationManager.getInstance().GetText("POST_SCORES_MSG","[SCORE]",ParseFloat( GameMode.Instance.GetDistance()));
				// When Everyplay is unavailable or disabled, its button is hidden and the post
				// button may move into the gap.
				if(BravoEveryplayManager.Instance != null && BravoEveryplayManager.Instance.enableEveryplay){

					string difficulty = "Hardcore";
					if(!Blackboard.Instance.hardcodeDifficultyEnabled){
							difficulty = "Casual";
					}
					Dictionary<string, object> metaData = null;
					if(GameMode.Instance != null)
					{
							metaData = new Dictionary<string, object>();
							metaData.Add("Score", GameMode.Instance.GetDistance().ToString());
							metaData.Add("Difficulty", difficulty);
					}

						EnableEveryPlay();
				}else{
					DisableEveryPlay();
				}

				// The [QUANTITY] placeholder in the login message is replaced with the Facebook
				// reward amount.
				string[] keys = {"[QUANTITY]"};
				string[] values = {reward.quantity.ToString()};
				facebookText.SetKey("FACEBOOK_LOGING_MESSAGE",keys,values);
				// A player who is already logged in sees no login background.
				if(BravoFacebookManager.IsLogged){
						loginBackground.gameObject.SetActive(false);
				}
				
			}
				
		}
    #endregion  
    #region METODOS PRIVADOS
	#region Handler / Delegates
 
    /// <summary>
    /// On login, scores are requested for the app id and the post button is repositioned for the
    /// logged-in layout.
    /// </summary>
    private void FacebookLoginHandler() {
			float curScore = Blackboard.Instance.saveData.bestRecord;
			if (curScore < GameMode.Instance.GetDistance ())
					curScore = GameMode.Instance.GetDistance ();

			GameHudCanvas.Instance.facebookScores.RequestScores (BravoFacebookManager.Instance.facebookAppId, true, null);
			EnableFacebookPostScores ();
			loginBackground.gameObject.SetActive (false);
			loginBackground.gameObject.SetActive (false);
	}
	#endregion

	//Parse float a String con un decimal  
	string ParseFloat(float _float){
		// Keeps one digit after the '.': 12.345 gives "12.3" and 7 stays "7". ToString uses the
		// current culture, so with a comma decimal separator the string is returned whole.
		string fl =_float.ToString();
		int index = fl.IndexOf('.');
		if(index!=-1)
			fl= fl.Substring(0,index+2);
		return fl;
	}
 
	#region EVERYPLAY
	/// <summary>
	/// Everyplay share.
	/// </summary>
	private void EveryPlayShare(InputManager.TouchCollision _collisionInfo)
    {
            if (BravoEveryplayManager.Instance != null && BravoEveryplayManager.Instance.enableEveryplay)
            {
            }
    }
	
	void EveryplayUploadCompleted (int _videoID) {
			
    }
	#endregion

    #region ESTETICA PANEL GAME OVER
    /// <summary>
    /// With Everyplay enabled, both buttons return to their Awake positions. Otherwise the post
    /// button moves to the midpoint of the two x values, so -2 and 2 give 0.
    /// </summary>
    private void EnableFacebookPostScores()
    {
            if (BravoEveryplayManager.Instance != null && BravoEveryplayManager.Instance.enableEveryplay)
            {
                everyPlayButton.transform.localPosition = originalEveryplayPosition;
                postScores.transform.localPosition = originalFacebookPostPosition;
            }
            else
            {
                float newX;
                Vector3 postScorePosition = postScores.transform.localPosition;
                newX = (postScorePosition.x+everyPlayButton.transform.localPosition.x)/2;

                postScores.transform.localPosition = new Vector3(newX, postScores.transform.localPosition.y, postScores.transform.localPosition.z);
            }
    }

    /// <summary>
    /// When not logged in, the Everyplay button moves to the midpoint between its own x and the
    /// post button's x.
    /// </summary>
    private void EnableEveryPlay()
    {
            everyPlayButton.gameObject.SetActive(true);

            if (!BravoFacebookManager.IsLogged)
            {
            float newX;
            Vector3 postScorePosition = postScores.transform.localPosition;
                    newX = (postScorePosition.x+everyPlayButton.transform.localPosition.x)/2;
                    everyPlayButton.transform.localPosition = new Vector3(newX, everyPlayButton.transform.localPosition.y, everyPlayButton.transform.localPosition.z);
            }
    }

    /// <summary>
    /// When logged in, the post button moves to the midpoint between its x and the hidden Everyplay
    /// button's x, taking the freed space.
    /// </summary>
    private void DisableEveryPlay()
    {
            everyPlayButton.gameObject.SetActive(false);

            if (BravoFacebookManager.IsLogged)
            {
            float newX;
            Vector3 postScorePosition = postScores.transform.localPosition;
                    newX = (postScorePosition.x+everyPlayButton.transform.localPosition.x)/2;
                    postScores.transform.localPosition = new Vector3(newX, postScores.transform.localPosition.y, postScores.transform.localPosition.z);
            }
    }
        #endregion
	#endregion

}
