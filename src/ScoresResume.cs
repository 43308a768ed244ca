/*
 * Fills the run summary on each enable: current distance, either the best record or a
 * new-high-score notice, and a flag for being near the record. When Facebook info is ready it
 * requests friends' scores. ScoresInfoReady picks the lowest friend score at or above the current
 * distance, shows the gap and asks for that friend's picture. PictureHandler reveals the friend
 * row only for a matching picture. OnDisable detaches the picture event and hides the row again.
 */
using UnityEngine;
using Prime31;

public class ScoresResume : MonoBehaviour
{
	public BravoText currentDistance;
	public BravoText currentDistanceValue;

	public BravoText toBestRecord;
	public BravoText toBestRecordValue;

	public BravoText toFriendScore;
	public BravoText toFriendScoreValue;
	public exSprite friendPhoto;

	public FacebookScores scores;

	public Color toBestRecordColor;

	RunbotPlayer player;

	bool paused;



	FacebookScores.Profile nearestScore;
	FacebookScores.Profile playerScore;

	bool nearFriend;
	bool nearRecord;

	/// <summary>
	/// Holds the label's own key, saved the first time the new-high-score key replaces it, so a
	/// later non-record showing restores it.
	/// </summary>
	string toBestRecordKey;


	void OnEnable ()
	{
		nearFriend = false;
		nearRecord = false;

		toFriendScore.transform.parent.gameObject.SetActive (false);
		friendPhoto.GetComponent<Renderer> ().material.mainTexture = null;

		float toRecordDistance = Blackboard.Instance.saveData.bestRecord - GameMode.Instance.GetDistance ();
		if (currentDistanceValue != null) {
			currentDistanceValue.SetText (GetFloatFormated (GameMode.Instance.GetDistance ()));
		}
		// Near means within 100 meters but not past: record 1000 and distance 920 give 80, so
		// nearRecord is true. The value shown is the record itself, not the gap.
		if (toRecordDistance > 0) {
			toBestRecordValue.SetText (GetFloatFormated (Blackboard.Instance.saveData.bestRecord));
			toBestRecordValue.SetColor (toBestRecordColor);
			toBestRecord.gameObject.SetActive (true);
			toBestRecord.SetColor (toBestRecordColor);
			if (toBestRecordKey != null) {
				toBestRecord.SetKey (toBestRecordKey);
			}
			if (toRecordDistance <= 100) {
				nearRecord = true;
			}
		} else {
			toBestRecordValue.SetColor (Color.yellow);
			toBestRecord.SetColor (Color.yellow);
			toBestRecordValue.SetText (GetFloatFormated (GameMode.Instance.GetDistance ()));
			if (toBestRecordKey == null) {
				toBestRecordKey = toBestRecord.GetKey ();
			}
			toBestRecord.SetKey ("NEW_HIGHSCORE");
		}
	
		if (BravoFacebookManager.AllInfoReady) {
			scores.RequestScores (BravoFacebookManager.Instance.facebookAppId, false, ScoresInfoReady);
		}
	}

	void ScoresInfoReady ()
	{
		Debug.Log ("SCORES READY!");
		FacebookScores.Profile[] playerScores = scores.GetScoresProfile ();
		nearestScore = null;
		float currentDistance = GameMode.Instance.GetDistance ();
		// The player's own entry is kept apart; among friends the smallest score not below the
		// current distance wins, e.g. at 300 with friends at 250, 340 and 500 it picks 340.
		foreach (FacebookScores.Profile score in playerScores) {
			if (score.id == BravoFacebookManager.UserId) {
				playerScore = score;
			} else {
				Debug.Log ("SCORE: " + score.name + " " + score.score);
				if (score.score >= currentDistance) {
					if (nearestScore == null || (nearestScore != null && nearestScore.score > score.score)) {
						nearestScore = score;
					}
				}
			}
		}
		if (nearestScore == null) {
			Debug.Log ("NO NEAREST SCORE FOUND");
		} else {
			Debug.Log ("NEAREST SCORE FOUND: " + nearestScore.name);
			
			float distanceToNearestFriend = (nearestScore.score - currentDistance);
			// nearFriend needs a strictly higher score and that friend ranked above the player, or
			// no player entry at all.
			if (nearestScore.score > currentDistance && (playerScore == null || nearestScore.position < playerScore.position)) {
				nearFriend = true;
			}
			toFriendScoreValue.SetText (GetFloatFormated (distanceToNearestFriend));
			
			// Subscribed each time scores arrive and removed only in OnDisable.
			BravoFacebookManager.Instance.PictureReadyEvent += PictureHandler;
			BravoFacebookManager.Instance.RequestProfilePicture (nearestScore.id);
		}
	}
	void PictureHandler (string _userId, Texture2D _picture)
	{
		// The id check drops pictures that arrive through the shared event for other users.
		if (_picture != null && nearestScore != null && nearestScore.id == _userId) {
			friendPhoto.GetComponent<Renderer> ().material.mainTexture = _picture;
			toFriendScore.transform.parent.gameObject.SetActive (true);
		}
	
	}

	void OnDisable ()
	{
		BravoFacebookManager.Instance.PictureReadyEvent -= PictureHandler;
		nearestScore = null;
		toFriendScore.transform.parent.gameObject.SetActive (false);
	}

	private string GetFloatFormated (float _float)
	{
		string floatFormated = _float.ToString ();
		if (floatFormated.Contains (".")) {
			floatFormated = floatFormated.Substring (0, floatFormated.IndexOf (".") + 2);
		}
		
		return floatFormated;
	}

	public bool IsNearPersonalRecord ()
	{
		return nearRecord;
	}

	public bool IsNearFriendRecord ()
	{
		return nearFriend;
	}
}
