/*
 * Shows a friends' leaderboard built from the Facebook scores graph request, and also posts the
 * player's score and opens invite dialogs. Awake keeps the panel hidden until BravoFacebookManager
 * reports that all info is ready. AllInfoReadyHandler then shows the panel, requests scores and
 * starts listening for logout; logout hides the panel again and re-arms the ready listener. Each
 * scores reply rebuilds the profile lists, the saved best record, the friend ranked just after the
 * player and the rows, which are keyed by profile id. It then requests pictures, and the picture
 * events are routed back to those rows by id.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class FacebookScoresCanvas : MonoBehaviour
{
	/// <summary>
	/// One leaderboard entry. position is profileListUnlimited.Count at the moment the entry was
	/// parsed, so it is the entry's index in the whole reply.
	/// </summary>
	public class Profile {
        public string name;
        public string id;
		public int score;
        public int position;
    }

	/// <summary>
	/// Caps how many rows are filled. Rows is indexed directly, so it must hold at least the
	/// smaller of maxRows and 25 entries.
	/// </summary>
	public int maxRows;
	public FacebookScoreRowCanvas[] Rows;
	public string inviteMsgKey;
    public string title;
    /// <summary>
    /// Row for the friend ranked just after the player; every use checks it for null, so it may be
    /// left unset.
    /// </summary>
    public FacebookScoreRowCanvas fiendT;
    public PopUpController animations;
    /// <summary>
    /// Holds every entry of a reply and is used to find the passed friend, while profileList keeps
    /// only the first 25 for rows and pictures.
    /// </summary>
    List<Profile> profileListUnlimited = new List<Profile>();
    private List<Profile> profileList = new List<Profile>();
    /// <summary>
    /// Maps a profile id to the row showing it, so picture events can find their row; it is rebuilt
    /// only when rows are initialized.
    /// </summary>
    Dictionary<string, FacebookScoreRowCanvas> friendsLeaderboard = new Dictionary<string, FacebookScoreRowCanvas>();
    /// <summary>
    /// Counts the row pictures seen by PictureReadyHandler; RequestPictures and LogoutSucceed reset it.
    /// </summary>
    int readyPictures = 0;
    Profile User;
    Profile lastSurpassedFriend;
    bool lastSurpassedFriendReadyPicture;
    
    void Awake(){
        // Both profiles start empty so that reads of their fields before the first reply do not
        // hit null.
        User = new Profile();
        lastSurpassedFriend = new Profile();
        
		// Until the manager has all info, the panel subscribes to the ready event and hides
		// itself; the handler reactivates it.
		if(!BravoFacebookManager.AllInfoReady)
		{
			if(BravoFacebookManager.Instance != null){BravoFacebookManager.Instance.AllInfoReadyEvent += AllInfoReadyHandler;}
			gameObject.SetActive(false);
			return;
		}
		
		AllInfoReadyHandler();
    }
	
	void OnEnable()
	{
		// On any platform other than Android, iOS and the two editors, the panel switches itself
		// off whenever it is enabled.
		if(Application.platform != RuntimePlatform.Android &&
		   Application.platform != RuntimePlatform.IPhonePlayer &&
		   Application.platform != RuntimePlatform.OSXEditor &&
        	Application.platform != RuntimePlatform.WindowsEditor){
		   gameObject.SetActive(false);
		}
	}

	void AllInfoReadyHandler(){
        gameObject.SetActive(true);
        // Rebind resets the animator so the popup animation plays again from its start on each
        // login.
        animations.anim.Rebind();
        animations.anim.Play(animations.nameAnimation);
        Debug.Log("[FACEBOOK] SCORES ALL INFO READY HANDLER");
		// Unsubscribing here makes the handler run once per login; the logout subscription added
		// below is removed in LogoutSucceed.
		BravoFacebookManager.Instance.AllInfoReadyEvent -= AllInfoReadyHandler;
        RequestScores(BravoFacebookManager.Instance.facebookAppId, true);
        	
		BravoFacebookManager.Instance.LogOutEvent += LogoutSucceed;
	}
	
	
	public void PostFacebookScores(int _scores){
        // Posting needs both an access token and a known user id. Whatever the result, scores are
        // fetched again if the panel is still active, so the rows show the new score.
        if (BravoFacebookManager.HasAccesToken && !string.IsNullOrEmpty(BravoFacebookManager.UserId))
        {
            Facebook.instance.postScore(_scores, (didSucceed) =>
            {
                Debug.Log("[FACEBOOK] Score post suceeded? " + didSucceed);
				if(gameObject != null && gameObject.activeSelf)
				{
					RequestScores(BravoFacebookManager.Instance.facebookAppId, true);
				}
            });
        }
    }
	
	void completionHandler(string error, object result)
	{
		if(error != null) { Debug.LogError(error); return; }		
		Prime31.Utils.logObject(result);
	}

    // I need to recreate the dictionary each time a new list is received from Facebook  
    	public void RequestScores(string _appId, bool _initializeRows, System.Action _callback = null)
    	{
        // Returns without calling _callback when info isn't ready.
        if (!BravoFacebookManager.AllInfoReady)
            return;
		
		// The graph path is the app id followed by /scores. The reply is read as a dictionary
		// whose values are lists of entry dictionaries.
		string path = _appId + "/scores";        	
        	Facebook.instance.graphRequest(path, (string error, object obj) =>
                                               {
            									if(error != null){
            										Debug.Log("[FACEBOOK] error requesting scores");
                                                    return;
            									}
                                                
                                                // Runs only after a reply without error: it hides
                                                // all rows and empties both lists, so each reply
                                                // rebuilds them from scratch, while an error reply
                                                // leaves the old board in place.
                                                Clear();

                                                Prime31.Utils.logObject(obj);
					 Dictionary<string, object> dict = obj as Dictionary<string, object>;
                     
                		foreach(KeyValuePair<string, object> kvp in dict)
                		{
                			var items = kvp.Value as List<object>;
                            
                            foreach(var listed in items)
                			{
                			    var score = 0;
								string name = string.Empty;
								string id = string.Empty;
								
                				var item = listed as Dictionary<string, object>;
                				
                				// The 'user' field supplies name and id, and 'score' is converted
                				// to int. 'application' and unknown fields are ignored, and
                				// missing fields leave an empty string or 0.
                				foreach(KeyValuePair<string, object> nestedkvp in item){
                                    var fieldName = nestedkvp.Key.ToString();
								
                					switch(fieldName)
                					{
                					    case "user": //first option
                					    {
                							var user = (Dictionary<string, object>)nestedkvp.Value;
                							name = user["name"].ToString ();
                							id = user["id"].ToString ();
                					    }
                					    break;
                					    
                					    case "score":
                					        score = System.Convert.ToInt32 (nestedkvp.Value);
                					        break;
                					        
                					    case "application":
                					        break;
                					
                					}
                						
                				}
                				
                				var newProfile = new Profile();
								newProfile.name = name;
                				newProfile.id = id;
								newProfile.score = score;
                                newProfile.position = profileListUnlimited.Count;
                                // The player's own entry becomes User. A returned score above the
                                // saved best overwrites and saves it, so a best of 120 and a
                                // returned 150 saves 150.
                                if (id == BravoFacebookManager.UserId)
                                {
                                    User = newProfile;
                                    if (User.score >Blackboard.Instance.saveData.bestRecord)
                                    {
                                        Blackboard.Instance.saveData.bestRecord = User.score;
                                        Blackboard.Instance.SaveGame();
                                    }
								}

                                if (profileList.Count < 25)
                                    profileList.Add(newProfile);

								profileListUnlimited.Add(newProfile);
                			}
                			
                		}
						
                        // Picks the entry one position after the player's: a player at position 2
                        // selects position 3. It is shown in fiendT, and its id and name are
                        // saved. A player without a score on the board has passed no one.
                        foreach (var item in profileListUnlimited)
                        {
                            if (item.position == User.position + 1 && item.id != User.id && User.id != null)
                            {
                                var newLastSurpassedFriend = item;
								if(fiendT != null)
                                {
                                    fiendT.Initialize(newLastSurpassedFriend);
                                }
								
                                lastSurpassedFriend = newLastSurpassedFriend;
								
                                Blackboard.Instance.saveData.lastPlayerSurpassedID = lastSurpassedFriend.id;
                                Blackboard.Instance.saveData.lastPlayerSurpassedName = lastSurpassedFriend.name;
                                Blackboard.Instance.SaveGame();

                                continue;
                            }
                        }


                        // Fills the smaller of maxRows and profileList.Count rows in list order:
                        // maxRows 10 with 7 profiles fills rows 0 to 6.
                        if (_initializeRows)
						{
							friendsLeaderboard.Clear();
							
							int length = maxRows;
							if(profileList.Count < length){
								length = profileList.Count;
							}
							
							for(int i = 0 ; i < length ; ++i)
							{
								Profile prof = profileList[i];
								
								Rows[i].Initialize(prof);
								friendsLeaderboard.Add(prof.id, Rows[i]);
							}
						}
                	
                	//every time we get new list we request pictures again
                	RequestPictures();
                	
                	// The callback runs only after the rows are set and the pictures are
                	// requested.
                	if(_callback != null) _callback();
                                               });
	}
	
	
	/// <summary>
	/// Subscribes both picture handlers once, dropping a subscription left from an earlier reply, then
	/// asks for pictures of the listed profiles, the passed friend and the player; the replies arrive
	/// through PictureReadyEvent.
	/// </summary>
	public void RequestPictures(){
		BravoFacebookManager.Instance.PictureReadyEvent -= PictureReadyHandler;
        BravoFacebookManager.Instance.PictureReadyEvent -= PictureReadyHandlerLastSurpassedFriend;
        readyPictures = 0;
		BravoFacebookManager.Instance.PictureReadyEvent += PictureReadyHandler;
        BravoFacebookManager.Instance.PictureReadyEvent += PictureReadyHandlerLastSurpassedFriend;

        foreach(var profile in profileList){
			BravoFacebookManager.Instance.RequestProfilePicture(profile.id);
		}

        if (lastSurpassedFriend != null)
        {
            BravoFacebookManager.Instance.RequestProfilePicture(lastSurpassedFriend.id);
        }

        //This is our profile picture we need it for the tweeter msg
        BravoFacebookManager.Instance.RequestProfilePicture(BravoFacebookManager.UserId);
    }

    void PictureReadyHandlerLastSurpassedFriend(string _profileId, Texture2D _pictureTexture)
    {
        // Only the passed friend's id sets fiendT's picture, and then this handler unsubscribes;
        // other ids are ignored.
        if (_profileId == lastSurpassedFriend.id)
        {
            if(fiendT != null)
            {
                fiendT.SetPicture(_pictureTexture);
            }
            BravoFacebookManager.Instance.PictureReadyEvent -= PictureReadyHandlerLastSurpassedFriend;
        }
    }
	
	void PictureReadyHandler(string _profileId, Texture2D _pictureTexture){
        // Only pictures of ids on the board are counted. The handler unsubscribes once the count
        // equals the number of filled rows, so with 5 rows it unsubscribes on the fifth row picture.
        if(friendsLeaderboard.ContainsKey(_profileId)){
            readyPictures++;
			friendsLeaderboard[_profileId].SetPicture(_pictureTexture);
		}
		
		if(readyPictures == friendsLeaderboard.Count)
		{
			BravoFacebookManager.Instance.PictureReadyEvent -= PictureReadyHandler;
		}
	}

	
	/// <summary>
	/// Hides the panel and empties the lists and rows. It resubscribes to the ready event so a new
	/// login rebuilds the board, and stops listening for logout.
	/// </summary>
	public virtual void LogoutSucceed(){
        Debug.Log("[FACEBOOK] SCORES ALL INFO LOGOUT");

		if(gameObject.activeSelf)
		  gameObject.SetActive(false);
        Clear();

        if(BravoFacebookManager.Instance != null)
        {
            BravoFacebookManager.Instance.AllInfoReadyEvent += AllInfoReadyHandler;
        }
		
		BravoFacebookManager.Instance.LogOutEvent -= LogoutSucceed;
        readyPictures = 0;
	}


	void Clear()
	{
    	// friendsLeaderboard is left untouched here; it is cleared only when rows are initialized.
    	profileList.Clear();
        profileListUnlimited.Clear();
        foreach(var row in Rows)
		{
			row.gameObject.SetActive(false);
		}
	}


	void OnDestroy()
	{
		// Drops all four subscriptions so the manager stops calling into a destroyed panel.
		if(BravoFacebookManager.Instance != null){BravoFacebookManager.Instance.AllInfoReadyEvent -= AllInfoReadyHandler;}
		BravoFacebookManager.Instance.LogOutEvent -= LogoutSucceed;
		BravoFacebookManager.Instance.PictureReadyEvent -= PictureReadyHandler;
        BravoFacebookManager.Instance.PictureReadyEvent -= PictureReadyHandlerLastSurpassedFriend;

    }

	public Profile[] GetScoresProfile(){
		// Returns a copy of the listed profiles, at most 25.
		return profileList.ToArray();
	}		


    public void FacebookInvite()
    {
        Dictionary<string, object> invitation = new Dictionary<string, object>();

        // Opens the app invite dialog with a store link.
        FacebookCombo.showAppInviteDialog("https://itunes.apple.com/es/app/runbot/idYOUR_APP_STORE_ID?mt=8");
    }

	public void TestInviteFacebook()
	{
        // The message and title are looked up by the localization keys inviteMsgKey and title.
        FacebookGameRequestContent customContent = new FacebookGameRequestContent();
        customContent.message = LocalizationManager.getInstance().GetText(inviteMsgKey);
        customContent.title = LocalizationManager.getInstance().GetText(title);
        FacebookCombo.showGameRequestDialog(customContent);
    }

}
