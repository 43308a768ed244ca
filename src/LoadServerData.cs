/*
 * Keeps one persistent component that holds the server-driven settings object. Awake publishes it
 * through the static Instance and keeps it alive across scene loads, and OnDestroy clears that
 * reference. Local persistence goes through DataStore under one key, and loading falls back to a
 * fresh default object. The coroutine requests the configured URL with a time-based query value.
 */
using UnityEngine;
using System.Collections;

public class LoadServerData : MonoBehaviour 
{
    const string SAVE_NAME = "ServerData";
    const int NUMBER_OF_RETRYS_FOR_FUSE_CONFIG = 100;

    public string serverURL;

    [HideInInspector]
    public ServerDataSave serverDataSave = null;

    private ServerDataSave previousSavedData;

    static LoadServerData instance;
    public static LoadServerData Instance
    {
        get
        {
            return instance;
        }
    }

    public delegate void HasLoadedServerData();
    public event HasLoadedServerData onLoadedServerData;

	void Awake () 
    {
        Debug.Log("LoadServerData Awake");
        // The last instance to wake wins, so a second copy replaces the static reference.
        instance = this;
        DontDestroyOnLoad(gameObject);
	}
	
    private void LoadLocalData()
    {
        Debug.Log("SERVER LoadLocalData");
        DataStore<ServerDataSave> store = new DataStore<ServerDataSave>();
        serverDataSave = store.Retrieve(SAVE_NAME);

        if (serverDataSave == null)
        {
            Debug.LogWarning("NO SAVED DATA FOUND, CREATING A NEW ONE");
            serverDataSave = new ServerDataSave();
        }

        // Writing straight after loading means a first run leaves a default record in storage.
        store.Store(serverDataSave, SAVE_NAME);
    }

    private void SaveToLocalData()
    {
        Debug.Log("SERVER SaveToLocalData");
        if (serverDataSave != null)
        {
            DataStore<ServerDataSave> store = new DataStore<ServerDataSave>();
            store.Store(serverDataSave, SAVE_NAME);
        }
        else
        {
            Debug.LogError("You must call LoadGame first before saving data");
        }
    }

    IEnumerator LoadServerFile()
    {
        // The query value is the number of seconds since a fixed UTC moment, so each request URL
        // differs from the previous one.
        System.DateTime epochStart = new System.DateTime(1970,1,1,8,0,0, System.DateTimeKind.Utc);
        double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
        string url = serverURL + "?p=" + timestamp;
        WWW www = new WWW(url);
        yield return www;
        string downloadedData = www.text;
        bool saveNewFile = false;
    }

	void OnDestroy()
    {
        instance = null;
	}
}
