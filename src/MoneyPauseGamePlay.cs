/*
 * Runs the in-game money counter and the pause-and-resume flow. Each frame Update shows the run's
 * relative power items plus the saved battery cells, and the P key opens or closes the pause
 * popup. While a resume is pending, Update calls CountDownTimer, which counts _timeToStart seconds
 * on unscaled time, shows the remaining time and fades the background. When the count ends it sets
 * Time.timeScale to 1 and hides the overlay.
 */
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;

public class MoneyPauseGamePlay : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened instance.
    /// </summary>
    public static MoneyPauseGamePlay instance;
    public Text coinsText;
    public Text cardText;
    public GameObject cont3, cont4;
    public PanelPauseCanvas popUpPause;
    public Text timerText;
    public Text moneyInfo;
    public Text metersInfo;
    public Text bestMeters;
    public Image background;
    public Image buttonPause;
    
    private bool _resumeGame = false;
    private bool _countDownActivated = false;
    private float _currentTime = 0;
    private float _backgroundAlfa;
    public bool isPlaying = true;
    private float _timeToStart = 3f;
    private bool _activeCounter = true;

    private void Awake()
    {
        instance = this;
        Blackboard.Instance.saveData.onBatteryBankChangedEvent += HandlerOnBatteryBankChangedEvent;
    }

    void OnEnable()
    {
        GameMode.Instance.onAddSecretBox += HandlerOnCardPicked;
        // More than three boxes in the run swaps cont3 for cont4; nothing here swaps them back.
        if (GameMode.Instance.maxBoxInGame > 3)
        {
            cont3.SetActive(false);
            cont4.SetActive(true);
        }
    }

    void OnDisable()
    {
        GameMode.Instance.onAddSecretBox -= HandlerOnCardPicked;
        Blackboard.Instance.saveData.onBatteryBankChangedEvent -= HandlerOnBatteryBankChangedEvent; 
    }
    
    void Start()
    {
        _currentTime = _timeToStart;
        _backgroundAlfa = background.color.a;
        if (Blackboard.Instance.saveData.firstTimeGamePlay)
        {
            buttonPause.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Recomputed every frame, so it overwrites whatever the battery event handler wrote.
        coinsText.text = (GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative) +
                         Blackboard.Instance.saveData.batteryCells).ToString();
        if (Input.GetKeyDown(KeyCode.P))
        {
            if (!popUpPause.gameObject.activeInHierarchy)
            {
                popUpPause.Open();
            }
            else
            {
                // Closing with P also starts the resume countdown.
                popUpPause.Close();
                _resumeGame = true;
                isPlaying = true;
            }
        }
        
        if (_resumeGame)
        {
            Debug.LogWarning("ACTIVANDO PAUSA");
            CountDownTimer();
        }
    }
    
    private void HandlerOnCardPicked(int cont)
    {
    }

    private void HandlerOnBatteryBankChangedEvent(int _currentBatteryBank, int _quantity) {
        coinsText.text = _currentBatteryBank.ToString();
        
    }

    public void CountDownTimer()
    {
        _countDownActivated = true;

        if (_countDownActivated)
        {
            buttonPause.raycastTarget = false;
            _countDownActivated = false;
            timerText.gameObject.SetActive(true);
        }
        timerText.text = GetFloatFormated(_currentTime).ToString();
        var alpha = background.color.a;
        background.color = (Color32) new Color(background.color.r, background.color.g, background.color.b, alpha-(Time.deltaTime*10));
        
        // With _timeToStart 3 the display runs 3, 2.9 and so on, ending on the first frame at 0 or
        // below, when the timer resets to 3 for the next pause.
        if (_currentTime <= 0)
        {
            Time.timeScale = 1f;
            _resumeGame = false;
            isPlaying = false;
            _currentTime = _timeToStart;
            buttonPause.raycastTarget = true;
            background.color = (Color32) new Color(background.color.r, background.color.g, background.color.b, 255f);
            timerText.gameObject.SetActive(false);
            background.gameObject.SetActive(false);
        }
        
        // Unscaled time keeps the countdown running even when Time.timeScale is 0.
        _currentTime -= Time.unscaledDeltaTime;
    }
    
    private string GetFloatFormated(float _float)
    {
        // Truncates rather than rounds to one decimal: 2.87 becomes "2.8", and a whole value such
        // as 3 stays "3".
        var timeText = _float.ToString();
        if (timeText.Contains("."))
            timeText = timeText.Substring(0, timeText.IndexOf(".") + 2);
        return timeText;
    }

    public void ActiveResumeGame()
    {
        // The flag flips on every call, so only every second call starts the countdown; every call
        // restores the background's original alpha.
        _activeCounter = !_activeCounter;
        background.gameObject.SetActive(true);
        background.color = new Color(background.color.r, background.color.g, background.color.b, _backgroundAlfa);
        
        if(_activeCounter)
        {
            _resumeGame = true;
            isPlaying = true;
            GameAnalytics.NewDesignEvent("Game:Resume");
        }
    }
}
