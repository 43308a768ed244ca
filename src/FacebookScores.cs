/*
 * Shows a Facebook friends leaderboard. It waits until BravoFacebookManager reports that all info
 * is ready, then reads the app's scores through the Graph API and turns each entry into a Profile.
 * It clones exampleRow once for each shown profile, spacing the clones downward by rowSeparation.
 * The player's own entry fills userScoreRow and may raise the saved best record, and the entry one
 * position after the player becomes lastSurpassedFriend, shown in fiendT. After every successful
 * reply, RequestPictures asks the manager for profile pictures, and the PictureReady handlers
 * route each texture to its row by profile id. Logging out destroys the rows, hides the object and
 * subscribes again to the ready event, so the whole cycle can repeat.
 */
using System.Collections.Generic;
using UnityEngine;

using Prime31;

public class FacebookScores : MonoBehaviour
{
    /// <summary>
    /// Number of cloned rows shown; one extra row is built when the player's own entry falls in the
    /// range tested against maxRows + 1.
    /// </summary>
    public int maxRows;
    public float rowSeparation;
    /// <summary>
    /// Template for every cloned row: its position is the top of the list, its parent becomes each
    /// clone's parent, and it is hidden after the first build.
    /// </summary>
    public FacebookScoreRow exampleRow;
    /// <summary>
    /// Separate row for the player's own entry, hidden when the player's position passes the
    /// visible-range test.
    /// </summary>
    public FacebookScoreRow userScoreRow;
    /// <summary>
    /// Row for lastSurpassedFriend; it may be null, and every use checks for that.
    /// </summary>
    public FacebookScoreRow fiendT;
    
    /// <summary>
    /// One leaderboard entry; position is its zero-based index in the order the scores reply lists
    /// entries.
    /// </summary>
    public class Profile
    {
        public string name;
        public string id;
        public int score;
        public int position;
    }

    /// <summary>
    /// Every entry of the last reply, in reply order; profileList holds only the first 25 and is
    /// the list shown and sent picture requests.
    /// </summary>
    List<Profile> profileListUnlimited = new List<Profile>();
    List<Profile> profileList = new List<Profile>();
    Profile User;
    /// <summary>
    /// Pictures delivered to cloned rows or userScoreRow since the last RequestPictures, compared
    /// with the row count to decide when to stop listening.
    /// </summary>
    int readyPictures;
    Profile lastSurpassedFriend;
    bool lastSurpassedFriendReadyPicture;

    /// <summary>
    /// Cloned rows keyed by profile id, used to route downloaded pictures; ids must be unique
    /// because Dictionary.Add throws on a repeated key.
    /// </summary>
    Dictionary<string, FacebookScoreRow> friendsLeaderboard = new Dictionary<string, FacebookScoreRow>();

    void Start()
    {
        // Blank profiles are created first so User.position and lastSurpassedFriend.id can be read
        // before any reply arrives.
        User = new Profile();
        lastSurpassedFriend = new Profile();
        if (!BravoFacebookManager.AllInfoReady)
        {
            gameObject.SetActive(false);
            // With no manager instance the object stays hidden and has no subscription that could
            // show it again.
            if (BravoFacebookManager.Instance != null)
            {
                BravoFacebookManager.Instance.AllInfoReadyEvent += AllInfoReadyHandler;
            }
        }

        else
        {
            AllInfoReadyHandler();
        }
    }

