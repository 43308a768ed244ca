/*
 * Fills the game-over summary. On enable it shows the run distance, flags whether the run ended
 * within 100 of the best record, and once Facebook is logged in, fetches the app's friend scores.
 * RequestScores parses the graph response into profiles, saves the friend listed just after the
 * player, then calls ScoresInfoReady. ScoresInfoReady picks the friend with the lowest score at or
 * above the best record, shows the gap and requests that friend's picture. PictureHandler applies
 * the picture when it arrives, and OnDisable unsubscribes and resets the nearest score.
 */
using Prime31;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScoresResumeCanvas : MonoBehaviour
{
	public PopUpController popUpOnePos;
	public Text currentDistanceValue;
	public Image friendPhoto;
	public Sprite defaultImage;
	
	private RunbotPlayer player;
	private bool paused;

	/// <summary>
	/// Every parsed profile, used to find the friend ranked just after the player.
	/// </summary>
	private List<FacebookScoresCanvas.Profile> profileListUnlimited = new List<FacebookScoresCanvas.Profile>();
	/// <summary>
	/// Capped at the first 25 profiles; ScoresInfoReady searches only these.
	/// </summary>
	private List<FacebookScoresCanvas.Profile> profileList = new List<FacebookScoresCanvas.Profile>();
	/// <summary>
	/// Clear destroys every row held here; nothing in this class adds rows.
	/// </summary>
	private Dictionary<string, FacebookScoreRowCanvas> friendsLeaderboard = new Dictionary<string, FacebookScoreRowCanvas>();

	private FacebookScoresCanvas.Profile nearestScore;
	private FacebookScoresCanvas.Profile playerScore;
	
	private bool nearFriend;
	/// <summary>
	/// Read through IsNearPersonalRecord and reset on each enable.
	/// </summary>
	private bool nearRecord;

	private int readyPictures;

	private FacebookScoresCanvas.Profile User;
	private FacebookScoresCanvas.Profile lastSurpassedFriend;

	private bool lastSurpassedFriendReadyPicture;

	public Transform facebookChild;
	public ParticleForceEditor coinParticleAnim;
	public GameObject coins;
	public Button continueCanvas;

	public ReviveReward reviveReward;

	void OnEnable ()
	{	
		coins.SetActive (true);
		// Reset so that a previous showing's player and surpassed friend do not carry over.
		User = new FacebookScoresCanvas.Profile ();
		lastSurpassedFriend = new FacebookScoresCanvas.Profile ();
		nearFriend = false;
		nearRecord = false;
		friendPhoto.sprite = defaultImage;

		// Positive when the run fell short of the record. For example, a record of 500 and a run
		// of 430 give 70, which sets nearRecord; a run of 520 gives -20, which does not.
		float _distance = Blackboard.Instance.saveData.bestRecord - GameMode.Instance.GetDistance ();
		if (currentDistanceValue != null) {
			// The object named PreGameOverOnline shows 0.0 until ScoresInfoReady writes the gap to
			// the nearest friend.
			if (gameObject.name == "PreGameOverOnline") {
				currentDistanceValue.text = "0.0";
			} else {
				currentDistanceValue.text = GetFloatFormated (GameMode.Instance.GetDistance ());
			}
		}
		
		if (_distance > 0 && _distance <= 100f) {
			nearRecord = true;
		}

		if (BravoFacebookManager.IsLogged && BravoFacebookManager.AllInfoReady) {
			RequestScores(BravoFacebookManager.Instance.facebookAppId, false, ScoresInfoReady);
		} else {
			// Without a ready session, it waits instead; LoginSucceeded unsubscribes first and
			// then makes the same request.
			FacebookManager.sessionOpenedEvent += LoginSucceeded;
		}

		if (continueCanvas.enabled == false) {
			continueCanvas.enabled = true;
		}
	}

	void LoginSucceeded ()
	{
		FacebookManager.sessionOpenedEvent -= LoginSucceeded;
		RequestScores (BravoFacebookManager.Instance.facebookAppId, false, ScoresInfoReady);
	}

	void Clear ()
	{
		profileList.Clear ();
		profileListUnlimited.Clear ();

		foreach (KeyValuePair<string, FacebookScoreRowCanvas> row in friendsLeaderboard) {
			if (row.Value != null && row.Value.gameObject != null) {
				Destroy (row.Value.gameObject);
			}
		}
	}

	void RequestScores (string _appId, bool _initializeRows, System.Action _callback)
	{
		if (!BravoFacebookManager.AllInfoReady) {
			return;
		}
		
		string url = _appId + "/scores";
		// The callback runs when the response arrives, so the clearing and parsing happen then,
		// not during OnEnable.
		Facebook.instance.graphRequest (url, (string error, object obj) => {
			if (error != null) {
				Debug.Log ("[FACEBOOK] error requesting scores");
				return;
			}

			Clear ();

			Prime31.Utils.logObject (obj);

			Dictionary<string, object> dict = obj as Dictionary<string, object>;
			
			// Each top-level value is expected to be a list of entries, each holding a score and a
			// user with name and id.
			foreach (KeyValuePair<string, object> entry in dict) {
				
				var entryList = entry.Value as List<object>;
				
				foreach (var profileEntry in entryList) {
					
					int score = 0;
					string name = string.Empty;
					string id = string.Empty;
					
					var profileDict = profileEntry as Dictionary<string, object>;
					foreach (KeyValuePair<string, object> profileInfo in profileDict) {
						
						string valuesKey = profileInfo.Key.ToString();
						
						switch (valuesKey) {
						case "score":
							score = System.Convert.ToInt32 (profileInfo.Value);
							break;
						case "user":
							var userInfo = (Dictionary<string, object>)profileInfo.Value;
							name = userInfo ["name"].ToString ();
							id = userInfo ["id"].ToString ();
							break;
						}
					}
					
					FacebookScoresCanvas.Profile profile = new FacebookScoresCanvas.Profile ();
					profile.name = name;
					profile.id = id;
					profile.score = score;
					// Taken from the list size before the add, so the first parsed entry gets
					// position 0.
					profile.position = profileListUnlimited.Count;

					if (id == BravoFacebookManager.UserId) {
						User = profile;
					}
					
					if (profileList.Count < 25) {
						profileList.Add (profile);
					}
					profileListUnlimited.Add (profile);
				}
			}
			
			// The profile one position after the player's becomes the last surpassed friend and is
			// written to save data, with a save for each match; none while the player has no score
			// on the board.
			foreach(FacebookScoresCanvas.Profile _lastSurpassedFriend in profileListUnlimited){
				if(_lastSurpassedFriend.position == User.position + 1 && _lastSurpassedFriend.id != User.id && User.id != null){
					lastSurpassedFriend = _lastSurpassedFriend;
					Blackboard.Instance.saveData.lastPlayerSurpassedID = lastSurpassedFriend.id;
					Blackboard.Instance.saveData.lastPlayerSurpassedName = lastSurpassedFriend.name;
					Blackboard.Instance.SaveGame ();
				}
			}
			
			if (_callback != null) {
				_callback ();
			}
		});
	}
	
	void ScoresInfoReady ()
	{
		Debug.Log ("SCORES READY!");
		
		FacebookScoresCanvas.Profile[] scores = profileList.ToArray ();
		nearestScore = null;
		
		float _bestRecord = Blackboard.Instance.saveData.bestRecord;
		
		foreach (FacebookScoresCanvas.Profile _profile in scores) {
			if (_profile.id == BravoFacebookManager.UserId) {
				playerScore = _profile;
			} else {
				Debug.Log ("SCORE: " + _profile.name + " " + _profile.score);
				// Only friends at or above the best record count, and the lowest of them wins. For
				// example, with a record of 300 and friends at 450, 320 and 280, the pick is 320
				// and the gap is 20.
				if (_profile.score >= _bestRecord) {
					if (nearestScore == null || (nearestScore != null && nearestScore.score > _profile.score)) {
						nearestScore = _profile;
					}
				}
			}
		}

		// No friend is ahead, so the player's own picture is requested, whether or not the player
		// has a score among the first 25 profiles.
		if ( nearestScore == null ) {
			currentDistanceValue.text = "You are the first!";

			BravoFacebookManager.Instance.PictureReadyEvent += PictureHandler;
			BravoFacebookManager.Instance.RequestProfilePicture(BravoFacebookManager.UserId);
		} else {
			Debug.Log ("NEAREST SCORE FOUND: " + nearestScore.name);

			float _distanceToNearestFriend = nearestScore.score - _bestRecord;
			currentDistanceValue.text = GetFloatFormated (_distanceToNearestFriend);
			
			BravoFacebookManager.Instance.PictureReadyEvent += PictureHandler;
			BravoFacebookManager.Instance.RequestProfilePicture(nearestScore.id);
		}
	}

	private void PictureHandler (string _userId, Texture2D _picture)
	{
		// Only the nearest friend's picture is applied; any other picture is ignored, but the
		// handler still unsubscribes.
		if (_picture != null && nearestScore != null && nearestScore.id == _userId) {
			if (_picture != null) {
				friendPhoto.sprite = Sprite.Create (_picture, new Rect (0, 0, _picture.width, _picture.height), new Vector2 (0.5f, 0.5f));
			}
		}
		BravoFacebookManager.Instance.PictureReadyEvent -= PictureHandler;
	}

	void OnDisable ()
	{
		FacebookManager.sessionOpenedEvent -= LoginSucceeded;
		BravoFacebookManager.Instance.PictureReadyEvent -= PictureHandler;
		nearestScore = null;
	}
		
	/// <summary>
	/// Truncates to one decimal rather than rounding, so 12.36 becomes "12.3"; a string without a
	/// dot, such as "12", is returned unchanged.
	/// </summary>
	string GetFloatFormated (float _float)
	{
		string _stringToReturn = _float.ToString ();
		
		if (_stringToReturn.Contains (".")) {
			_stringToReturn = _stringToReturn.Substring (0, _stringToReturn.IndexOf (".") + 2);
		}

		return _stringToReturn;
	}
		
	public bool IsNearPersonalRecord ()
	{
		return nearRecord;
	}
	
	public bool IsNearFriendRecord ()
	{
		return nearFriend;
	}

	public void LoggedToFacebook ()
	{
		// Both references must be set; the coin particles then start from the Facebook child's
		// position and play their absorption.
		if (facebookChild && coinParticleAnim) {
			coinParticleAnim.SetOriginByTransform (facebookChild.position);
			coinParticleAnim.AbsortionParticlesHandler ();
		}
	}
}
