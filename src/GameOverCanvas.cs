/*
 * Whenever the canvas is enabled, logs a "Game:End" design event, shows the render panel and opens
 * one of two popups.
 */
using GameAnalyticsSDK;
using UnityEngine;

public class GameOverCanvas : MonoBehaviour
{
    public PopUpController Cards;
    public PopUpController LevelUp;
    public GameObject renderPanel;

    private void OnEnable()
    {
        GameAnalytics.NewDesignEvent("Game:End");
        renderPanel.SetActive(true);

        // Cards opens when at least one box was picked; a count of zero or less opens LevelUp
        // instead.
        if (GameMode.Instance.GetBoxPicked() > 0)
        {
            Cards.Open();
        }
        else
        {
            LevelUp.Open();
        }
    }
}
