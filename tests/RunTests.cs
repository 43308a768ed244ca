/*
 * Runs a game past its intro for ten seconds and checks that the robot has moved over 50 units,
 * that some track module lies ahead of it along the game direction, and that the distance the host
 * shows has grown. RunRuleTests checks that a magnet pulls in a battery placed off the robot's
 * lanes.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RunTests
{
    /// <summary>
    /// Takes the first run of digits after the label, skipping any non-digits; for
    /// "CurrentDistance: 123.4" it returns 123.
    /// </summary>
    static float Distance(string shown)
    {
        return float.Parse(Regex.Match(shown, @"CurrentDistance: \D*(\d+)").Groups[1].Value);
    }

    [Fact]
    public void TheRobotRunsAndTheTrackGrowsAheadOfIt()
    {
        using (Run run = new Run().Start())
        {
            Transform robot = run.Running().transform;
            Vector3 start = robot.position;
            float before = Distance(run.Output("show"));

            run.Commands("wait 10");
            Assert.True(Vector3.Distance(start, robot.position) > 50f);
            Vector3 direction = ModulesManager.Instance.GameDirection;
            // The dot product with the game direction measures how far each module lies ahead; a
            // positive maximum means at least one module is ahead.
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
            RunbotPlayer robot = run.Running();
            PickupTests.PickUp(run, robot, "PowerUpMagnetic");
            // A battery off the robot's lanes, which it would run past.
            GameObject battery = ObstacleTests.Ahead(robot, "PowerItemX3", 10f);
            // One unit up and six to the right keep the battery off the robot's path, so only the
            // magnet can bring it in.
            battery.transform.position += Vector3.up + robot.transform.right * 6f;
            int coins = GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative);
            run.Commands("wait 2");
            // The assertion expects exactly three more power items once the battery is drawn in.
            Assert.Equal(coins + 3, GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative));
        }
    }
}
