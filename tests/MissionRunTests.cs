// Missions through a run and across starts: per-play missions restart when a run starts,
// progress is kept in the missions file, a completed level's reward pays its coins when applied.
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionRunTests
{
    [Fact]
    public void ARunsBatteriesRaiseTheirMissionsAndThePerPlayOneStartsAgain()
    {
        using (Run run = new Run().Start())
        {
            run.PastTheTutorial();
            BravoMissionManager manager = BravoMissionManager.Instance;
            // The per-play mission must be among the assigned slots. Both battery missions start
            // the run at 20.
            manager.SavedData.assignedMissions = new[] { "GET_BATTERIES_IN_A_PLAY", "GET_BATTERIES", "KILL_DRONE" };
            manager.Get("GET_BATTERIES_IN_A_PLAY").enabled = true;
            manager.Get("GET_BATTERIES").enabled = true;
            manager.IncreaseValue("GET_BATTERIES_IN_A_PLAY", 20f);
            manager.IncreaseValue("GET_BATTERIES", 20f);

            run.Commands("click Button Play");
            // Polls in five-frame steps, at most 600 times, until the game scene's GameMode
            // exists; the cap ends the loop if the load never happens.
            for (int i = 0; i < 600 && GameMode.Instance == null; i++) run.Commands("frames 5");
            // The run's batteries raise both by id; the per-play one counts from 0 again.
            for (int i = 0; i < 60 && manager.Get("GET_BATTERIES").GetCurrentQuantity() < 25f; i++) run.Commands("wait 0.5");

            float all = manager.Get("GET_BATTERIES").GetCurrentQuantity();
            Assert.True(all >= 25f);
            // Example: if the run brings the overall count from 20 to 27, the per-play one must
            // read 7. It dropped its 20 at the run's start and gained the same 7 batteries.
            Assert.Equal(all - 20f, manager.Get("GET_BATTERIES_IN_A_PLAY").GetCurrentQuantity());
        }
    }

    [Fact]
    public void ProgressIsKeptInTheMissionsFileAcrossStarts()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3");
            BravoMissionManager.Instance.Get("GET_BATTERIES").enabled = true;
            BravoMissionManager.Instance.IncreaseValue("GET_BATTERIES", 42f);
            // Quitting and starting again on the same Run restarts the game, so the second half
            // can only see what was saved.
            run.Commands("quit");

            run.Start().Commands("wait 3");
            BravoMissionManager manager = BravoMissionManager.Instance;
            Assert.Equal(42f, manager.SavedData.missions["GET_BATTERIES"].currentValue);
            Assert.Equal(42f, manager.Get("GET_BATTERIES").GetCurrentQuantity());
        }
    }

    [Fact]
    public void ACompletedLevelLocksUntilItsRewardPaysItsCoins()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3");
            BravoMissionManager manager = BravoMissionManager.Instance;
            BravoMission mission = manager.Get("GET_BATTERIES");
            mission.enabled = true;
            int coins = Blackboard.Instance.saveData.batteryCells;

            // With a first target of 100, 120 completes level 0: difficulty moves to 1 and
            // lockedLevel records 0.
            Assert.True(manager.IncreaseValue("GET_BATTERIES", 120f));
            Assert.Equal(1, mission.GetCurrentDifficulty());
            Assert.Equal(0, manager.SavedData.missions["GET_BATTERIES"].lockedLevel);
            // Locked: no more progress until the reward is applied.
            Assert.False(manager.IncreaseValue("GET_BATTERIES", 10f));

            mission.ApplyReward();
            // The level-0 reward adds exactly 100 to batteryCells, and the mission then counts
            // again.
            Assert.Equal(coins + 100, Blackboard.Instance.saveData.batteryCells);
            Assert.True(manager.IncreaseValue("GET_BATTERIES", 10f));
            // An id the manager does not know is reported as false rather than throwing.
            Assert.False(manager.IncreaseValue("NO_SUCH_MISSION", 5f));
        }
    }

    [Fact]
    public void ALockKeepsTheLevelsBeforeItAndAClaimedRewardStaysClaimedAcrossStarts()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3");
            BravoMissionManager manager = BravoMissionManager.Instance;
            BravoMission mission = manager.Get("GET_BATTERIES"); // targets 100, 500, 2000
            mission.enabled = true;
            // The 120 is held at the first target of 100 when the level locks; the extra 20 is not
            // kept.
            manager.IncreaseValue("GET_BATTERIES", 120f);
            // Locked at the first target, in memory and in the saved data alike.
            Assert.Equal(100f, mission.GetAccumulatedQuantity());
            Assert.Equal(100f, manager.SavedData.missions["GET_BATTERIES"].currentValue);
            mission.ApplyReward();
            run.Commands("quit");

            run.Start().Commands("wait 3");
            manager = BravoMissionManager.Instance;
            mission = manager.Get("GET_BATTERIES");
            mission.enabled = true;
            // Claimed before the start, so progress goes on; the second level locks at 100 + 500.
            Assert.True(manager.IncreaseValue("GET_BATTERIES", 550f));
            Assert.Equal(600f, mission.GetAccumulatedQuantity());
            Assert.Equal(2, mission.GetCurrentDifficulty());

            // A mission the manager has not loaded gets its saved entry as it locks.
            BravoMission made = BravoMission._Constructor("MADE", "", "", BravoMission.GLOBAL_DIFFICULTY.BASIC, 10f, 20f);
            made.rewards[0] = new BravoMission.Reward();
            Assert.True(made.IncreaseValue(15f));
            Assert.Equal(0, manager.SavedData.missions["MADE"].lockedLevel);
        }
    }

    [Fact]
    public void APerPlayMissionStartsAgainFromItsLevelsStart()
    {
        using (Run run = new Run().Start())
        {
            run.PastTheTutorial();
            BravoMissionManager manager = BravoMissionManager.Instance;
            manager.SavedData.assignedMissions = new[] { "GET_BATTERIES_IN_A_PLAY", "GET_BATTERIES", "KILL_DRONE" };
            BravoMission mission = manager.Get("GET_BATTERIES_IN_A_PLAY"); // targets 50, 150, 300
            mission.enabled = true;
            // Trace with targets 50, 150 and 300. 60 locks level 0 at 50. After its reward, 160
            // reaches 210, which locks level 1 at 50 + 150 = 200. After that reward, 10 more gives
            // 210 inside level 2.
            manager.IncreaseValue("GET_BATTERIES_IN_A_PLAY", 60f);
            mission.ApplyReward();
            manager.IncreaseValue("GET_BATTERIES_IN_A_PLAY", 160f);
            mission.ApplyReward();
            manager.IncreaseValue("GET_BATTERIES_IN_A_PLAY", 10f);

            run.Commands("click Button Play");
            for (int i = 0; i < 600 && GameMode.Instance == null; i++) run.Commands("frames 5");
            // The third level starts again at 50 + 150 (plus what the run has picked up so far).
            Assert.Equal(2, mission.GetCurrentDifficulty());
            // When the run starts, the quantity falls back to 200, where level 2 begins; the range
            // allows up to 9 batteries picked before the check.
            Assert.InRange(mission.GetAccumulatedQuantity(), 200f, 209f);
        }
    }

    [Fact]
    public void AReplacedSlotGetsTheLeastAssignedMissionThatNoOtherSlotHolds()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3");
            BravoMissionManager manager = BravoMissionManager.Instance;
            manager.SavedData.assignedMissions = new[] { "GET_BATTERIES", "KILL_DRONE", "DODGE_OBSTACLE" };
            // Every mission gets 5, then KILL_DRONE gets 0 and JUMP_OVER_OBSTACLE gets 1.
            // KILL_DRONE is the least assigned but already holds slot 1, so replacing slot 0 must
            // pick JUMP_OVER_OBSTACLE and leave the other slots as they were.
            foreach (BravoMissionsDataModel.MissionData data in manager.SavedData.missions.Values) data.timesAssigned = 5;
            manager.SavedData.missions["KILL_DRONE"].timesAssigned = 0;
            manager.SavedData.missions["JUMP_OVER_OBSTACLE"].timesAssigned = 1;

            Assert.Equal("JUMP_OVER_OBSTACLE", manager.GetNewAssignedMission(BravoMission.GLOBAL_DIFFICULTY.BASIC, 0).missionUniqueId);
            Assert.Equal(new[] { "JUMP_OVER_OBSTACLE", "KILL_DRONE", "DODGE_OBSTACLE" }, manager.SavedData.assignedMissions);
        }
    }

    [Fact]
    public void MoreSlotsThanBasicMissionsTakeThemAllAndARunStillStarts()
    {
        using (Run run = new Run().Start())
        {
            run.PastTheTutorial();
            int basic = BravoMissionManager.Instance.GetListByCategory(BravoMission.GLOBAL_DIFFICULTY.BASIC).Count;
            // The object is built inactive, so path and missions are set before Unity runs the
            // component's Awake on activation. The new component is then expected to take over
            // Instance.
            GameObject go = new GameObject("BravoMissionManager");
            go.SetActive(false);
            BravoMissionManager manager = go.AddComponent<BravoMissionManager>();
            manager.path = "Missions";
            manager.missions = basic + 1;
            go.SetActive(true);

            Assert.Same(manager, BravoMissionManager.Instance);
            // Asking for one slot more than there are basic missions fills a slot with each basic
            // mission and leaves the rest null. A run must still start without any exception in
            // the log.
            Assert.Equal(basic, manager.SavedData.assignedMissions.Count(id => id != null));
            run.Commands("click Button Play");
            for (int i = 0; i < 600 && GameMode.Instance == null; i++) run.Commands("frames 5");
            run.Commands("wait 1");
            Assert.DoesNotContain("Exception", run.Log);
        }
    }
}
