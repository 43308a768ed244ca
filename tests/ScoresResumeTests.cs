// The end-of-run summary before the game over, signed in: the gap from the best record to the next
// friend ahead (DeathTests has the run's distance shown when signed out).
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScoresResumeTests
{
    static string Shown(Run run, string path)
    {
        return run.Output("show").Split('\n').First(l => l.Contains(path + ":")).Split(':').Last().Trim();
    }

    /// <summary>Meters with one decimal, cut rather than rounded.</summary>
    static string Meters(float meters)
    {
        string text = meters.ToString();
        return text.Contains(".") ? text.Substring(0, text.IndexOf(".") + 2) : text;
    }

    [Fact]
    public void SignedInItShowsTheGapFromTheBestRecordToTheNextFriend()
    {
        GameAnalyticsSDK.GameAnalytics.GGInt = null;
        using (Run run = Summary(new[] { Row("f1", 5000), Row("local-player", 2) }))
        {
            float best = Blackboard.Instance.saveData.bestRecord;
            Assert.True(best > 0f);
            Assert.Equal(Meters(5000 - best), Shown(run, "/PreGameOverOnline/CurrentDistance"));
        }
    }

    static string Row(string id, int score) { return "{\"score\":" + score + ",\"user\":{\"id\":\"" + id + "\",\"name\":\"" + id + "\"}}"; }

    /// <summary>Signed in with these board rows, a run to its end with this best record (none: as the board leaves it).</summary>
    static Run Summary(string[] rows, float best = -1f)
    {
        Run run = new Run();
        Directory.CreateDirectory(run.Data);
        File.WriteAllText(Path.Combine(run.Data, "scores.json"), "{\"data\":[" + string.Join(",", rows) + "]}");
        run.Start();
        run.Commands("wait 3", "click Button Facebook Connect", "wait 1");
        run.Running();
        if (best >= 0f) Blackboard.Instance.saveData.bestRecord = best;
        run.Commands("key Space", "wait 10", "frames 30");
        return run;
    }

    [Fact]
    public void WithNoFriendAheadAndThePlayerOffTheBoardTheSummarySaysFirst()
    {
        GameAnalyticsSDK.GameAnalytics.GGInt = null;
        using (Run run = Summary(new[] { Row("f1", 50), Row("f2", 40) }, 1000f))
        {
            Assert.Equal("You are the first!", Shown(run, "/PreGameOverOnline/CurrentDistance"));
            Assert.DoesNotContain("Exception", run.Log);
        }
    }

    [Fact]
    public void PastTheTwentyFifthFriendTheFriendJustBelowThePlayerIsSaved()
    {
        GameAnalyticsSDK.GameAnalytics.GGInt = null;
        string[] rows = Enumerable.Range(0, 24).Select(i => Row("a" + i, 10000 + i))
            .Concat(new[] { Row("local-player", 5000) })
            .Concat(Enumerable.Range(0, 6).Select(i => Row("b" + i, 600 - 100 * i))).ToArray();
        using (Run run = Summary(rows))
        {
            Assert.Equal(5000f, Blackboard.Instance.saveData.bestRecord);
            Assert.Equal("b0", Blackboard.Instance.saveData.lastPlayerSurpassedID);
        }
    }
}
