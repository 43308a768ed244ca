using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

public class ServicesTests
{
    static Run NewRun(string scores = null)
    {
        GameAnalytics.Recorded.Clear();
        LocalNotification.Recorded.Clear();
        LocalNotification.Pending.Clear();
        Run run = new Run();
        if (scores != null)
        {
            Directory.CreateDirectory(run.Data);
            File.WriteAllText(Path.Combine(run.Data, "scores.json"), scores);
        }
        return run.Start();
    }

    const string Friends = "{\"data\":[{\"score\":500,\"user\":{\"id\":\"f1\",\"name\":\"Ann\"}},"
        + "{\"score\":50,\"user\":{\"id\":\"f2\",\"name\":\"Bob\"}},"
        + "{\"score\":120,\"user\":{\"id\":\"local-player\",\"name\":\"Player\"}}]}";

    static bool Active(string path) { GameObject go = GameObject.Find(path); return go != null && go.activeInHierarchy; }

    [Fact]
    public void TheFacebookButtonSignsInPaysOnceAndSignOutTurnsTheButtonsOff()
    {
        using (Run run = NewRun())
        {
            run.Commands("wait 3");
            Assert.False(Active("Canvas/Content/FacebookScores"));
            run.Commands("click Button Facebook Connect", "wait 1");

            Assert.True(BravoFacebookManager.IsLogged && BravoFacebookManager.AllInfoReady);
            Assert.Equal(300, Blackboard.Instance.saveData.batteryCells);
            Assert.False(Blackboard.Instance.saveData.firsTimeLogFacebook);
            Assert.Equal(1f, BravoMissionManager.Instance.SavedData.missions["FACEBOOK_LOGIN"].currentValue);
            Assert.True(Active("Canvas/Content/FacebookScores/Button Invite"));
            Assert.False(Active("Canvas/Content/Button Facebook Connect"));

            run.Commands("click Button Facebook Disconect", "wait 1");
            Assert.False(BravoFacebookManager.IsLogged);
            Assert.False(Active("Canvas/Content/FacebookScores"));
            Assert.True(Active("Canvas/Content/Button Facebook Connect"));

            // A second sign-in pays nothing more.
            run.Commands("click Button Facebook Connect", "wait 1");
            Assert.True(BravoFacebookManager.AllInfoReady);
            Assert.Equal(300, Blackboard.Instance.saveData.batteryCells);
        }
    }

    [Fact]
    public void TheSessionLastsToTheNextStart()
    {
        using (Run run = NewRun())
        {
            run.Commands("wait 3", "click Button Facebook Connect", "wait 1");
            NewRunOn(run.Data);
            run.Commands("wait 3");
            Assert.True(BravoFacebookManager.AllInfoReady);
            Assert.True(Active("Canvas/Content/FacebookScores"));
            Assert.False(Active("Canvas/Content/Button Facebook Connect"));
        }
    }

    /// <summary>Starts again on the same data folder, as a new process would.</summary>
    static Run NewRunOn(string data)
    {
        Host.Program.Start(data, 1, false);
        return null;
    }

    [Fact]
    public void TheLeaderboardListsFriendsWithThePlayersRankAndSavesTheFriendJustBelow()
    {
        using (Run run = NewRun(Friends))
        {
            string shown = run.Output("wait 3", "click Button Facebook Connect", "wait 1", "show");
            Assert.Contains("FacebookScores/Row1/Position: 1 Ann", shown);
            Assert.Contains("FacebookScores/Row2/Position: 2 Player", shown);
            Assert.Contains("FacebookScores/Row3/Position: 3 Bob", shown);
            Assert.Contains("FacebookScores/Row3/Score: 50", shown);
            Assert.Equal("f2", Blackboard.Instance.saveData.lastPlayerSurpassedID);
            Assert.Equal("Bob", Blackboard.Instance.saveData.lastPlayerSurpassedName);
            // The player's score on the board above the saved best becomes the best.
            Assert.Equal(120f, Blackboard.Instance.saveData.bestRecord);
        }
    }

    [Fact]
    public void DuringARunAFriendsMarkerIsSetUpWhenTheirScoreIsReached()
    {
        using (Run run = NewRun(Friends))
        {
            run.Commands("wait 3", "click Button Facebook Connect", "wait 1");
            Blackboard.Instance.saveData.showTutorialsaved = false;
            Blackboard.Instance.saveData.extraPowerUp = new System.Collections.Generic.Dictionary<string, float>();
            string log = run.Output("click Button Play", "wait 30");
            Assert.Contains("[FACEBOOK] Scores loaded: 3", log);
            Assert.Contains("[FACEBOOK] SETUP FRIEND PROFILE: Bob", log);
            Assert.Contains("[FACEBOOK] Picture ready for friend mark: Bob", log);
        }
    }