    private void OnEnable()
    {
        // On any platform other than Android, iOS or the macOS or Windows editor, this hides the
        // object on every enable, including the SetActive(true) in AllInfoReadyHandler.
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer &&
            Application.platform != RuntimePlatform.OSXEditor &&
            Application.platform != RuntimePlatform.WindowsEditor)
        {
            gameObject.SetActive(false);
        }
    }

    void AllInfoReadyHandler()
    {
        
        Debug.Log("[FACEBOOK] SCORES ALL INFO READY HANDLER");
        // Unsubscribing first keeps repeated ready events from stacking; the logout handler
        // subscribes it again for the next login.
        BravoFacebookManager.Instance.AllInfoReadyEvent -= AllInfoReadyHandler;
        gameObject.SetActive(true);
        
        // Passing true makes this refresh detect the player's entry and build the rows.
        RequestScores(BravoFacebookManager.Instance.facebookAppId,true, null);
        
        BravoFacebookManager.Instance.LogOutEvent += LogoutSucceed;
    }

    /// <summary>
    /// Postea scores en facebook
    /// </summary>
    public void PostFacebookScores(int _scores)
    {
        // Without an access token and a known user id, the score is dropped without any log.
        if (BravoFacebookManager.HasAccesToken && !string.IsNullOrEmpty(BravoFacebookManager.UserId))
        {
            Facebook.instance.postScore(_scores, (bool didSucceed) =>
            {
                Debug.Log("[FACEBOOK] Score post suceeded? " + didSucceed);

                // The refresh runs only while the object exists and is active, and it runs whether
                // or not the post succeeded, since didSucceed is only logged.
                if (gameObject != null && gameObject.activeSelf)
                {
                    RequestScores(BravoFacebookManager.Instance.facebookAppId, true);
                }
            });
        }
    }

    void completionHandler(string error, object result)
    {
        // Logs the error when one is given; otherwise dumps the result through Prime31's
        // logObject.
        if (error != null)
        {
            Debug.LogError(error);
        }
        else
        {
            Prime31.Utils.logObject( result );
        }
    }
    

    /// <summary>
    /// Consulta en la api de facebook los Scores
    /// </summary>
    public void RequestScores(string _appId, bool _initializeRows = false, System.Action _callback = null)
    {
        // Calls made before the manager has all info are dropped, not queued.
        if (!BravoFacebookManager.AllInfoReady) return;

        string graphPath = _appId + "/scores";
        // Set when the player's position passes the visible-range test, so the clone loop builds
        // one more row in place of userScoreRow.
        bool oneRowMore = false;

        Facebook.instance.graphRequest(graphPath, (string error, object obj) =>
        {
            if (error != null)
            {
                // On error the old rows and lists stay as they are, because Clear runs only after
                // a successful reply, and _callback is not invoked.
                Debug.Log("[FACEBOOK] error requesting scores");
                return;
            }
            
            // Every successful reply rebuilds from scratch: old rows are destroyed and both lists
            // are emptied before parsing.
            Clear();
            Prime31.Utils.logObject(obj);

            // Each top-level value is read as a list of entries, and each entry as a dictionary
            // with 'score', 'application' and 'user' keys; any other key is ignored.
            Dictionary<string, object> requestDictionary = obj as Dictionary<string, object>;

            foreach (var data in requestDictionary)
            {
                List<object> requestList = data.Value as List<object>;
                foreach (var item in requestList)
                {
                    // An entry missing a key keeps these defaults: score 0 and an empty name and
                    // id.
                    int score = 0;
                    string userName = string.Empty;
                    string userID = string.Empty;

                    Dictionary<string, object> requestDictionaryChild = item as Dictionary<string, object>;
                    foreach (var dataChild in requestDictionaryChild)
                    {
                        string keyName = dataChild.Key.ToString();

                        switch (keyName)
                        {
                            case ("score"):
                                // Convert.ToInt32 accepts whatever boxed number the parser
                                // produced, so a long 1500 becomes 1500.
                                score = System.Convert.ToInt32(dataChild.Value);
                                break;
                            case ("application"):

                                break;
                            case ("user"):
                            {
                                // The user object supplies the display name and the id used to
                                // find the player, request pictures and key the rows.
                                Dictionary<string, object> requestDictionaryLevelC =
                                    (Dictionary<string, object>) dataChild.Value;
                                userName = requestDictionaryLevelC["name"].ToString();
                                userID = requestDictionaryLevelC["id"].ToString();
                            }
                                break;
                        }
                    }

                    Profile p = new Profile();
                    p.name = userName;
                    p.id = userID;
                    p.score = score;
                    // Position is the list's size before this entry is added, so the first entry
                    // gets 0 and the second gets 1, and ranking follows reply order.
                    p.position = profileListUnlimited.Count;

                    // The player's entry is detected only on row-building refreshes; on other
                    // refreshes User keeps its previous value.
                    if (_initializeRows && userScoreRow != null && userID == BravoFacebookManager.UserId)
                    {
                        userScoreRow.Initialize(p);
                        User = p;

                        // A Facebook score above the local best record overwrites that record and
                        // saves the game.
                        if (User.score > Blackboard.Instance.saveData.bestRecord)
                        {
                            Blackboard.Instance.saveData.bestRecord = User.score;
                            Blackboard.Instance.SaveGame();
                        }

                        // With maxRows 5, positions 0 through 6 pass this test; the player row is
                        // then hidden and the clone loop below builds up to 6 rows instead of 5.
                        if (p.position <= maxRows + 1)
                        {
                            userScoreRow.gameObject.SetActive(false);
                            oneRowMore = true;
                        }

                        // A position of 0 or 1 adds 1 to the first-position mission each time such
                        // a refresh runs.
                        if (p.position == 1 || p.position == 0)
                        {
                            BravoMissionManager.Instance.IncreaseValue("FACEBOOK_FIRST_POSITION", 1f);
                        }
                    }

                    // Shown profiles are capped at the first 25; profileListUnlimited keeps all of
                    // them, so the search below covers every entry.
                    if (profileList.Count < 25)
                    {
                        profileList.Add(p);
                    }
                    
                    profileListUnlimited.Add(p);
                }
            }

            // Picks the entry one position after the player: with the player at position 3, the
            // entry at 4 is stored and saved. The id checks skip the blank User from Start, whose
            // id is null.
            foreach (var player in profileListUnlimited)
            {
                if (player.position == User.position+1  && player.id != User.id && User.id != null)
                {
                    Profile nextProfile = player;
                    if (fiendT != null)
                    {
                        fiendT.Initialize(nextProfile);
                    }
                    lastSurpassedFriend = nextProfile;
                    Blackboard.Instance.saveData.lastPlayerSurpassedID = lastSurpassedFriend.id;
                    Blackboard.Instance.saveData.lastPlayerSurpassedName = lastSurpassedFriend.name;
                    Blackboard.Instance.SaveGame();
                }
            }
            
            if (_initializeRows)
            {
                // Clear destroyed these rows but left their dictionary entries, so the map is
                // emptied here before new rows are added.
                friendsLeaderboard.Clear();
                
                // Row count is maxRows, plus one when oneRowMore is set, but never more than the
                // stored profiles; maxRows 5 with the player at position 2 and only 4 profiles
                // gives 4 rows.
                int maxRow = maxRows;
                if (oneRowMore) maxRow++;
                if (profileList.Count < maxRow) { maxRow = profileList.Count; }
                for (int i = 0; i < maxRow; i++)
                {
                    Profile p = profileList[i];
                    
                    // Row i sits i * rowSeparation below the template, so row 0 lies exactly on it
                    // and row 3 lies three separations lower.
                    FacebookScoreRow newRow = Instantiate(exampleRow, exampleRow.transform.position + Vector3.down * rowSeparation * i, exampleRow.transform.rotation) as FacebookScoreRow;
                    // A clone copies the template's active state, and the template is hidden after
                    // the first build, so each clone is switched on explicitly.
                    newRow.gameObject.SetActive(true);
                    
                    newRow.transform.parent = exampleRow.transform.parent;
                    // Appends the index to the clone's name so rows can be told apart in the
                    // hierarchy.
                    newRow.name += i;
                    newRow.Initialize(p);
                    friendsLeaderboard.Add(p.id, newRow);
                }
                
                exampleRow.gameObject.SetActive(false);
            }
            
            // Pictures are requested after every successful reply, even when no rows were built,
            // and before _callback runs.
            RequestPictures();

            if (_callback != null)
            {
                _callback();
            }
        });
    }

    /// <summary>
    /// Envia las peticiones para que BravoFacebookManager Descargue las texturas
    /// </summary>
    public void RequestPictures()
    {
        // Removing both handlers before adding them keeps each one subscribed once, however often
        // scores refresh; readyPictures restarts at 0 for the new batch.
        BravoFacebookManager.Instance.PictureReadyEvent -= PictureReadyHandler;
        BravoFacebookManager.Instance.PictureReadyEvent -= PictureReadyHandlerLastSurpassedFriend;
        readyPictures = 0;
        BravoFacebookManager.Instance.PictureReadyEvent += PictureReadyHandler;
        BravoFacebookManager.Instance.PictureReadyEvent += PictureReadyHandlerLastSurpassedFriend;

        // Pictures arrive through PictureReadyEvent and are matched by id, not by the order of
        // these requests.
        foreach (Profile p in profileList)
        {
            BravoFacebookManager.Instance.RequestProfilePicture(p.id);
        }

        if (lastSurpassedFriend != null)
        {
            BravoFacebookManager.Instance.RequestProfilePicture(lastSurpassedFriend.id);
        }

        BravoFacebookManager.Instance.RequestProfilePicture(BravoFacebookManager.UserId);
    }

    void PictureReadyHandlerLastSurpassedFriend(string _profileId, Texture2D _pictureTexture)
    {
        // Ignores every picture except the stored friend's, then unsubscribes until
        // RequestPictures subscribes it again.
        if (_profileId == lastSurpassedFriend.id)
        {
            if (fiendT != null)
            {
                fiendT.SetPicture(_pictureTexture);
            }

            BravoFacebookManager.Instance.PictureReadyEvent -= PictureReadyHandlerLastSurpassedFriend;
        }
    }

    /// <summary>
    /// Luego de tener listas las texturas , se me llama aca
    /// </summary>
    void PictureReadyHandler(string _profileId, Texture2D _pictureTexture)
    {
        // One id can count twice: once for its cloned row and once for userScoreRow when it is the
        // player's id.
        if (friendsLeaderboard.ContainsKey(_profileId))
        {
            readyPictures++;
            friendsLeaderboard[_profileId].SetPicture(_pictureTexture);
        }

        if (userScoreRow != null && _profileId == BravoFacebookManager.UserId)
        {
            readyPictures++;
            userScoreRow.SetPicture(_pictureTexture);
        }

        // Stops listening once the count equals the cloned rows plus the player row; 5 rows and a
        // player row stop it after 6 deliveries.
        if (readyPictures == friendsLeaderboard.Count + (userScoreRow != null ? 1 : 0))
        {
            BravoFacebookManager.Instance.PictureReadyEvent -= PictureReadyHandler;
        }
    }

    public virtual void LogoutSucceed()
    {
        Debug.Log("[FACEBOOK] SCORES ALL INFO LOGOUT");
        // Hides the object and destroys the rows; the next AllInfoReadyEvent rebuilds everything
        // and adds the logout subscription that is dropped here.
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }

        Clear();

        // Vuelvo a esperar a que la facebook manager mande el evento de que la informacion esta lista
        if (BravoFacebookManager.Instance != null)
        {
            BravoFacebookManager.Instance.AllInfoReadyEvent += AllInfoReadyHandler;
        }

        BravoFacebookManager.Instance.LogOutEvent -= LogoutSucceed;
        readyPictures = 0;
    }

    void Clear()
    {
        // Empties both lists and destroys the cloned rows; the dictionary entries remain until
        // RequestScores clears them while rebuilding.
        profileList.Clear();
        profileListUnlimited.Clear();

        foreach (KeyValuePair<string, FacebookScoreRow> valuePair in friendsLeaderboard)
        {
            // Unity's overloaded null check treats destroyed objects as null, so rows that are
            // already gone are skipped.
            if (valuePair.Value != null && valuePair.Value.gameObject != null)
            {
                Destroy(valuePair.Value.gameObject);
            }
        }
    }
    
    private void OnDestroy()
    {
        if (BravoFacebookManager.Instance != null)
        {
            // Removes all four manager subscriptions so the manager keeps no handlers of this
            // destroyed component.
            BravoFacebookManager.Instance.AllInfoReadyEvent -= AllInfoReadyHandler;
            BravoFacebookManager.Instance.LogOutEvent -= LogoutSucceed;
            BravoFacebookManager.Instance.PictureReadyEvent -= PictureReadyHandler;
            BravoFacebookManager.Instance.PictureReadyEvent -= PictureReadyHandlerLastSurpassedFriend;
        }
    }

    public Profile[] GetScoresProfile()
    {
        // ToArray returns a copy of the capped list (at most 25 entries), so callers cannot change
        // the internal list.
        return profileList.ToArray();
    }
}
