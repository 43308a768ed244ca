using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RunTests
{
    static float Distance(string shown)
    {
        return float.Parse(Regex.Match(shown, @"CurrentDistance: \D*(\d+)").Groups[1].Value);
    }

    [Fact]
    public void TheRobotRunsAndTheTrackGrowsAheadOfIt()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3");
            // Past the tutorial, whose lessons stop the robot until their swipe.
            Blackboard.Instance.saveData.showTutorialsaved = false;
            Blackboard.Instance.saveData.extraPowerUp = new System.Collections.Generic.Dictionary<string, float>();
            run.Commands("click Button Play", "wait 10");
            Transform robot = GameObject.FindWithTag("Player").transform;
            Vector3 start = robot.position;
            float before = Distance(run.Output("show"));

            run.Commands("wait 10");
            Assert.True(Vector3.Distance(start, robot.position) > 50f);
            Vector3 direction = ModulesManager.Instance.GameDirection;
            float ahead = Object.FindObjectsOfType<Module>().Max(m => Vector3.Dot(m.transform.position - robot.position, direction));
            Assert.True(ahead > 0f);
            Assert.True(Distance(run.Output("show")) > before);
        }
    }
}

public class RunRuleTests
{
    [Fact]
    public void TheMagnetDrawsBatteriesToTheRobot()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3");
            Blackboard.Instance.saveData.showTutorialsaved = false;
            Blackboard.Instance.saveData.extraPowerUp = new System.Collections.Generic.Dictionary<string, float>();
            run.Commands("click Button Play", "wait 12");
            RunbotPlayer player = GameObject.FindWithTag("Player").GetComponent<RunbotPlayer>();
            PowerItem battery = Object.FindObjectsOfType<PowerItem>()
                .OrderBy(p => Vector3.Distance(p.transform.position, player.transform.position)).First();
            Vector3 before = battery.transform.position;

            player.ConfigMagneticObjectPicked(true);
            run.Commands("frames 5");

            Assert.NotEqual(before, battery.transform.position);
        }
    }

    [Fact]
    public void LivesComeBackWithTimeUpToTheMaximum()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3");
            LivesManager lives = Singleton<LivesManager>.Instance;
            int now = lives.ConvertToUnixTimestamp(System.DateTime.Now);
            PlayerPrefs.SetInt("Lives", 2);
            PlayerPrefs.SetInt("LivesSaveTimestamp", now - LivesManager.secondsToEarnALife - 100);
            Assert.Equal(3, lives.livesAvailable);
            PlayerPrefs.SetInt("LivesSaveTimestamp", now - 10 * LivesManager.secondsToEarnALife);
            Assert.Equal(LivesManager.maxLives, lives.livesAvailable);
            PlayerPrefs.SetInt("Lives", 0);
            PlayerPrefs.SetInt("LivesSaveTimestamp", now);
            Assert.False(lives.SpendLive());
        }
    }
}
