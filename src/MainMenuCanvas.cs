using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using FyberPlugin;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;


public class MainMenuCanvas : MonoBehaviour
{
	private bool enableJumpCutscene;
	public GameObject enableObjects;
	public GameObject downloadingPopUp;
	public Text downloadingText;

	public GameObject camera3D;
	public GameObject particleAtractor;
	public GameObject robotGetEnergy;
	public GameObject robotParticleCrounch;

	public GameObject[] arms;
	public GameObject[] particlesOnStart;

	public AudioClip turnOffLightSounds;
	public AudioClip enrgyIN;
	public AudioClip alarmSound;
	public AudioClip explosionArmsSound;

	public LensFlare[] flares;
	public Light cellingLight;

    //singleton
    public delegate void OnBackButtonAndroidPessed();
    public event OnBackButtonAndroidPessed onBackButtonAndroidPessed;

    private static MainMenuCanvas instance;

	public static MainMenuCanvas Instance {
		get {
			if (Application.isPlaying)
				return instance;
			else
				return FindObjectOfType (typeof(MainMenuCanvas)) as MainMenuCanvas;
		}
		private set {
			MainMenuCanvas.instance = value;
		}
	}

	public bool popUpActive;
	public Text coins;
	public int powerItemsToAddFirstTime;

	public Toggle soundToggle;
	public Toggle musicToggle;
	public MusicManager musicManager;

	public GameObject refillPopUp;

	void Awake ()
	{
		instance = this;

		if(SkinsManager.Instance.GetAssetBundle() == null)
		{
			SkinsManager.Instance.ReloadAssetBundle();
		}

		if(!Blackboard.Instance.demoVersion)
		{
            SkinsManager.Instance.Initialize(GameObject.FindWithTag("Player").transform,false);
		}

        Awake1();
        Awake2();
        Awake3();

        GGmain();
        androidinit1 ("1");
    }
    public void androidGGinit () 
    {
		#if UNITY_ANDROID && !UNITY_EDITOR
        GameAnalyticsSDK.GameAnalytics.GGIsReward = false;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("GGinit");
		#endif
    }

     void GGmain ()
    {
        bool isfreegold = ((GameAnalyticsSDK.GameAnalytics.GGInt == "1") || (GameAnalyticsSDK.GameAnalytics.GGInt == "2") || (GameAnalyticsSDK.GameAnalytics.GGInt == "3"));
        if (isfreegold) 
        {
            bool isFirst = GameAnalyticsSDK.GameAnalytics.isFrist;
            if (isFirst)
            {
                GameAnalyticsSDK.GameAnalytics.isFrist = false;
            }
            else
            {
                 androidGGinit();
            }
        }
       
      

    }



