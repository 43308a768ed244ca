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
            run.Commands("wait 3", "click Button Play", "wait 10");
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
