/*
 * Fills one leaderboard row from a profile: position, name and score text, plus a texture on the
 * picture object's material. The Test coroutine downloads a picture and builds a sample profile,
 * but no shown code starts it.
 */
using UnityEngine;
using System.Collections;

public class FacebookScoreRow : MonoBehaviour 
{
	public GameObject facebookPicture;
	public BravoText leaderboardPosition;
	public BravoText userName;
	public BravoText userScore;
	
	void Start()
	{
	}
	
	IEnumerator Test()
	{
		yield return new WaitForSeconds(0.15f);
		WWW www = new WWW("http://profiles.example/picture_q.jpg");
		
		yield return www;
		
		SetPicture(www.texture);
		
		FacebookScores.Profile prof = new FacebookScores.Profile();
		prof.id = "11";
		prof.name = "Sample User";
		prof.position = 0;
		prof.score = 6669;
		
		Initialize(prof);

		
		
	}
	
	public void Initialize(FacebookScores.Profile _profile)
	{
		// The row is activated before filling, so a hidden pooled row becomes visible.
		gameObject.SetActive(true);
		if(leaderboardPosition != null)
		{
			// Positions are zero-based, so position 0 shows as "1.".
			leaderboardPosition.SetText(string.Format("{0}.", _profile.position + 1));
		}
		if(userName != null)
		{
			userName.SetText(_profile.name);
		}
		if(userScore != null)
		{
			userScore.SetText(_profile.score);
		}
	}
	
	public void SetPicture(Texture2D _texture)
	{
		if(facebookPicture != null)
		{
			// Accessing material gives this renderer its own material instance, so other rows keep
			// their textures.
			facebookPicture.GetComponent<Renderer>().material.mainTexture = _texture;
		}
	}
}
