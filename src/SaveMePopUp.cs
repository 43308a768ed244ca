/*
 * Shows a draining countdown bar while the popup is enabled and opens the offline or online game
 * over screen when it empties, unless the player taps save-me, which pauses the countdown and
 * hands the popup to GameHudCanvas.WatchVideo.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveMePopUp : MonoBehaviour
{
    public float time = 1.5f;
    public Image bar;
    private float timeR;
    private bool _pause;
    public static SaveMePopUp instance;

    void Awake()
    {
        instance = this;
    }
     public void changePause()
    {
        // Going through OnEnable refills the bar, resets the timer and clears the pause.
        OnEnable();
    }
    public bool pause
    {
        get { return _pause; }
        set { _pause = value; }
    }

    void OnEnable()
    {
        bar.fillAmount = 1;
        timeR = time;
        _pause = false;
    }

    void Update()
    {
        if (!_pause)
        {
            timeR -= Time.deltaTime;
            // Example: with time 1.5, after 0.75 seconds timeR is 0.75 and the bar is half full.
            bar.fillAmount = timeR / time;
        }
        // Checked even while paused; PressSaveMe resets timeR, so a paused popup does not close
        // here.
        if (timeR <= 0)
        {
            GoPreGameOver();
            gameObject.SetActive(false);
        }
    }

    private void GoPreGameOver()
    {
        if (!BravoFacebookManager.IsLogged)
        {
            GameHudCanvas.Instance.OpenGameOverOffline();
        }
        else
        {
            GameHudCanvas.Instance.OpenGameOverOnline();
        }
    }

    public void PressSaveMe()
    {
        _pause = true;
        timeR = time;
        GameHudCanvas.Instance.WatchVideo(gameObject);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("VideoReward:TapVideo:Saveme");
    }
}
