/*
 * Sends GameAnalytics design events. A first-play event is sent once and marked in PlayerPrefs. A
 * start event is sent whenever the app gains focus, and an end event carries the minutes since the
 * last start when it loses focus. A Facebook login event is sent once per login and re-armed by
 * the manager's logout event.
 */
using UnityEngine;
using GameAnalyticsSDK;
using System;

public class AnalyticsApp : MonoBehaviour
{

	// CSharp: The Analytics instance.
	public static AnalyticsApp Instance;
	private bool isLoged = false;

	//5.1 Tracking Session length
	private DateTime startTime;
	private TimeSpan timeOnFocus;

	void Awake ()
	{
		Instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		// Requires BravoFacebookManager.Instance, which that manager's Awake sets.
		BravoFacebookManager.Instance.LogOutEvent += new BravoFacebookManager.LogoutHandler (LogoutSucceed);
		
		//5.1 Tracking Session length
		startTime = DateTime.Now;
		int reference = PlayerPrefs.GetInt ("HasPlayed");
		
		// GetInt returns 0 for a missing key, so only the first run reports this.
		if (reference == 0) {
			GameAnalytics.NewDesignEvent ("Session:First");
			PlayerPrefs.SetInt ("HasPlayed", 1);
		}
	}

	//5.1 Tracking Session length
	void OnApplicationFocus (bool focusStatus)
	{
		if (focusStatus) {
			//start counter
			startTime = DateTime.Now;
			GameAnalytics.NewDesignEvent ("Session:Start");
		} else {
			// For example, focus gained at 10:00:00 and lost at 10:02:30 sends 2.5.
			timeOnFocus = DateTime.Now - startTime;
			GameAnalytics.NewDesignEvent ("Session:End", (float)timeOnFocus.TotalMinutes);
		}
	}

	//Function that controls the calls to Analytics for facebook login/logout
	void LogoutSucceed ()
	{
		isLoged = false;
	}
	
	public void OnFacebookOpened (FacebookScoresCanvas.Profile profileUser)
	{
		if (!isLoged) {
			GameAnalytics.NewDesignEvent ("Facebook:Login");
			isLoged = true;
		}
	}
}
