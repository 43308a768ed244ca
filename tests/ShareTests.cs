using System.IO;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

public class ShareTests
{
    static Run SignedInRun()
    {
        GameAnalytics.Recorded.Clear();
        Run run = new Run().Start();
        run.Commands("wait 3", "click Button Facebook Connect", "wait 1");
        return run;
    }

    /// <summary>A run under way, then the game over's share panel opened.</summary>
    static GameOverLeaderboardPanel OpenSharePanel(Run run)
    {
        Blackboard.Instance.saveData.showTutorialsaved = false;
        Blackboard.Instance.saveData.extraPowerUp = new System.Collections.Generic.Dictionary<string, float>();
        run.Commands("click Button Play", "wait 8");
        GameOverLeaderboardPanel panel = Host.SharePanel.Build(new GameObject("GameOverHud"));
        panel.Open();
        run.Commands("frames 2");
        return panel;
    }

    [Fact]
    public void SharingTheScoreHandsItsLocalizedTextToTheDialogAndTheRewardPaysOnce()
    {
        using (Run run = SignedInRun())
        {
            GameOverLeaderboardPanel panel = OpenSharePanel(run);
            Assert.StartsWith("I ran ", panel.postScores.postMessageSetInCode);
            Assert.EndsWith(" meters! Can you beat me?", panel.postScores.postMessageSetInCode);
            // The Everyplay manager turns itself off per device, so its share button is hidden.
            Assert.False(BravoEveryplayManager.Instance.enableEveryplay);
            Assert.False(panel.everyPlayButton.gameObject.activeSelf);
            int coins = Blackboard.Instance.saveData.batteryCells;

            string log = run.Output("click Button Post Scores", "frames 2");
            Assert.Contains("[Facebook stand-in] share dialog:", log);
            Assert.Contains(panel.postScores.postMessageSetInCode, log);
            Assert.Contains("\"title\":\"My best run\"", log);
            Assert.Equal(coins + 50, Blackboard.Instance.saveData.batteryCells);
            Assert.True(PlayerPrefs.HasKey(Host.SharePanel.RewardId));
            Assert.False(panel.reward.gameObject.activeSelf);

            // Sharing again pays nothing more, nor does a new panel's reward offer itself.
            run.Commands("click Button Post Scores", "frames 2");
            Assert.Equal(coins + 50, Blackboard.Instance.saveData.batteryCells);
            GameOverLeaderboardPanel again = Host.SharePanel.Build(new GameObject("GameOverHud2"));
            again.Open();
            run.Commands("frames 2");
            Assert.False(again.reward.gameObject.activeSelf);
        }
    }

    [Fact]
    public void WithoutASessionThePostButtonHidesItself()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3");
            GameOverLeaderboardPanel panel = OpenSharePanel(run);
            Assert.False(panel.postScores.gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheLeaderboardsInviteButtonOpensTheInviteDialog()
    {
        using (Run run = SignedInRun())
        {
            string log = run.Output("click Button Invite", "frames 2");
            Assert.Contains("[Facebook stand-in] app invite dialog:", log);
        }
    }
}
