// The swipes of a run, given through the host's commands as a finger would, read on the robot.
using UnityEngine;
using Xunit;

public class SwipeTests
{
    static float Side(Transform robot, Vector3 from)
    {
        return Vector3.Dot(robot.position - from, robot.right);
    }

    [Fact]
    public void SwipeUpJumpsAndLandsBackOnTheFloor()
    {
        using (Run run = new Run().Start())
        {
            Transform robot = run.Running().transform;
            float floor = robot.position.y, top = floor;
            run.Commands("swipe up");
            for (int i = 0; i < 60; i++, run.Commands("frames 1")) top = Mathf.Max(top, robot.position.y);
            Assert.True(top > floor + 0.5f);
            Assert.Equal(floor, robot.position.y, 2);
        }
    }

    [Fact]
    public void SwipeDownSlidesUnderObstaclesForAWhile()
    {
        using (Run run = new Run().Start())
        {
            Transform robot = run.Running().transform;
            RunBotController controller = robot.GetComponent<RunBotController>();
            Vector3 start = robot.position;
            run.Commands("swipe down");
            Assert.True(controller.SafeCollisionAgainstState(ActionTypes.OBSTACLES.SlideUnder));
            Assert.Equal(start.y, robot.position.y, 2);
            Assert.Equal(0f, Side(robot, start), 2);
            run.Commands("wait 1.5");
            Assert.False(controller.SafeCollisionAgainstState(ActionTypes.OBSTACLES.SlideUnder));
        }
    }

    [Fact]
    public void SwipesLeftAndRightChangeLane()
    {
        using (Run run = new Run().Start())
        {
            Transform robot = run.Running().transform;
            float lane = ModulesManager.Instance.tracksWidth;
            Vector3 start = robot.position;
            run.Commands("swipe left", "wait 0.5");
            Assert.Equal(-lane, Side(robot, start), 1);
            run.Commands("swipe right", "wait 0.5", "swipe right", "wait 0.5", "swipe right", "wait 0.5");
            Assert.Equal(lane, Side(robot, start), 1);
        }
    }

    [Fact]
    public void SwipeLeftAtACornerTurnsThere()
    {
        using (Run run = new Run().Start())
        {
            Transform robot = run.Running().transform;
            Vector3 ahead = robot.forward, turn = robot.position + ahead * 6f;
            // A corner's trigger around the robot, with its turn point 6 m ahead.
            GameObject corner = new GameObject("Corner");
            corner.transform.position = turn;
            corner.AddComponent<BoxCollider>().size = new Vector3(20f, 4f, 20f);
            corner.GetComponent<BoxCollider>().isTrigger = true;
            CornerObstacle obstacle = corner.AddComponent<CornerObstacle>();
            obstacle.obstacleType = ActionTypes.OBSTACLES.ChangeDirectionLeft;
            obstacle.turnPointLeft = obstacle.turnPointRight = corner.transform;
            run.Commands("frames 2", "swipe left", "wait 1.5");

            Vector3 left = Vector3.Cross(ahead, Vector3.up);
            Assert.True(Vector3.Angle(left, robot.forward) < 5f);
            Assert.True(Vector3.Angle(left, ModulesManager.Instance.GameDirection) < 1f);
            Assert.Equal(0f, Vector3.Dot(robot.position - turn, ahead), 1);
            Assert.True(Vector3.Dot(robot.position - turn, left) > 5f);
        }
    }
}
