// The swipes of a run, given through the host's commands as a finger would, read on the robot.
using UnityEngine;
using Xunit;

public class SwipeTests
{
    /// <summary>
    /// Gives the signed distance from the start point along the robot's right axis: positive on the
    /// right, negative on the left. For example, one lane to the left with tracksWidth 2 gives -2.
    /// </summary>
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
            // The loop takes 60 height samples. The comma expression runs "frames 1" after each
            // sample, so the first sample is taken before any frame has passed.
            for (int i = 0; i < 60; i++, run.Commands("frames 1")) top = Mathf.Max(top, robot.position.y);
            Assert.True(top > floor + 0.5f);
            // By the end of those frames the robot must be back at the floor height, to two
            // decimals.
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
            // The slide takes effect at once, with no wait: slide-under obstacles already count as
            // safe, and the height and side are unchanged.
            Assert.True(controller.SafeCollisionAgainstState(ActionTypes.OBSTACLES.SlideUnder));
            Assert.Equal(start.y, robot.position.y, 2);
            Assert.Equal(0f, Side(robot, start), 2);
            run.Commands("wait 1.5");
            // After 1.5 s the slide has ended and slide-under obstacles are no longer safe.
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
            // One swipe left from the centre lane gives -lane.
            run.Commands("swipe left", "wait 0.5");
            Assert.Equal(-lane, Side(robot, start), 1);
            // Three swipes right would move three lanes from the left lane. The first reaches the
            // centre and the second the right lane. The third has no lane beyond it, so the robot
            // ends at +lane rather than +2 lanes.
            run.Commands("swipe right", "wait 0.5", "swipe right", "wait 0.5", "swipe right", "wait 0.5");
            Assert.Equal(lane, Side(robot, start), 1);
        }
    }

    [Fact]
    public void ASwipeIsReadInScreenPixelsNotInTheScreensStretchedUnits()
    {
        using (Run run = new Run().Start())
        {
            Transform robot = run.Running().transform;
            float floor = robot.position.y, top = floor;
            Vector3 start = robot.position;
            // 35 degrees above the horizontal on the 16:9 screen: a swipe right, not a jump.
            run.Commands("drag 640 360 740 430 3");
            for (int i = 0; i < 30; i++, run.Commands("frames 1")) top = Mathf.Max(top, robot.position.y);
            Assert.Equal(ModulesManager.Instance.tracksWidth, Side(robot, start), 1);
            Assert.True(top < floor + 0.5f);
        }
    }

    [Fact]
    public void ASwipeAtTheTracksCornerTurnsTheRunOntoTheModuleBeyond()
    {
        using (Run run = new Run().Start())
        {
            Transform robot = run.Running().transform;
            // Past the first (passive) games, which have no corners; a corner due at the next module.
            Blackboard.Instance.saveData.goodPlayer = true;
            Blackboard.Instance.godMode = true;
            GameDirector.Instance.totalModulesToChangeDirection = 99;
            GameDirector.Instance.specialModulesSeparationCounter = 99;
            CornerObstacle corner = null;
            // Steps 3 frames at a time, at most 600 steps. It keeps going while there is no corner
            // yet or the corner is still more than 7 m ahead along the robot's forward.
            for (int i = 0; i < 600 && (corner == null || Vector3.Dot(corner.transform.position - robot.position, robot.forward) > 7f); i++)
            {
                run.Commands("frames 3");
                corner = Object.FindObjectOfType<CornerObstacle>();
            }
            Assert.NotNull(corner);
            Module module = corner.GetComponentInParent<Module>();
            bool right = module.cornerType == Module.CORNER_TYPE.Right;
            // For a right corner, up × forward gives the robot's right. Otherwise forward × up
            // gives its left.
            Vector3 side = right ? Vector3.Cross(Vector3.up, robot.forward) : Vector3.Cross(robot.forward, Vector3.up);
            run.Commands("swipe " + (right ? "right" : "left"), "wait 2");

            // After the turn, the robot faces within 5° of that side and the game direction is
            // within 1° of it. The robot must also be over 10 m past the corner along that side,
            // in another module, and still running.
            Assert.True(Vector3.Angle(side, robot.forward) < 5f);
            Assert.True(Vector3.Angle(side, ModulesManager.Instance.GameDirection) < 1f);
            Assert.True(Vector3.Dot(robot.position - corner.transform.position, side) > 10f);
            Assert.NotSame(module, GameDirector.Instance.currentModule);
            Assert.Equal(RunbotPlayer.CHARACTER_STATES.Running, robot.GetComponent<RunbotPlayer>().currentState);
        }
    }
}
