// "GameNight" (a Night Mode power-up at Play) plays its own intro: instanceIntroNight makes its
// props and binds the timeline to their control point, which the intro moves along its path.
using UnityEngine;
using Xunit;

public class NightIntroTests
{
    [Fact]
    public void TheNightGamePlaysItsOwnIntroThenRuns()
    {
        using (Run run = new Run().Start())
        {
            run.PastTheTutorial();
            Blackboard.Instance.saveData.extraPowerUp["NightMode"] = 1f;
            run.Commands("click Button Play");
            for (int i = 0; i < 600 && (GameMode.Instance == null || !GameMode.Instance.sequence1.IsPlaying); i++) run.Commands("frames 2");

            Assert.Equal("GameNight", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.False(Blackboard.Instance.saveData.extraPowerUp.ContainsKey("NightMode"));
            instanceIntroNight night = Object.FindObjectOfType<instanceIntroNight>();
            GameObject point = GameObject.FindGameObjectWithTag("CC_ControlPoint");
            Assert.Equal(night.transform, point.transform.parent.parent);
            Assert.Equal(point.transform, night.container.AffectedObject);

            Vector3 start = point.transform.position;
            run.Commands("wait 1");
            Assert.NotEqual(start, point.transform.position);
            run.Commands("wait 4");
            Assert.Equal(GameMode.GAME_STATE.RUNNING, GameMode.Instance.gameState);
        }
    }
}