    void Awake1() {
        Transform[] objs = downloadingPopUp.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < objs.Length; i++)
        {	
			

            Debug.Log("下载界面" + objs[i].name + i);
           
           
			if(objs[i].GetComponent<UnityEngine.UI.Text>()!=null)
			{
				Debug.Log("文本" + objs[i].GetComponent<UnityEngine.UI.Text>().text);
				
				if(objs[i].GetComponent<UnityEngine.UI.Text>().text=="Downloading")
				{
					objs[i].GetComponent<UnityEngine.UI.Text>().text="首次登录下载";
				}
			}
        
        }
    }

    void Awake2() {
        Transform[] objs = transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < objs.Length; i++)
        {


            Debug.Log("主界面" + objs[i].name + i);
            if (objs[i].name == "PoseEditor")//动作编辑器
			{
				objs[i].transform.localScale = Vector3.zero;



            }
            if (objs[i].name == "Button Facebook Connect")//login facebook
            {
                objs[i].transform.localScale = Vector3.zero;
            }
            if (objs[i].GetComponent<UnityEngine.UI.Text>() != null)
            {
                Debug.Log("11文本" + objs[i].GetComponent<UnityEngine.UI.Text>().text);

                if (objs[i].GetComponent<UnityEngine.UI.Text>().text == "RUN")
                {
                    objs[i].GetComponent<UnityEngine.UI.Text>().text = "开始";
                }
            }
            if (objs[i].GetComponent<UnityEngine.TextMesh>() != null)
			{
				Debug.Log("22文本" + objs[i].GetComponent<UnityEngine.TextMesh>().text);

                if (objs[i].GetComponent<UnityEngine.TextMesh>().text == "LOADING")
                {
                    objs[i].GetComponent<UnityEngine.TextMesh>().text = "加载中";
                }
            }

        }
    }

    void Awake3() {
        Transform[] objs = musicToggle.transform.parent.GetComponentsInChildren<Transform>();
        for (int i = 0; i < objs.Length; i++)
        {


            Debug.Log("设置界面" + objs[i].name + i);

            if (objs[i].name == "Button Facebook Disconect")//解绑 facebook
            {
                objs[i].transform.localScale = Vector3.zero;
            }
            if (objs[i].GetComponent<UnityEngine.UI.Text>() != null)
            {
                Debug.Log("文本" + objs[i].GetComponent<UnityEngine.UI.Text>().text);

                if (objs[i].GetComponent<UnityEngine.UI.Text>().text == "MUSIC")
                {
                    objs[i].GetComponent<UnityEngine.UI.Text>().text = "音效";
                }
                if (objs[i].GetComponent<UnityEngine.UI.Text>().text == "SOUND")
                {
                    objs[i].GetComponent<UnityEngine.UI.Text>().text = "声音";
                }
            }
            if (objs[i].GetComponent<UnityEngine.TextMesh>() != null)
			{
				Debug.Log("22文本" + objs[i].GetComponent<UnityEngine.TextMesh>().text);

                if (objs[i].GetComponent<UnityEngine.TextMesh>().text == "SOUND")
                {
                    objs[i].GetComponent<UnityEngine.TextMesh>().text = "加载中";
                }
            }

        }
    }

    void Start()
	{
		SkinsManager.Instance.DownloadAssetBundle(Blackboard.Instance.GetAssetBundleCompleteUrl(), Blackboard.Instance.bundleVersionNumber);

		RunbotSceneTransition transition = FindObjectOfType<RunbotSceneTransition>();

		if (transition != null)
		{
            SceneLoader.OnSceneLoaded += HandleOnSceneLoaded;
		}
		else
		{
			HandleOnSceneLoaded();
		}

		StartCoroutine(Reloadasync());

        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            musicManager = FindObjectOfType<MusicManager>();
            musicManager.Stop();

        }
    }

	IEnumerator Reloadasync()
	{
		while( SkinsManager.Instance.GetAssetBundle() == null)
			yield return null;

		SkinsManager.Instance.ReloadCompleteMaterialCategoryElement();
	}

	void OnEnable()
	{
		Blackboard.Instance.saveData.onBatteryBankChangedEvent += OnBatteriesChangedCanvas; 

		Debug.Log("Monedas asignandose por primera vez: " + Blackboard.Instance.saveData.firstTimeCoinsAssigned);

		if(Blackboard.Instance.saveData.firstTimeCoinsAssigned)
		{	
			Blackboard.Instance.saveData.firstTimeCoinsAssigned = false;
			Blackboard.Instance.saveData.batteryCells = 0;
			Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, powerItemsToAddFirstTime);
			Blackboard.Instance.SaveGame();
		}
		
		coins.text = Blackboard.Instance.saveData.batteryCells.ToString();

		soundToggle.isOn = Blackboard.Instance.saveData.soundVolume > 0 ? true : false;
		musicToggle.isOn = Blackboard.Instance.saveData.musicVolume > 0 ? true : false;
    }

	void OnDisable()
	{
		Blackboard.Instance.saveData.onBatteryBankChangedEvent -= OnBatteriesChangedCanvas; 
	}

	void HandleOnSceneLoaded()
	{
		SceneLoader.OnSceneLoaded -= HandleOnSceneLoaded;

		SkinsManager.Instance.BundleDownloadedEvent += AssetBundleDownloaded;
		SkinsManager.Instance.BundleDownloadedStatusChange += DonloadProgressChange;
		SkinsManager.Instance.BundleDownloadError += AssetBundleError;

		SkinsManager.Instance.DownloadAssetBundle(Blackboard.Instance.GetAssetBundleCompleteUrl(), Blackboard.Instance.bundleVersionNumber);

		enableObjects.SetActive(false);
		downloadingPopUp.SetActive(true);
	}

	void Update()
	{
        ClosePopUpOnBackButton();


		if (enableJumpCutscene)
		{
			if (Input.GetMouseButtonDown(0))
			{
				enableJumpCutscene = false;
				StopAllCoroutines();

				SceneLoader.LoadScene(Blackboard.Instance.GetRandomLevelName(),false,null);
			}
		}
	}

	public void PlayButton()
	{
		if (Singleton<LivesManager>.Instance.livesAvailable > 0) {
			Singleton<LivesManager>.Instance.SpendLive ();
			Play ();

			HideButtons ();
		} else {

			refillPopUp.SetActive (true);
		}
	}

	void Play()
	{

		int numberOfPurchases = Blackboard.Instance.saveData.numberOfPurchases;
		int robotUpgradesInUnlockePlayer = Blackboard.Instance.saveData.robotUpgrades.Count;
		int customizationOnUnlockedPlayer = Blackboard.Instance.saveData.customization.Count;

		if (Blackboard.Instance.hardcodeDifficultyEnabled) {
			Blackboard.Instance.saveData.hardcoreCounter++;
		} else {
			Blackboard.Instance.saveData.casualCounter++;
		}

		Blackboard.Instance.saveData.timesPlayed++;

		enableJumpCutscene = true;
		StartCoroutine(PlayDelayed());
	}

	IEnumerator PlayDelayed()
	{
		(Object.FindObjectOfType(typeof(RotateObject)) as RotateObject).RotateObjectToOriginalPosition(10);

		particleAtractor.SetActive(true);
		robotGetEnergy.SetActive(true);

		SoundManager.Instance.Play2DSound(enrgyIN);
		SoundManager.Instance.Play2DSound(turnOffLightSounds);

		if (LocalizationManager.getInstance().getLanguageLoaded() != "Japanese") 
		{
			SoundManager.Instance.Play2DSound (alarmSound);
		}

		foreach(LensFlare tempFlare in flares)
		{
			tempFlare.color = Color.red;
		}

		cellingLight.color = Color.red;
		cellingLight.intensity = 5;

		GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>().SetBool("MenuStart",true);

		yield return new WaitForSeconds(2.8f);

		camera3D.GetComponent<Animation>().Play("ShakeExplosion");

		GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>().SetBool("MenuStart",false);

		robotParticleCrounch.SetActive(true);

		GetComponent<AudioSource>().Stop();

		foreach(GameObject tempGameObject in arms)
		{
			tempGameObject.GetComponent<Animation>().Stop();
			tempGameObject.GetComponent<Rigidbody>().isKinematic = false;
			tempGameObject.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-1f, 1f), 0, 0) * 100,ForceMode.Impulse);
		}

		SoundManager.Instance.Play2DSound(explosionArmsSound,1,0,0.5f);

		particleAtractor.SetActive(false);

		foreach(GameObject tempGameObject in particlesOnStart)
		{
			tempGameObject.SetActive(true);
		}

		foreach(LensFlare tempFlare in flares)
		{
			tempFlare.gameObject.SetActive(false);
		}

		cellingLight.intensity = 0;

		yield return new WaitForSeconds(0.15f);
		
		foreach(LensFlare tempFlare in flares)
		{
			tempFlare.gameObject.SetActive(true);
		}

		cellingLight.intensity = 6;

		yield return new WaitForSeconds(1.4f);

		Blackboard.Instance.SaveGame();

		SceneLoader.LoadScene(Blackboard.Instance.GetRandomLevelName(),false,null);
	}

	void HideButtons()
	{
		GetComponent<Canvas>().enabled = false;
	}

	public void Music(bool active)
	{
		Blackboard.Instance.SetMusicState(active);
	}

	public void Sound(bool active)
	{
		Blackboard.Instance.SetSoundState(active);
	}

	public void PopUpHandle(bool active)
	{
		popUpActive = active;
	}

	void AssetBundleDownloaded (AssetBundle _bundle)
	{
		SkinsManager.Instance.BundleDownloadedEvent -= AssetBundleDownloaded;
		SkinsManager.Instance.BundleDownloadedStatusChange -= DonloadProgressChange;
		SkinsManager.Instance.BundleDownloadError -= AssetBundleError;

		Debug.Log("ASSET BUNDLE DOWNLOADED: ");

		downloadingPopUp.SetActive(false);
		enableObjects.SetActive(true);
	}

	void AssetBundleError ()
	{
		SkinsManager.Instance.BundleDownloadedEvent -= AssetBundleDownloaded;
		SkinsManager.Instance.BundleDownloadedStatusChange -= DonloadProgressChange;
		SkinsManager.Instance.BundleDownloadError -= AssetBundleError;

		downloadingPopUp.SetActive(false);
		enableObjects.SetActive(true);
	}

	void DonloadProgressChange (float _progress)
	{
		downloadingText.text = (_progress*100f).ToString("000");
	}

	void OnBatteriesChangedCanvas(int _currentAmount, int _newAmount)
	{
		coins.text = _currentAmount.ToString();
	}
    public void androidGGExit()
    {
#if UNITY_ANDROID && !UNITY_EDITOR
    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
    jo.Call("initExit");
#endif
    }

    public void androidGGExit1()
    {
#if UNITY_ANDROID && !UNITY_EDITOR
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("CloseView");
#endif
    }

    public void androidinit1(string  id)
    {
#if UNITY_ANDROID && !UNITY_EDITOR
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("ShowMoreGameView",id);
#endif
    }

    void GGmainexit()
    {
        bool isfreegold = ((GameAnalyticsSDK.GameAnalytics.GGInt == "1") || (GameAnalyticsSDK.GameAnalytics.GGInt == "2") || (GameAnalyticsSDK.GameAnalytics.GGInt == "3"));
        if (isfreegold)
        {

            androidGGinit();

        }



    }

    public void ClosePopUpOnBackButton()
    {
        if (Input.GetKeyDown(KeyCode.Escape) == true)
        {

            androidGGExit();
            GGmainexit();
            androidGGExit1();
        }
    }

    public void ClosePopUpOnBackButton1()
    {
        
        if (Input.GetKeyDown(KeyCode.Escape) == true)
        {
            if (onBackButtonAndroidPessed != null)
                onBackButtonAndroidPessed();
        }

      
    }
}
