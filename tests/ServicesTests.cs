/*
 * Covers the game's outside services as the host records them: Facebook sign-in, sign-out and its
 * reward, the friends' leaderboard read from a scores.json in the data folder, the lives-refill
 * notification on going to the background, and the analytics session events. NewRun clears the
 * static GameAnalytics and LocalNotification recorders before each start, so each test sees only
 * its own events. The tests then assert on those lists, on the Blackboard save data and on which
 * menu objects are active.
 */
using System;
using System.IO;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

public class ServicesTests
{
    /// <summary>
    /// The recorders are static and outlive a Run, so they are emptied first; the scores file has
    /// to be written before Start and its folder created here, since Run only names the data path.
    /// </summary>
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

    /// <summary>
    /// The player's 120 lies between Ann's 500 and Bob's 50, so Bob is the friend just below.
    /// </summary>
    const string Friends = "{\"data\":[{\"score\":500,\"user\":{\"id\":\"f1\",\"name\":\"Ann\"}},"
        + "{\"score\":50,\"user\":{\"id\":\"f2\",\"name\":\"Bob\"}},"
        + "{\"score\":120,\"user\":{\"id\":\"local-player\",\"name\":\"Player\"}}]}";

    /// <summary>
    /// False when the object is missing or inactive in the hierarchy.
    /// </summary>
    static bool Active(string path) { GameObject go = GameObject.Find(path); return go != null && go.activeInHierarchy; }

    [Fact]
    public void TheFacebookButtonSignsInPaysOnceSendsItsEventsAndSignOutTurnsTheButtonsOff()
    {
        using (Run run = NewRun())
        {
            run.Commands("wait 3");
            Assert.False(Active("Canvas/Content/FacebookScores"));
            run.Commands("click Button Facebook Connect", "wait 1");

            Assert.True(BravoFacebookManager.IsLogged && BravoFacebookManager.AllInfoReady);
            // The first sign-in pays 300 battery cells.
            Assert.Equal(300, Blackboard.Instance.saveData.batteryCells);
            Assert.False(Blackboard.Instance.saveData.firsTimeLogFacebook);
            Assert.Equal(1f, BravoMissionManager.Instance.SavedData.missions["FACEBOOK_LOGIN"].currentValue);
            Assert.True(Active("Canvas/Content/FacebookScores/Button Invite"));
            Assert.False(Active("Canvas/Content/Button Facebook Connect"));

            run.Commands("click Button Facebook Disconect", "wait 1");
            Assert.False(BravoFacebookManager.IsLogged);
            Assert.False(Active("Canvas/Content/FacebookScores"));
            Assert.True(Active("Canvas/Content/Button Facebook Connect"));
            Assert.Contains("design Facebook:Button:menu", GameAnalytics.Recorded);
            Assert.Contains("dimension01 Facebook", GameAnalytics.Recorded);
            Assert.Contains("design Facebook:Login", GameAnalytics.Recorded);
            Assert.Contains("design Facebook:Logoff", GameAnalytics.Recorded);

            // A second sign-in pays nothing more.
            run.Commands("click Button Facebook Connect", "wait 1");
            Assert.True(BravoFacebookManager.AllInfoReady);
            // Still 300: no further reward is paid after a sign-out and a second sign-in.
            Assert.Equal(300, Blackboard.Instance.saveData.batteryCells);
        }
    }

    [Fact]
    public void ASignInWhoseUserRequestFailsEndsSignedOutAndTheButtonSignsInAgain()
    {
        using (Run run = NewRun())
        {
            // The session closes while the sign-in asks for publish permissions, so "me" fails.
            run.Commands("wait 3", "click Button Facebook Connect", "frames 1");
            // Deleting the session file one frame into the sign-in closes the session before the
            // user request is made.
            File.Delete(Path.Combine(run.Data, "facebook_session.txt"));
            string log = run.Output("wait 1");
            Assert.False(BravoFacebookManager.IsLogged);
            Assert.True(Active("Canvas/Content/Button Facebook Connect"));
            // The failure is logged, and the asserts above show it leaves the player signed out
            // with the connect button back.
            Assert.Contains("me Graph Request failed: No open session", log);

            run.Commands("click Button Facebook Connect", "wait 1");
            Assert.True(BravoFacebookManager.AllInfoReady);
            Assert.True(Active("Canvas/Content/FacebookScores"));
        }
    }

