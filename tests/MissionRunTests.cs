// Missions through a run and across starts: per-play missions restart when a run starts,
// progress is kept in the missions file, a completed level's reward pays its coins when applied.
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
            manager.SavedData.assignedMissions = new[] { "GET_BATTERIES_IN_A_PLAY", "GET_BATTERIES", "KILL_DRONE" };
            manager.Get("GET_BATTERIES_IN_A_PLAY").enabled = true;
            manager.Get("GET_BATTERIES").enabled = true;
            manager.IncreaseValue("GET_BATTERIES_IN_A_PLAY", 20f);
            manager.IncreaseValue("GET_BATTERIES", 20f);

            run.Commands("click Button Play");
            for (int i = 0; i < 600 && GameMode.Instance == null; i++) run.Commands("frames 5");
            // The run's batteries raise both by id; the per-play one counts from 0 again.
            for (int i = 0; i < 60 && manager.Get("GET_BATTERIES").GetCurrentQuantity() < 25f; i++) run.Commands("wait 0.5");

            float all = manager.Get("GET_BATTERIES").GetCurrentQuantity();
            Assert.True(all >= 25f);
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

            Assert.True(manager.IncreaseValue("GET_BATTERIES", 120f));
            Assert.Equal(1, mission.GetCurrentDifficulty());
            Assert.Equal(0, manager.SavedData.missions["GET_BATTERIES"].lockedLevel);
            // Locked: no more progress until the reward is applied.
            Assert.False(manager.IncreaseValue("GET_BATTERIES", 10f));

            mission.ApplyReward();
            Assert.Equal(coins + 100, Blackboard.Instance.saveData.batteryCells);
            Assert.True(manager.IncreaseValue("GET_BATTERIES", 10f));
            Assert.False(manager.IncreaseValue("NO_SUCH_MISSION", 5f));
        }
    }
}
