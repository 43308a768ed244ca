using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdRewardTests
{
    /// <summary>The level up's Fyber double-coins handler (WatchVideoLevelUp11, which no button of
    /// the scene calls) is tried on the panel alone, at the end of a run.</summary>
    [Fact]
    public void TheDoubleCoinsVideoPaysTheRunsCoinsAgain()
    {
        GameAnalytics.Recorded.Clear();
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3");
            Blackboard.Instance.saveData.showTutorialsaved = false;
            Blackboard.Instance.saveData.extraPowerUp = new System.Collections.Generic.Dictionary<string, float>();
            run.Commands("click Button Play", "wait 5");
            GameMode.Instance.TotalEarnedPoweritems = 40;
            int coins = Blackboard.Instance.saveData.batteryCells;

            GameObject go = new GameObject("GameOverLevelUp");
            go.SetActive(false);
            PopUpController popUp = go.AddComponent<PopUpController>();
            popUp.anim = go.AddComponent<Animator>();
            GameOverLevelUpCanvas panel = go.AddComponent<GameOverLevelUpCanvas>();
            panel.loadingVideoPupUp = new GameObject("LoadingVideo");
            panel.coinsEarned = new GameObject("CoinsEarned").AddComponent<Text>();
            GameObject button = new GameObject("Button DoubleCoins");

            panel.WatchVideoLevelUp11(button);
            string log = run.Output("frames 3");
            Assert.Contains("REWARDED_VIDEO watched to the end", log);
            Assert.Equal(coins + 40, Blackboard.Instance.saveData.batteryCells);
            Assert.Equal(80, GameMode.Instance.TotalEarnedPoweritems);
            Assert.Contains("design VideoReward:GetDoubleCoins:DoubleCoins", GameAnalytics.Recorded);
            Assert.False(panel.loadingVideoPupUp.activeSelf);
        }
    }
}
