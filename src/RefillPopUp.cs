/*
 * Runs an energy-refill popup: on start it swaps known English labels in its children for
 * localized text and may hide the get button, and each frame it shows the countdown to the next
 * life from LivesManager. A refill is granted either through the GameAnalytics path in SpinADS3,
 * which on success hides the tapped button, adds a life and closes the popup, or through the
 * FyberPlugin path in WatchVideoRefill11, which subscribes five callbacks, shows a loading popup
 * and requests a video. The Fyber callbacks use currentPopUp to restore the tapped button, and
 * whichever one fires removes all five subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;

public class RefillPopUp : MonoBehaviour
{
    public Text time;
    public GameObject loadingVideoPupUp;
    private GameObject currentPopUp;
    private int cont;
    // Use this for initialization
    void Start ()
    {
		// Includes this popup's own transform and only children that are active in the hierarchy,
		// so labels on inactive children are left untouched.
		Transform[] keys =transform.GetComponentsInChildren<Transform>();
		for(int i =0; i<keys.Length;i++)
		{
			Debug.Log("gg复活按钮" + keys[i].name + i);
			if(keys[i].GetComponent<Text>()!=null)
			{
				Debug.Log("文本" + keys[i].GetComponent<Text>().text + "空");
		        	// These are exact-match comparisons; once a label is replaced it no longer
		        	// equals any later English string, so each label changes at most once.
		        	if(keys[i].GetComponent<Text>().text=="GET!")
		       	 {
		            	keys[i].GetComponent<Text>().text = "立刻获得!";
		       	 }   
		        if(keys[i].GetComponent<Text>().text=="OUT OF ENERGY!")
		       	 {
		            	keys[i].GetComponent<Text>().text = "能量不足!";
		       	 }
					
				 if(keys[i].GetComponent<Text>().text=="- or wait -")
		       	 {
		            	// The wait label gets a different wording depending on whether GGInt is
		            	// "2" or "3", the same test that decides below whether the get button
		            	// stays visible.
		            	if (GameAnalyticsSDK.GameAnalytics.GGInt != "2" && GameAnalyticsSDK.GameAnalytics.GGInt != "3")
		            	{
		            		keys[i].GetComponent<Text>().text = "- 等 待 -";
		            	}
		            	else
		            	{
		            		keys[i].GetComponent<Text>().text = "- 或等待 -";
		            	}
		       	 }
				 if(keys[i].GetComponent<Text>().text=="BACK")
		       	 {
		            	keys[i].GetComponent<Text>().text = "返回";
		       	 }
			}
			if(keys[i].name=="buttonGet")
			{
				if (GameAnalyticsSDK.GameAnalytics.GGInt != "2" && GameAnalyticsSDK.GameAnalytics.GGInt != "3")
				{
					// Scaling to zero hides the button while its object stays active.
					keys[i].localScale = Vector3.zero;
				}
			}
		}
    }



    // Update is called once per frame
    void Update ()
    {
        // Example: 125 seconds gives m "02" and s "05", shown as "02:05"; minutes are not capped
        // at 59.
        int r = Singleton<LivesManager>.Instance.SecondsToNextLive();
        string m = (r / 60).ToString("D2");
        string s = (r % 60).ToString("D2");

        time.text = string.Format("{0:00}:{1:00}", m, s);
    }

    public void WatchVideoRefill(GameObject Button)
    {
        SpinADS3(Button);
    }
    //激励视频复活
    public void GGRevive(GameObject popUp)
    {
        // Hides the passed button, then adds a life and deactivates this popup, then shows the
        // second native toast.
        var myButton = popUp.gameObject;
            myButton.SetActive(false);
        OnVideoFinishedLevelUp11();
        androidToast2();  
    }

    void SpinADS3(GameObject popUp)
    {
        // When GGInt is "2" or "3" the refill waits for androidGGinit to report success; with any
        // other value the refill is granted at once.
        if (GameAnalyticsSDK.GameAnalytics.GGInt == "2" || GameAnalyticsSDK.GameAnalytics.GGInt == "3")
        {
            GameAnalyticsSDK.GameAnalytics.GGIsReward = true;
            androidToast1();
            Debug.Log("点击成功2");
            GameAnalyticsSDK.GameAnalytics.instance.androidGGinit((callback) =>
            {
                Debug.Log("点击成功1");
                // On a false result nothing is granted and GGIsReward stays true.
                if (callback)
                {
                    GGRevive(popUp);
                    Debug.Log("点击成功");

                    GameAnalyticsSDK.GameAnalytics.GGIsReward = false;
                }
            });
        }
        else
        {
            GGRevive(popUp);
        }
    }

    public void androidToast1()
    {
        // Calls the Java method Toast1 on the current Unity activity through JNI, so it needs an
        // Android runtime.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("Toast1");
    }
    public void androidToast2()
    {
        AndroidJavaClass jc1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo1 = jc1.GetStatic<AndroidJavaObject>("currentActivity");
        jo1.Call("Toast2");
    }
    public void WatchVideoRefill11(GameObject Button)
    {
        // Each of these subscriptions is removed by one pass through OnVideoFinishedLevelUp or
        // OnVideoNotAvariable; a second call before either runs leaves a duplicate subscription.
        FyberPlugin.FyberCallback.AdFinished += OnVideoFinishedLevelUp;
        FyberPlugin.FyberCallback.AdNotAvailable += OnVideoNotAvariable<FyberPlugin.AdFormat>;
        FyberPlugin.FyberCallback.NativeError += OnVideoNotAvariable<string>;
        FyberPlugin.FyberCallback.RequestFail += OnVideoNotAvariable<FyberPlugin.RequestError>;
        FyberPlugin.FyberCallback.VirtualCurrencyError += OnVideoNotAvariable<FyberPlugin.VirtualCurrencyErrorResponse>;

        Button.SetActive(false);
        // Kept so a failed or aborted video can bring the button back.
        currentPopUp = Button;
        loadingVideoPupUp.SetActive(true);
        // Deactivating this object does not detach the handlers above; they reactivate it when the
        // ad ends.
        transform.gameObject.SetActive(false);

        FyberManager.Instance.RewardedVideoRequest();
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("VideoReward:TapRefill:Refill");
    }

    private void VideoWatchedEditor()
    {
        if (cont < 1)
        {
            cont++;
            return;
        }
        loadingVideoPupUp.SetActive(false);
        transform.gameObject.SetActive(true);
        Singleton<LivesManager>.Instance.AddLive();
        gameObject.SetActive(false);
        CancelInvoke("VideoWatchedEditor");
    }
    //视频获得体力
    private void OnVideoFinishedLevelUp11()
    {
        // transform.gameObject is this same object, so the net result is one life added and the
        // popup left inactive.
        transform.gameObject.SetActive(true);
        Singleton<LivesManager>.Instance.AddLive();
        gameObject.SetActive(false);
    }

    private void OnVideoFinishedLevelUp(FyberPlugin.AdResult result)
    {
        loadingVideoPupUp.SetActive(false);
        transform.gameObject.SetActive(true);

        switch (result.AdFormat)
        {
            case FyberPlugin.AdFormat.REWARDED_VIDEO:
                Debug.Log("video closed with result: " + result.Status + "and message: " + result.Message);
                // Only a finished video grants a life; an aborted one closes the info popups and
                // restores the tapped button, and other formats only get the UI reset.
                if (result.Message == "CLOSE_FINISHED")
                {
                    Singleton<LivesManager>.Instance.AddLive();
                    gameObject.SetActive(false);
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("VideoReward:GetRefill:Refill");
                }

                if (result.Message == "CLOSE_ABORTED")
                {
                    foreach (PopUpInfoCanvas popUp in this.GetComponentsInChildren<PopUpInfoCanvas>())
                        popUp.gameObject.SetActive(false);

                    if (currentPopUp != null)
                        currentPopUp.SetActive(true);
                }
                break;
        }

        // Runs for every ad format and message, so the handlers are gone after any ad result.
        FyberPlugin.FyberCallback.AdFinished -= OnVideoFinishedLevelUp;
        FyberPlugin.FyberCallback.AdNotAvailable -= OnVideoNotAvariable<FyberPlugin.AdFormat>;
        FyberPlugin.FyberCallback.NativeError -= OnVideoNotAvariable<string>;
        FyberPlugin.FyberCallback.RequestFail -= OnVideoNotAvariable<FyberPlugin.RequestError>;
        FyberPlugin.FyberCallback.VirtualCurrencyError -= OnVideoNotAvariable<FyberPlugin.VirtualCurrencyErrorResponse>;
    }

    /// <summary>
    /// Generic so one method serves four events with different payload types, and the payload is
    /// ignored; each type argument makes a separate delegate, so removals must name the same types
    /// used when subscribing.
    /// </summary>
    private void OnVideoNotAvariable<T>(T adFormat)
    {
        loadingVideoPupUp.SetActive(false);
        transform.gameObject.SetActive(true);

        if (currentPopUp != null)
            currentPopUp.SetActive(true);

        FyberPlugin.FyberCallback.AdFinished -= OnVideoFinishedLevelUp;
        FyberPlugin.FyberCallback.AdNotAvailable -= OnVideoNotAvariable<FyberPlugin.AdFormat>;
        FyberPlugin.FyberCallback.NativeError -= OnVideoNotAvariable<string>;
        FyberPlugin.FyberCallback.RequestFail -= OnVideoNotAvariable<FyberPlugin.RequestError>;
        FyberPlugin.FyberCallback.VirtualCurrencyError -= OnVideoNotAvariable<FyberPlugin.VirtualCurrencyErrorResponse>;

        CancelInvoke("OnVideoNotAvariable");
    }
}
