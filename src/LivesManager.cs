/*
 * Keeps the player's lives and refills them over time, storing the count, the maximum and the time
 * of the last save in PlayerPrefs. Nothing ticks: every read of livesAvailable recomputes the
 * count as the saved count plus one life per secondsToEarnALife elapsed since the saved stamp,
 * capped at maxLives. Spending, refilling and raising the maximum all save a new stamp, so elapsed
 * time counts again from that moment.
 */
using System;
using UnityEngine;

public class LivesManager : Singleton<LivesManager>
{
    private int _livesAvailable=0;

    public int livesAvailable
    {
        get
        {
            SecondsToNextLive();
            return _livesAvailable;
        }
    }

    /// <summary>
    /// maxLives is static, so MoreLives changes it for every reader; Start restores it from
    /// PlayerPrefs.
    /// </summary>
    public static int secondsToEarnALife= 600; // 10 minutes
    public static int maxLives = 5;

    private void Start()
    {
        RestoreFromPlayerPrefs();
    }

    /// <summary>
    /// With 0 lives it returns false and changes nothing; otherwise it decrements the freshly
    /// computed count and saves.
    /// </summary>
    public bool SpendLive()
    {
        bool success = false;
        if (livesAvailable > 0)
        {
            _livesAvailable--;
            SaveToPlayerPrefs();
            success = true;

            Debug.Log("[LevesManager] Vida gastada.");
        }
	
        return success;
    }

    private void Update()
    {        
    }

    public void AddLive()
    {
        Debug.Log("[LevesManager] Agregando vida.");

        // Raises only the saved count by one, capped at maxLives. The stamp is untouched, so the
        // next read adds the new life.
        PlayerPrefs.SetInt("Lives", Mathf.Min(PlayerPrefs.GetInt("Lives") + 1, LivesManager.maxLives));
    }

    public void Refill()
    {
        _livesAvailable = maxLives;
        SaveToPlayerPrefs();
    }

    public void MoreLives()
    {
        maxLives ++;
        Refill();
    }

    //returns seconds to the next live
    public int SecondsToNextLive(){
        // With no saved count lives are full, and with no saved stamp the stamp is now, so a first
        // run reports full lives and 0 seconds.
        int livesAvailableBeforeCalculation = PlayerPrefs.GetInt("Lives", maxLives);

        int now = ConvertToUnixTimestamp(DateTime.Now);
        int lastSaveStamp = PlayerPrefs.GetInt("LivesSaveTimestamp", now);
        
        int seconds_difference = now - lastSaveStamp;
        // Integer division drops any partial period.
        int earnedlives_in_this_period = seconds_difference / secondsToEarnALife;

        _livesAvailable = Mathf.Min(maxLives, livesAvailableBeforeCalculation + earnedlives_in_this_period);

        int toReturn = 0;
        if(_livesAvailable < maxLives)
        {
            int missingLives = maxLives - livesAvailableBeforeCalculation;
            int totalSecondsNeededToGetAll = missingLives * secondsToEarnALife;
            // Example: with 3 saved lives after 700 seconds, one life is earned, making 4. Missing
            // lives are 2, so (1200 - 700) % 600 gives 500 seconds to the next life.
            toReturn = (totalSecondsNeededToGetAll - seconds_difference)% secondsToEarnALife;
        }
        else
        {
            // Once full, the saved count is set to the maximum so later reads stay full.
            PlayerPrefs.SetInt("Lives", maxLives);
        }

        return toReturn;
    }


    public int SecondsToFullLives(){
        //SecondsToNextLive Update the amount of lives available to me.
        int aux=SecondsToNextLive();
        // Adds a full period for each missing life after the next one: 3 lives with 200 seconds to
        // the next gives 200 + 600 = 800.
        int timeLeftbefore = aux + Mathf.Max(0 ,(maxLives - _livesAvailable -1) * secondsToEarnALife);
        return timeLeftbefore;
    }    


    private void SaveToPlayerPrefs()
    {
        PlayerPrefs.SetInt("MaxLives", maxLives);
        PlayerPrefs.SetInt("Lives", _livesAvailable);
        PlayerPrefs.SetInt("LivesSaveTimestamp", ConvertToUnixTimestamp(DateTime.Now));
    }

    private void RestoreFromPlayerPrefs()
    {
        if (PlayerPrefs.HasKey("MaxLives"))
        {
            maxLives = PlayerPrefs.GetInt("MaxLives");
        }

        if (PlayerPrefs.HasKey("Lives"))
        {
            _livesAvailable = PlayerPrefs.GetInt("Lives");
        }
        else
        {
            _livesAvailable = maxLives;
        }        
    }

    public int ConvertToUnixTimestamp(DateTime date)
    {
        DateTime origin = new DateTime(2014, 1, 1, 0, 0, 0, 0);
        // Seconds since a fixed origin, in UTC, cut to int. Only differences between two stamps
        // are used, so the origin only needs to stay the same.
        return (int) (date.ToUniversalTime() - origin).TotalSeconds;
    }
}