    [Fact]
    public void ANewBestIsPostedAndTheBoardRefreshed()
    {
        using (Run run = NewRun(Friends))
        {
            run.Commands("wait 3", "click Button Facebook Connect", "wait 1");
            FacebookScoresCanvas board = GameObject.Find("Canvas/Content/FacebookScores").GetComponent<FacebookScoresCanvas>();
            board.PostFacebookScores(700);
            run.Commands("wait 1");
            Assert.Contains("\"score\": 700", File.ReadAllText(Path.Combine(run.Data, "scores.json")));
            Assert.Equal("1 Player", GameObject.Find("Canvas/Content/FacebookScores/Row1/Position").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("Ann", Blackboard.Instance.saveData.lastPlayerSurpassedName);
            Assert.Equal(700f, Blackboard.Instance.saveData.bestRecord);
        }
    }

    [Fact]
    public void WithoutASessionNoScoreIsPosted()
    {
        using (Run run = NewRun(Friends))
        {
            run.Commands("wait 3");
            GameObject.Find("Canvas/Content").GetComponentsInChildren<FacebookScoresCanvas>(true).Single().PostFacebookScores(700);
            run.Commands("wait 1");
            Assert.DoesNotContain("700", File.ReadAllText(Path.Combine(run.Data, "scores.json")));
        }
    }

    [Fact]
    public void TheRefillButtonGivesALife()
    {
        using (Run run = NewRun())
        {
            run.Commands("wait 3");
            PlayerPrefs.SetInt("Lives", 0);
            PlayerPrefs.SetInt("LivesSaveTimestamp", Singleton<LivesManager>.Instance.ConvertToUnixTimestamp(DateTime.Now));
            run.Commands("click Button Play", "wait 1", "click buttonGet", "wait 1");
            Assert.Equal(1, PlayerPrefs.GetInt("Lives"));
        }
    }

    [Fact]
    public void TheRefillVideoReachesItsRewardThroughTheAdPlugIn()
    {
        using (Run run = NewRun())
        {
            run.Commands("wait 3");
            PlayerPrefs.SetInt("Lives", 0);
            PlayerPrefs.SetInt("LivesSaveTimestamp", Singleton<LivesManager>.Instance.ConvertToUnixTimestamp(DateTime.Now));
            run.Commands("click Button Play", "wait 1");
            GameObject popUp = GameObject.Find("Canvas/RefillPopUp");
            popUp.GetComponent<RefillPopUp>().WatchVideoRefill11(GameObject.Find("Canvas/RefillPopUp/buttonGet"));
            string log = run.Output("wait 1");
            Assert.Contains("REWARDED_VIDEO watched to the end", log);
            Assert.Equal(1, PlayerPrefs.GetInt("Lives"));
            Assert.Contains("design VideoReward:GetRefill:Refill", GameAnalytics.Recorded);
            Assert.False(popUp.activeSelf);
        }
    }

    [Fact]
    public void GoingToTheBackgroundWithLivesMissingSchedulesTheRefillNotification()
    {
        using (Run run = NewRun())
        {
            run.Commands("wait 3");
            PlayerPrefs.SetInt("Lives", 3);
            PlayerPrefs.SetInt("LivesSaveTimestamp", Singleton<LivesManager>.Instance.ConvertToUnixTimestamp(DateTime.Now));
            int seconds = Singleton<LivesManager>.Instance.SecondsToFullLives();
            Assert.True(seconds > 0);

            run.Commands("background");
            LocalNotification.Scheduled n = LocalNotification.Pending[1];
            Assert.Equal("RunBot energy refilled!", n.message);
            Assert.InRange(n.delaySeconds, seconds - 2, seconds);

            run.Commands("foreground");
            Assert.Empty(LocalNotification.Pending);
            Assert.Equal("cancel 1", LocalNotification.Recorded.Last());
        }
    }

    [Fact]
    public void TheFirstStartSendsSessionFirstOnceAndPlaySendsStartAndEnd()
    {
        using (Run run = NewRun())
        {
            run.Commands("wait 3");
            Assert.Equal(new[] { "design Session:Start", "design Session:First" }, GameAnalytics.Recorded.Take(2));
            Assert.Equal(1, PlayerPrefs.GetInt("HasPlayed"));
            run.Commands("click Toggle Music", "quit");
            Assert.Contains(GameAnalytics.Recorded, e => e.StartsWith("design Session:End "));

            GameAnalytics.Recorded.Clear();
            NewRunOn(run.Data);
            run.Commands("wait 3");
            Assert.Contains("design Session:Start", GameAnalytics.Recorded);
            Assert.DoesNotContain("design Session:First", GameAnalytics.Recorded);
        }
    }

    [Fact]
    public void TheLeaderboardsInviteButtonOpensTheInviteDialog()
    {
        using (Run run = NewRun())
        {
            string log = run.Output("wait 3", "click Button Facebook Connect", "wait 1", "click Button Invite", "frames 2");
            Assert.Contains("[Facebook stand-in] app invite dialog:", log);
        }
    }

    [Fact]
    public void SigningInSendsItsDesignEvents()
    {
        using (Run run = NewRun())
        {
            run.Commands("wait 3", "click Button Facebook Connect", "wait 1", "click Button Facebook Disconect");
            Assert.Contains("design Facebook:Button:menu", GameAnalytics.Recorded);
            Assert.Contains("dimension01 Facebook", GameAnalytics.Recorded);
            Assert.Contains("design Facebook:Login", GameAnalytics.Recorded);
            Assert.Contains("design Facebook:Logoff", GameAnalytics.Recorded);
        }
    }
}