    [Fact]
    public void TheSessionLastsToTheNextStart()
    {
        using (Run run = NewRun())
        {
            run.Commands("wait 3", "click Button Facebook Connect", "wait 1");
            // Starting again on the same Run keeps its data folder, so the session written by the
            // first start restores the sign-in even though FreshStatics has cleared the manager's
            // static state.
            run.Start().Commands("wait 3");
            Assert.True(BravoFacebookManager.AllInfoReady);
            Assert.True(Active("Canvas/Content/FacebookScores"));
            Assert.False(Active("Canvas/Content/Button Facebook Connect"));
        }
    }

    [Fact]
    public void TheLeaderboardListsFriendsWithThePlayersRankAndSavesTheFriendJustBelow()
    {
        using (Run run = NewRun(Friends))
        {
            string shown = run.Output("wait 3", "click Button Facebook Connect", "wait 1", "show");
            // Rows are ranked by score, highest first: 500, 120, 50.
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
    public void APlayerWithoutAScoreOnTheBoardHasPassedNoFriend()
    {
        using (Run run = NewRun("{\"data\":[{\"score\":500,\"user\":{\"id\":\"f1\",\"name\":\"Ann\"}},"
            + "{\"score\":50,\"user\":{\"id\":\"f2\",\"name\":\"Bob\"}}]}"))
        {
            run.Commands("wait 3", "click Button Facebook Connect", "wait 1");
            // Row2 still shows Bob's entry even though the player has no row.
            Assert.True(Active("Canvas/Content/FacebookScores/Row2"));
            // Without the player's own score, no friend counts as passed and the next-friend panel
            // stays hidden.
            Assert.True(string.IsNullOrEmpty(Blackboard.Instance.saveData.lastPlayerSurpassedID));
            Assert.False(Active("Canvas/Content/FacebookScores/NextFriend"));
        }
    }

    [Fact]
    public void GoingToTheBackgroundWithLivesMissingSchedulesTheRefillNotification()
    {
        using (Run run = NewRun())
        {
            run.Commands("wait 3");
            // Three lives with a timestamp of now leave lives to refill, so SecondsToFullLives is
            // positive.
            PlayerPrefs.SetInt("Lives", 3);
            PlayerPrefs.SetInt("LivesSaveTimestamp", Singleton<LivesManager>.Instance.ConvertToUnixTimestamp(DateTime.Now));
            int seconds = Singleton<LivesManager>.Instance.SecondsToFullLives();
            Assert.True(seconds > 0);

            run.Commands("background");
            LocalNotification.Scheduled n = LocalNotification.Pending[1];
            Assert.Equal("RunBot energy refilled!", n.message);
            // Two seconds of slack allow for time passing between reading the seconds and going to
            // the background.
            Assert.InRange(n.delaySeconds, seconds - 2, seconds);

            run.Commands("foreground");
            Assert.Empty(LocalNotification.Pending);
            // Coming back cancels the notification and leaves none pending.
            Assert.Equal("cancel 1", LocalNotification.Recorded.Last());
        }
    }

    [Fact]
    public void GoingToTheBackgroundWithFullLivesSchedulesNothing()
    {
        using (Run run = NewRun())
        {
            run.Commands("wait 3", "background");
            // With full lives from a new save, nothing is scheduled.
            Assert.Empty(LocalNotification.Pending);
        }
    }

    [Fact]
    public void TheFirstStartSendsSessionFirstOnceAndPlaySendsStartAndEnd()
    {
        using (Run run = NewRun())
        {
            run.Commands("wait 3");
            // Session:Start then Session:First are the first two events, in that order.
            Assert.Equal(new[] { "design Session:Start", "design Session:First" }, GameAnalytics.Recorded.Take(2));
            Assert.Equal(1, PlayerPrefs.GetInt("HasPlayed"));
            run.Commands("click Toggle Music", "quit");
            // Quitting sends Session:End followed by a value.
            Assert.Contains(GameAnalytics.Recorded, e => e.StartsWith("design Session:End "));

            GameAnalytics.Recorded.Clear();
            // A second start on the same data sends Start again but not First.
            run.Start().Commands("wait 3");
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
            // The invite button logs that the app invite dialog opened.
            Assert.Contains("[Facebook stand-in] app invite dialog:", log);
        }
    }
}
