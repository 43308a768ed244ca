// The rules a run rests on: which action clears which obstacle, and the damage of a mine by its
// distance.
using UnityEngine;
using Xunit;

public class RunRulesTests
{
    [Fact]
    public void EachObstacleTakesItsOwnActions()
    {
        using (Run run = new Run().Start())
        {
            // The checks run inside a running game, since the dodge answers depend on the robot's
            // lane.
            run.Running();
            Assert.True(ActionTypes.CompareActionVsObstacle(ActionTypes.ACTIONS.Up, ActionTypes.OBSTACLES.JumpWithHands));
            Assert.True(ActionTypes.CompareActionVsObstacle(ActionTypes.ACTIONS.DownLeftSlide, ActionTypes.OBSTACLES.SlideUnder));
            Assert.False(ActionTypes.CompareActionVsObstacle(ActionTypes.ACTIONS.Up, ActionTypes.OBSTACLES.SlideUnder));
            Assert.False(ActionTypes.CompareActionVsObstacle(ActionTypes.ACTIONS.Right, ActionTypes.OBSTACLES.ChangeDirectionLeft));
            Assert.False(ActionTypes.CompareActionVsObstacle(ActionTypes.ACTIONS.Tap, ActionTypes.OBSTACLES.FlyDown));
            // A dodge on the center lane goes either way; on a side lane, not off the track.
            Assert.True(ActionTypes.CompareActionVsObstacle(ActionTypes.ACTIONS.Left, ActionTypes.OBSTACLES.Dodge));
            // The swipe moves the robot to the left lane; half a second lets the move finish.
            run.Commands("swipe left", "wait 0.5");
            // From the left lane, Left and UpLeftJump no longer clear the dodge, while Right does.
            Assert.False(ActionTypes.CompareActionVsObstacle(ActionTypes.ACTIONS.Left, ActionTypes.OBSTACLES.Dodge));
            Assert.False(ActionTypes.CompareActionVsObstacle(ActionTypes.ACTIONS.UpLeftJump, ActionTypes.OBSTACLES.Dodge));
            Assert.True(ActionTypes.CompareActionVsObstacle(ActionTypes.ACTIONS.Right, ActionTypes.OBSTACLES.Dodge));
        }
    }

    /// <summary>
    /// At 1 metre the mine hurts and at 3 metres it does not, so its reach ends somewhere between
    /// the two.
    /// </summary>
    [Theory]
    [InlineData(1f, true)]
    [InlineData(3f, false)]
    public void AMineHurtsOnlyNearIt(float meters, bool hurts)
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            LifeModule life = robot.GetComponent<LifeModule>();
            GameObject mine = ObstacleTests.Ahead(robot, "Mine", 0f);
            // The mine is moved sideways from the robot by the given metres, along the robot's
            // right.
            mine.transform.position = robot.transform.position + robot.transform.right * meters;

            // Sending MineAnimationEnd to the mine by name triggers its damage at once, without
            // waiting for the robot to reach it.
            run.Commands("send " + mine.name + " MineAnimationEnd");

            Assert.Equal(hurts, life.GetLife() < life.maxLife);
        }
    }
}
