/*
 * Shows the lives bar, the lives count and an mm:ss countdown to the next life. A coroutine polls
 * LivesManager once per second while the object is enabled and ends when lives are full.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Lives : MonoBehaviour
{
	public Image bar;
	public Text numLivesText;
	public Text countdownText;
	
    void Start()
    {
        countdownText.text = string.Empty;
    }

    void OnEnable()
    {
        // The coroutine is started by name so OnDisable can stop it by the same name; re-enabling
        // the object starts a fresh loop.
        StartCoroutine("UpdateLives");
    }

    void OnDisable()
    {
        StopCoroutine("UpdateLives");
    }

    IEnumerator UpdateLives()
    {
        while (true)
        {
            int secondsLeft = LivesManager.Instance.SecondsToNextLive();
            
            // The loop ends only when no wait remains and lives are at the maximum, leaving a full
            // bar and a blank countdown.
            if (secondsLeft == 0 && LivesManager.Instance.livesAvailable == LivesManager.maxLives)
            {
                countdownText.text = string.Empty;
                UpdateBar();
                break;
            }

            // 125 seconds left gives "02:05".
            string minutes = (secondsLeft / 60).ToString("D2");
            string seconds = (secondsLeft % 60).ToString("D2");
            countdownText.text = minutes + ":" + seconds;
            
            UpdateBar();

            yield return new WaitForSeconds(1f);
        }
        
    }

    void UpdateBar(){
        // The fill is the fraction of the maximum: 3 of 5 lives gives 0.6.
        bar.fillAmount = ((float)LivesManager.Instance.livesAvailable / (float)LivesManager.maxLives);
    	numLivesText.text = LivesManager.Instance.livesAvailable + "/" + LivesManager.maxLives;
    }
}
