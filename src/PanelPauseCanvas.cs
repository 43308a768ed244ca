/*
 * Pause screen for a run. Open fills the coin, distance and best-distance labels from GameMode and
 * the save data, then shows the panel and freezes the game with Time.timeScale 0. It also relabels
 * child texts and may call into the Android activity. While enabled, the panel keeps the coin
 * label in step with battery-bank change events. Close only hides the panel and sets the resume
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;
using UnityEngine.Events;


public class PanelPauseCanvas : MonoBehaviour
{

    /// <summary>
    /// Set in Start, so it stays null until the panel's first Start has run.
    /// </summary>
    public static PanelPauseCanvas instance = null;

    public Text          timerText;
    public Text          moneyInfo;
    public Text          metersInfo;
    public Text          bestMeters;
    public Image         background;
    public Image         buttonPause;
    public Text          canvasNumber;
 
    private bool          _countDownActivated;
    private float         _currentTime;
    private bool          _resumeGame = true;
    private float         _timeToStart = 3f;
    private float         _divisor = Mathf.Pow(10, 6);

    private void OnEnable()
    {
        Blackboard.Instance.saveData.onBatteryBankChangedEvent += HandlerOnBatteryBankChangedEvent;
    }

    private void OnDisable()
    {
        Blackboard.Instance.saveData.onBatteryBankChangedEvent -= HandlerOnBatteryBankChangedEvent;
    }

    private void Start()
    {
        instance = this;              
        _currentTime = _timeToStart;
    }

   

    private void Update()
    {

    }

    public void Open()
    {  
        moneyInfo.text = GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Total).ToString();

        // Distance is floored and the record rounded before they are compared, so both labels show
        // whole numbers.
        float digitDistance = Mathf.Floor(GameMode.Instance.GetDistance());
        float bestRecord = Mathf.Round(Blackboard.Instance.saveData.bestRecord);
        string digitDistanceText = digitDistance.ToString();
        string bestRecordText = bestRecord.ToString();
        metersInfo.text = digitDistanceText;

        // The best label shows the larger value: a record of 120 with a run of 150 shows 150, and
        // a record of 200 with a run of 150 shows 200.
        bestMeters.text = bestRecord > digitDistance ? bestRecordText : digitDistanceText;

        gameObject.SetActive(true);
        _resumeGame = false;
        timerText.text = "PAUSED";
        Time.timeScale = 0;
        GameHud.Instance.DisableAllPasiveArrows();

        // Alpha zero hides the countdown number while the game is paused.
        canvasNumber.color = new Color(0, 0, 0, 0);
        ChangePauseUI();
        GGpause();
    }

    public void androidGGinit()
    {
        GameAnalytics.GGIsReward = false;
        // Reaches the current Android activity through UnityPlayer and invokes its GGinit method,
        // so this needs an Android player.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("GGinit");
    }

    void GGpause()
    {
        // The activity call happens only when GameAnalytics.GGInt is one of three string values.
        bool showPasue = GameAnalytics.GGInt == "1" || GameAnalytics.GGInt == "2" || GameAnalytics.GGInt == "3";
        if (showPasue)
        {
                androidGGinit();
        }
    }

    void ChangePauseUI()
    {
        // Runs after SetActive(true) in Open because this overload skips inactive objects, and the
        // list includes this object's own Transform. Each Text that matches one of five fixed
        // English labels is rewritten to a fixed replacement, and every visited object is logged.
        Transform[] allChildren = transform.GetComponentsInChildren<Transform>();
        int i = 0;
        while (i < allChildren.Length)
        {
            Debug.Log("下载界面"+allChildren[i].name+i);
            if (allChildren[i].GetComponent<Text>() != null)
            {
                Debug.Log("文本" + allChildren[i].GetComponent<Text>().text);
                if (allChildren[i].GetComponent<Text>().text == "Actual coins earned")
                {
                    allChildren[i].GetComponent<Text>().text = "已搜集的金币";
                }
                if (allChildren[i].GetComponent<Text>().text == "Distance Run")
                {
                    allChildren[i].GetComponent<Text>().text = "里程数";
                }
                if (allChildren[i].GetComponent<Text>().text == "Best Distance")
                {
                    allChildren[i].GetComponent<Text>().text = "最高纪录";
                }
                if (allChildren[i].GetComponent<Text>().text == "RESUME")
                {
                    allChildren[i].GetComponent<Text>().text = "继续";
                }
                if (allChildren[i].GetComponent<Text>().text == "PAUSE")
                {
                    allChildren[i].GetComponent<Text>().text = "暂停";
                } 
            }
            i++;
        }
    }

    public void Close()
    {
        _resumeGame = true;
        gameObject.SetActive(false);
    }

    private void HandlerOnBatteryBankChangedEvent(int _currentBatteryBank, int _quantity)
    {
        // Shows the new bank total; the change quantity is not used.
        moneyInfo.text = _currentBatteryBank.ToString();
    }
}
