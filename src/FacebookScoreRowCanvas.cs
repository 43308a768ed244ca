/*
 * Fills one leaderboard row from a profile: the rank shown as position plus one followed by the
 * name, the score as text, and the picture built from a texture. Initialize also activates the
 * row, and it is independent of SetPicture, so the two can be called in either order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class FacebookScoreRowCanvas : MonoBehaviour {
	public Image facebookPicture;
	public Text leaderboardPosition;
	public Text userScore;
	
	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// Fills the row with a fixed sample profile and a downloaded picture after a short wait;
	/// nothing in this class starts it.
	/// </summary>
	private IEnumerator Test()
	{
		yield return new WaitForSeconds (0.15f);
		
		WWW www = new WWW ("http://profile.example/sample_picture.jpg");
		
		yield return www;
		
		SetPicture (www.texture);
		
		FacebookScoresCanvas.Profile prof = new FacebookScoresCanvas.Profile();
		prof.id = "11";
		prof.name = "Sample Player";
		prof.position = 0;
		prof.score = 6669;
		
		Initialize (prof);
	}
	
	public void Initialize (FacebookScoresCanvas.Profile _profile) {
		gameObject.SetActive (true);

		if (leaderboardPosition != null) {
			Debug.Log ("FACEBOOK VALUES: " + (_profile.position + 1) + " " + _profile.name);

			// Positions are 0-based, so position 0 displays as "1 Name".
			leaderboardPosition.text = (_profile.position + 1).ToString ();
			leaderboardPosition.text += " ";
			leaderboardPosition.text += _profile.name;
			Debug.Log (  "FACEBOOK VALUES: " + leaderboardPosition.text);
		}
		
		if(userScore != null){
			userScore.text = _profile.score.ToString ();
		}
	}

	public void SetPicture (Texture2D _texture) {
		if (facebookPicture != null) {
			// The sprite covers the whole texture, with the pivot at its centre.
			facebookPicture.sprite = Sprite.Create (_texture, new Rect (0, 0, _texture.width, _texture.height), new Vector2 (0.5f, 0.5f));
		}
	}
}
