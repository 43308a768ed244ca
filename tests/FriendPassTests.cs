/*
 * Plays a run that passes one friend's score, then checks which friend is shown and saved. The
 * score file is written before the game starts, and the player connects and is taken past the
 * tutorial. A run of more than 8 meters must set up the friend at 8 as the one to pass, and never
 * the one at 100000. After the death and Continue, the save names that friend with its id, and the
 * file holds the run's distance as the new score.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class FriendPassTests
{
    const string Friends = "{\"data\":[{\"score\":100000,\"user\":{\"id\":\"f1\",\"name\":\"Ann\"}},"
        + "{\"score\":8,\"user\":{\"id\":\"f2\",\"name\":\"Bob\"}},"
        + "{\"score\":2,\"user\":{\"id\":\"local-player\",\"name\":\"Player\"}}]}";

    [Fact]
    public void PassingAFriendsMarkIsSavedAsTheLastFriendSurpassed()
    {
        GameAnalyticsSDK.GameAnalytics.GGInt = null;
        using (Run run = new Run())
        {
            // The data folder and score file are put in place before Start, so the game finds
            // these three entries when it begins.
            Directory.CreateDirectory(run.Data);
            File.WriteAllText(Path.Combine(run.Data, "scores.json"), Friends);
            run.Start();
            run.Commands("wait 3", "click Button Facebook Connect", "wait 1");
            Assert.True(string.IsNullOrEmpty(Blackboard.Instance.saveData.lastPlayerSurpassedName));

            run.PastTheTutorial();
            Blackboard.Instance.saveData.batteryCells = 0;
            string log = run.Output("click Button Play", "wait 12");
            Assert.True(GameMode.Instance.GetDistance() > 8f, "distance " + GameMode.Instance.GetDistance());
            Assert.Contains("[FACEBOOK] SETUP FRIEND PROFILE: Bob", log);
            Assert.DoesNotContain("SETUP FRIEND PROFILE: Ann", log);

            run.Commands("key Space", "wait 10", "click Button Continue", "wait 1");
            Assert.Equal("Bob", Blackboard.Instance.saveData.lastPlayerSurpassedName);
            Assert.Equal("f2", Blackboard.Instance.saveData.lastPlayerSurpassedID);
            Assert.Contains("\"score\": " + (int)GameMode.Instance.GetDistance(), File.ReadAllText(Path.Combine(run.Data, "scores.json")));
        }
    }
}
