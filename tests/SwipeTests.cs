// The swipes of a run, given through the host's commands as a finger would, read on the robot.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SwipeTests
{
    /// <summary>A game past the tutorial (a new save would start in it), running after the intro.</summary>
    static Transform Running(Run run)
    {
        run.Commands("wait 3");
        Blackboard.Instance.saveData.showTutorialsaved = false;
        // Made by the first (tutorial) game, which these runs skip.
        Blackboard.Instance.saveData.extraPowerUp = new Dictionary<string, float>();
        run.Commands("click Button Play", "wait 12");
        return GameObject.FindWithTag("Player").transform;
    }

    static float Side(Transform robot, Vector3 from)
    {
        return Vector3.Dot(robot.position - from, robot.right);
    }

    [Fact]
    public void SwipeUpJumpsAndLandsBackOnTheFloor()
    {
        using (Run run = new Run().Start())
        {
            Transform robot = Running(run);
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
            Transform robot = Running(run);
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
            Transform robot = Running(run);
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
            Transform robot = Running(run);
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

    [Fact]
    public void ASwipeAtTheTracksCornerTurnsTheRunOntoTheModuleBeyond()
    {
        using (Run run = new Run().Start())
        {
            Transform robot = Running(run);
            // Past the first (passive) games, which have no corners; a corner due at the next module.
            Blackboard.Instance.saveData.goodPlayer = true;
            Blackboard.Instance.godMode = true;
            GameDirector.Instance.totalModulesToChangeDirection = 99;
            GameDirector.Instance.specialModulesSeparationCounter = 99;
            CornerObstacle corner = null;
            for (int i = 0; i < 600 && (corner == null || Vector3.Dot(corner.transform.position - robot.position, robot.forward) > 7f); i++)
            {
                run.Commands("frames 3");
                corner = Object.FindObjectOfType<CornerObstacle>();
            }
            Assert.NotNull(corner);
            Module module = corner.GetComponentInParent<Module>();
            bool right = module.cornerType == Module.CORNER_TYPE.Right;
            Vector3 side = right ? Vector3.Cross(Vector3.up, robot.forward) : Vector3.Cross(robot.forward, Vector3.up);
            run.Commands("swipe " + (right ? "right" : "left"), "wait 2");

            Assert.True(Vector3.Angle(side, robot.forward) < 5f);
            Assert.True(Vector3.Angle(side, ModulesManager.Instance.GameDirection) < 1f);
            Assert.True(Vector3.Dot(robot.position - corner.transform.position, side) > 10f);
            Assert.NotSame(module, GameDirector.Instance.currentModule);
            Assert.Equal(RunbotPlayer.CHARACTER_STATES.Running, robot.GetComponent<RunbotPlayer>().currentState);
        }
    }

    [Fact]
    public void TheTutorialGameTakesOnlyTheSwipeItAsksFor()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3", "click Button Play", "wait 12");
            Transform robot = GameObject.FindWithTag("Player").transform;
            run.Commands("swipe up");
            Assert.Equal(0f, robot.position.y, 2);
            run.Commands("send TutorialManager TutorialSlideUp", "swipe up");
            Assert.True(robot.position.y > 0.2f);
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
