using Xunit;

public class MissionTests
{
    [Fact]
    public void ProgressByIdClimbsTheLevelsAndIsSaved()
    {
        using (Run run = new Run().Start())
        {
            BravoMissionManager manager = BravoMissionManager.Instance;
            BravoMission mission = manager.Get("GET_BATTERIES");
            mission.enabled = true;

            Assert.True(manager.IncreaseValue("GET_BATTERIES", 150f));
            Assert.Equal(1, mission.GetCurrentDifficulty());
            Assert.True(mission.IsCompleted(0));
            Assert.Equal(150f, manager.SavedData.missions["GET_BATTERIES"].currentValue);
            Assert.False(manager.IncreaseValue("GET_BATTERIES", 0f));
            Assert.False(manager.IncreaseValue("NO_SUCH_MISSION", 5f));
        }
    }

    [Fact]
    public void AMissionOfOnePlayStartsAgainWithEachPlay()
    {
        using (Run run = new Run().Start())
        {
            BravoMissionManager manager = BravoMissionManager.Instance;
            manager.SavedData.assignedMissions = new[] { "GET_BATTERIES_IN_A_PLAY", "GET_BATTERIES" };
            manager.Get("GET_BATTERIES_IN_A_PLAY").enabled = true;
            manager.Get("GET_BATTERIES").enabled = true;
            manager.IncreaseValue("GET_BATTERIES_IN_A_PLAY", 20f);
            manager.IncreaseValue("GET_BATTERIES", 20f);

            manager.InitializeOnPlayStart();

            Assert.Equal(0f, manager.Get("GET_BATTERIES_IN_A_PLAY").GetCurrentQuantity());
            Assert.Equal(20f, manager.Get("GET_BATTERIES").GetCurrentQuantity());
        }
    }
}
