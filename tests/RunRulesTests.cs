// The rules a run rests on: which action clears which obstacle, the robot's life, and the damage
// of a mine by its distance.
using UnityEngine;
using Xunit;

public class RunRulesTests
{
    [Fact]
    public void EachObstacleTakesItsOwnActions()
    {
        using (Run run = new Run().Start())
        {
            ObstacleTests.Running(run);
            Assert.True(ActionTypes.CompareActionVsObstacle(ActionTypes.ACTIONS.Up, ActionTypes.OBSTACLES.JumpWithHands));
            Assert.True(ActionTypes.CompareActionVsObstacle(ActionTypes.ACTIONS.DownLeftSlide, ActionTypes.OBSTACLES.SlideUnder));
            Assert.False(ActionTypes.CompareActionVsObstacle(ActionTypes.ACTIONS.Up, ActionTypes.OBSTACLES.SlideUnder));
            Assert.False(ActionTypes.CompareActionVsObstacle(ActionTypes.ACTIONS.Right, ActionTypes.OBSTACLES.ChangeDirectionLeft));
            Assert.False(ActionTypes.CompareActionVsObstacle(ActionTypes.ACTIONS.Tap, ActionTypes.OBSTACLES.FlyDown));
            // A dodge on the center lane goes either way; on a side lane, not off the track.
            Assert.True(ActionTypes.CompareActionVsObstacle(ActionTypes.ACTIONS.Left, ActionTypes.OBSTACLES.Dodge));
            run.Commands("swipe left", "wait 0.5");
            Assert.False(ActionTypes.CompareActionVsObstacle(ActionTypes.ACTIONS.Left, ActionTypes.OBSTACLES.Dodge));
            Assert.False(ActionTypes.CompareActionVsObstacle(ActionTypes.ACTIONS.UpLeftJump, ActionTypes.OBSTACLES.Dodge));
            Assert.True(ActionTypes.CompareActionVsObstacle(ActionTypes.ACTIONS.Right, ActionTypes.OBSTACLES.Dodge));
        }
    }

    [Fact]
    public void LifeStaysInItsRangeAndItsEndIsToldOnce()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = ObstacleTests.Running(run);
            LifeModule life = new GameObject("Life").AddComponent<LifeModule>();
            life.SetMaxLife(50f);
            int killed = 0;
            life.OnKilled += _ => killed++;

            life.AddLife(20f, null);
            Assert.Equal(50f, life.GetLife());
            life.AddLife(-5f, null);
            Assert.Equal(50f, life.GetLife());
            life.LossLife(20f, null);
            Assert.Equal(0.6f, life.GetPercentage(), 3);
            life.LossLife(40f, null);
            Assert.Equal(0f, life.GetLife());
            Assert.Equal(1, killed);
            life.KillBotByCollisions(null, 0f);
            Assert.Equal(2, killed);
            life.Reset();
            Assert.Equal(50f, life.GetLife());
        }
    }

    [Theory]
    [InlineData(1f, true)]
    [InlineData(3f, false)]
    public void AMineHurtsOnlyNearIt(float meters, bool hurts)
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = ObstacleTests.Running(run);
            LifeModule life = robot.GetComponent<LifeModule>();
            Mine mine = ObstacleTests.Ahead(robot, "Mine", 0f).GetComponent<Mine>();
            mine.transform.position = robot.transform.position + robot.transform.right * meters;

            mine.MineAnimationEnd();

            Assert.Equal(hurts, life.GetLife() < life.maxLife);
        }
    }
}
