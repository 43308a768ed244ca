/*
 * Keeps one persistent manager that opens a social network session. It first logs in with read
 * permissions, then logs in again with publish permissions, and only then marks the user as logged
 * in. After login it fetches the user's id and name through a graph request and gets an access
 * token. Whichever of the two finishes last calls SetAllInfoReady, which raises AllInfoReadyEvent
 * once until logout resets the flags. Profile pictures are fetched per id, cached and delivered
 * through PictureReadyEvent. Logout clears the static state, re-arms the read-permission handler
 * and raises LogOutEvent.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Prime31;

public class BravoFacebookManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake; later copies destroy themselves, so only one manager survives scene
	/// loads.
	/// </summary>
	public static BravoFacebookManager Instance { get; protected set; }
	
	public string[] readPermissions = {"user_about_me", "user_games_activity", "friends_games_activity"};
	public string[] writePermissions = {"publish_actions"};
	
	public string facebookAppId;
	
	public static bool IsLogged { get; protected set; }
	public static string UserId { get; protected set; }
	public static string UserName { get; protected set; }
	public static bool HasAccesToken  { get; protected set; }
	public static bool AllInfoReady { get; protected set; }
	
	public bool debug;
	
	public delegate void AllInfoReadyHandler();
	public event AllInfoReadyHandler AllInfoReadyEvent;
	
	public delegate void PictureReadyHandler(string _profileId, Texture2D _pictureTexture);
	public event PictureReadyHandler PictureReadyEvent;
	
	public delegate void LogoutHandler();
	public event LogoutHandler LogOutEvent;
	
	public string urlSchema;
	
	private string accesToken;
	private bool publishPermissionsAccepted;
	
	/// <summary>
	/// Keyed by profile id; an entry is added only once, so later requests for the same id reuse
	/// the first texture.
	/// </summary>
	private Dictionary<string, Texture2D> profilePictures = new Dictionary<string, Texture2D>();
	
	void Awake()
	{
		// A second manager, for example from reloading a scene that contains one, is destroyed so
		// the static state belongs to a single object.
		if(Instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			Instance = this;
			
			Debug.Log("[FACEBOOK] Init");
			FacebookCombo.init();
			Facebook.instance.debugRequests = debug;
			
			// A session still valid from an earlier run skips the permission handlers and goes
			// straight to LoginCompleted.
			IsLogged = FacebookCombo.isSessionValid();
			Debug.Log("[FACEBOOK] isSessionValid? " + IsLogged);
			
			if(IsLogged)
			{
				LoginCompleted();
			}
			else
			{
				// Until a session opens, the next sessionOpenedEvent starts the two-step flow at
				// LoginReadPermissionsSucceded.
				FacebookManager.sessionOpenedEvent += LoginReadPermissionsSucceded;
			}
			
			DontDestroyOnLoad(gameObject);
		}
	}
	
	void OnEnable()
	{
		// On players other than Android and iOS no handler is added here.
		if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
		{
			return;
		}
		
		FacebookManager.sessionOpenedEvent += TestA;
	}
	
	void TestA()
	{
		Debug.Log("[FACEBOOK] TEST A");
	}
	
	void TestB()
	{
		Debug.Log("[FACEBOOK] TEST B");
	}
	
	/// <summary>
	/// Swaps its own handler for the write handler before asking for publish permissions, so the
	/// next opened session completes login instead of asking again.
	/// </summary>
	void LoginReadPermissionsSucceded()
	{
		if(publishPermissionsAccepted)
		{
			LoginCompleted();
		}
		else
		{
			FacebookManager.sessionOpenedEvent -= LoginReadPermissionsSucceded;
			FacebookManager.sessionOpenedEvent += LoginWritePermissionsSucceded;
			
			Debug.Log("[FACEBOOK] REAUTHORIZE!!");
			
			FacebookCombo.loginWithPublishPermissions(writePermissions);
		}
	}
	
	void LoginWritePermissionsSucceded()
	{
		FacebookManager.sessionOpenedEvent -= LoginWritePermissionsSucceded;
		LoginCompleted();
	}
	
	/// <summary>
	/// Sets the flags first, then starts the user and token requests; either one may end up calling
	/// SetAllInfoReady, depending on which finishes later.
	/// </summary>
	void LoginCompleted()
	{
		Debug.Log("LOGIN COMPLETED");
		
		publishPermissionsAccepted = true;
		IsLogged = true;
		
		RequestUserData();
		GetAccessToken();
	}
	
	public void SetAllInfoReady()
	{
		// Makes the ready event fire at most once per login; LogOut resets the flag.
		if(AllInfoReady == false)
		{
			Debug.Log("[FACEBOOK] ALL INFO READY");
			AllInfoReady = true;
			
			if(AllInfoReadyEvent != null)
			{
				AllInfoReadyEvent();
			}
		}
	}
	
	public void RequestProfilePicture(string _profileId)
	{
		if(string.IsNullOrEmpty(_profileId))
		{
			Debug.LogError("_profileId can not to be null to requesting a picture");
			return;
		}
		
		// Cached pictures are delivered synchronously, before this method returns.
		if(profilePictures.ContainsKey(_profileId))
		{
			if(PictureReadyEvent != null)
			{
				PictureReadyEvent(_profileId, profilePictures[_profileId]);
			}
		}
		else
		{
			Facebook.instance.fetchProfileImageForUserId(_profileId, delegate(Texture2D tex)
			{
				if(tex != null)
				{
					// Checked again because two requests for the same id can both be in flight;
					// the first texture to arrive is kept.
					if(!profilePictures.ContainsKey(_profileId))
					{
						profilePictures.Add(_profileId, tex);
					}
					
					if(PictureReadyEvent != null)
					{
						PictureReadyEvent(_profileId, profilePictures[_profileId]);
					}
				}
				else
				{
					Debug.LogError("[FACEBOOK] Can not get profile picture: " + _profileId);
				}
			});
		}
	}
	
	private IEnumerator GetTextureCoroutine(string _url, string _profileId)
	{
		WWW www = new WWW(_url);
		yield return www;
		
		if(!profilePictures.ContainsKey(_profileId))
		{
			profilePictures.Add(_profileId, www.texture);
		}
		
		if(PictureReadyEvent != null)
		{
			PictureReadyEvent(_profileId, profilePictures[_profileId]);
		}
	}
	
	private void RequestUserData()
	{
		// If the id is already known the request is skipped, and readiness then depends only on
		// the token.
		if(string.IsNullOrEmpty(UserId))
		{
			Facebook.instance.graphRequest("me", HTTPVerb.GET, delegate(string error, object obj)
			{
				// A sign-in whose user data can't be had is ended, so that its listeners stop
				// waiting for the ready event and the player can sign in again.
				if(error != null)
				{
					Debug.LogError("[FACEBOOK] me Graph Request failed: " + error);
					LogOut();
					return;
				}
				if(obj == null)
				{
					return;
				}
				
				Dictionary<string, object> dic = obj as Dictionary<string, object>;
				
				UserId = dic["id"].ToString();
				
				Debug.Log("[FACEBOOK] GET USER DATA: " + UserId);
				
				if(dic.ContainsKey("name"))
				{
					UserName = dic["name"].ToString();
				}
				if(dic.ContainsKey("gender"))
				{
				}
				if(dic.ContainsKey("birthday"))
				{
					DateTime birthday = DateTime.Parse(dic["birthday"].ToString());
					int profileAge = DateTime.UtcNow.Year - birthday.Year;
				}
				
				Debug.Log("me Graph Request finished: ");
				
				// Readiness needs both an id and a token; this side fires only if the token has
				// already arrived.
				if(HasAccesToken)
				{
					SetAllInfoReady();
				}
			});
		}
		else
		{
			if(HasAccesToken)
			{
				SetAllInfoReady();
			}
		}
	}
	
	private void GetAccessToken()
	{
		if(HasAccesToken == false)
		{
			accesToken = FacebookAndroid.getAccessToken();
			
			// True only for a non-empty token string.
			HasAccesToken = !string.IsNullOrEmpty(accesToken);
			
			Debug.Log("[FACEBOOK] Access token: " + (HasAccesToken ? "received" : "missing"));
			
			if(!string.IsNullOrEmpty(UserId))
			{
				SetAllInfoReady();
			}
		}
		else
		{
			if(!string.IsNullOrEmpty(UserId))
			{
				SetAllInfoReady();
			}
		}
	}
	
	public void LogOut()
	{
		FacebookCombo.logout();
		
		if(debug) Debug.Log("USER LOGOUT");
		
		// publishPermissionsAccepted stays true after logout, so the next opened session goes
		// straight to LoginCompleted.
		FacebookManager.sessionOpenedEvent += LoginReadPermissionsSucceded;
		IsLogged = false;
		UserId = null;
		UserName = null;
		HasAccesToken = false;
		// Cleared before LogOutEvent is raised, so listeners see the logged-out state.
		AllInfoReady = false;
		
		if(LogOutEvent != null)
		{
			LogOutEvent();
		}
	}
}
