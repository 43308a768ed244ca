// The track's surprise obstacles, laser gates, props and triggers, met by a running robot.
using System.Linq;
using UnityEngine;
using Xunit;

public class TrackObjectTests
{
    /// <summary>A copy of the prefab on the robot's lane meters ahead, in the module the robot runs
    /// on and set up as the module sets up what it places; the track's own obstacles are cleared away.</summary>
    static GameObject Place(RunbotPlayer robot, string prefab, float meters)
    {
        // The track is cleared first, so only the placed object meets the robot.
        Run.ClearTrack();
        GameObject go = ObstacleTests.Ahead(robot, prefab, meters);
        // Passing true keeps the world position Ahead gave the object while making it part of the
        // current module.
        go.transform.SetParent(GameDirector.Instance.currentModule.transform, true);
        AbstractTrackElement element = go.GetComponent<AbstractTrackElement>();
        // Only prefabs with an AbstractTrackElement are initialized; any other prefab is placed as
        // it is.
        if (element != null) element.Initialize();
        return go;
    }

    /// <summary>
    /// Life before and after an encounter tells whether the robot was hit.
    /// </summary>
    static float Life(RunbotPlayer robot) { return robot.GetComponent<LifeModule>().GetLife(); }

    [Fact]
    public void ShootingAWallsArmedMineBreaksThatWallOnly()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            DestroyableWall wall = Place(robot, "DestroyableWall", 25f).GetComponent<DestroyableWall>();
            ObstacleTests.RunTo(run, robot, wall.gameObject, 11f);
            run.Commands("frames 2");
            DestroyableWallMine[] mines = { wall.mine1, wall.mine2, wall.mine3 };
            GameObject[] walls = { wall.wall1, wall.wall2, wall.wall3 };
            // The aim locks on each armed mine; the last one locked is the one the robot's laser shoots.
            Assert.Equal(mines.Count(m => m.GetComponent<Collider>().enabled), Object.FindObjectsOfType<AimReticle>().Length);
            // The mine taken is the last enabled one in mine1 to mine3 order. For example, with
            // mine1 and mine3 armed, mine3 is taken.
            DestroyableWallMine armed = mines.Last(m => m.GetComponent<Collider>().enabled);
            Vector3 at = Camera.main.WorldToScreenPoint(armed.transform.position);
            // The test taps the mine's screen point up to 5 times, 0.2 s apart, and stops once the
            // mine is inactive.
            for (int i = 0; i < 5 && armed.gameObject.activeSelf; i++) run.Commands("tap " + at.x + " " + at.y, "wait 0.2");
            // walls[i] stays active exactly when mines[i] is not the shot mine. With mine3 shot,
            // wall1 and wall2 stand and wall3 is down.
            for (int i = 0; i < 3; i++) Assert.Equal(mines[i] != armed, walls[i].activeSelf);
        }
    }

    [Fact]
    public void ThePropBreaksWhenTheRobotRunsIntoIt()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            BreakableObject prop = Place(robot, "BreakableProp", 10f).GetComponent<BreakableObject>();
            Assert.True(prop.normalObject.activeSelf);
            run.Commands("wait 2");
            // After 2 s of running into the prop, its whole object is off and the broken object
            // and the particle effect are on.
            Assert.False(prop.normalObject.activeSelf);
            Assert.True(prop.breakedObject.activeSelf);
            Assert.True(prop.particleEffect.activeSelf);
            // Put away and used again (as its module is), it stands whole.
            prop.gameObject.SetActive(false);
            prop.gameObject.SetActive(true);
            Assert.True(prop.normalObject.activeSelf);
            Assert.False(prop.breakedObject.activeSelf);
            Assert.False(prop.particleEffect.activeSelf);
        }
    }

    [Fact]
    public void TheDroppedBoxIsClearedByTheActionItsHeightAsks()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            float life = Life(robot);
            SurpriseAirBox airBox = Place(robot, "SurpriseAirBox", 20f).GetComponent<SurpriseAirBox>();
            Obstacle box = airBox.box.GetComponent<Obstacle>();
            ObstacleTests.RunTo(run, robot, airBox.gameObject, 11f);
            // Right after RunTo the box is still hidden.
            Assert.False(box.gameObject.activeSelf);
            // By 0.8 s later the box has dropped to the height its type sets: local y 0 for
            // slide-under, -1 for jump-with-hands. Its pass point matches that type.
            run.Commands("wait 0.8");
            bool slide = box.obstacleType == ActionTypes.OBSTACLES.SlideUnder;
            Assert.Equal(slide ? 0f : -1f, airBox.box.localPosition.y, 2);
            Assert.Same(slide ? airBox.slideUnderPassPoint : airBox.jumpWithHandsPassPoint, box.passPoint);
            ObstacleTests.RunTo(run, robot, airBox.gameObject, 4f);
            // A slide-under box is passed with a swipe down and any other with a swipe up.
            // Unchanged life shows the robot was not hit.
            run.Commands(slide ? "swipe down" : "swipe up", "wait 2");
            Assert.Equal(life, Life(robot));
        }
    }

    [Fact]
    public void TheSlidingWallComesAtTheRobotWithRedFlares()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            SurpriseMovableWall movable = Place(robot, "SurpriseMovableWall", 30f).GetComponent<SurpriseMovableWall>();
            // The first flare is green until the robot is near. Within 0.5 s of that it turns red,
            // and the wall's local z has gone below -3.
            Assert.Equal(Color.green, movable.flares[0].color);
            ObstacleTests.RunTo(run, robot, movable.gameObject, 13f);
            run.Commands("wait 0.5");
            Assert.Equal(Color.red, movable.flares[0].color);
            Assert.True(movable.wall.localPosition.z < -3f);
        }
    }

    [Fact]
    public void TheRisingWallsAreClearedByTheActionTheirHeightAsks()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            float life = Life(robot);
            SurpriseWallMultiObstacle walls = Place(robot, "SurpriseWallMulti", 25f).GetComponent<SurpriseWallMultiObstacle>();
            ObstacleTests.RunTo(run, robot, walls.gameObject, 13f);
            // The centre wall's type is read two frames after RunTo. The robot then runs on to the
            // 4 m given to RunTo before acting.
            run.Commands("frames 2");
            Obstacle center = walls.obstacleWall1.mediumWall;
            ActionTypes.OBSTACLES type = center.obstacleType;
            ObstacleTests.RunTo(run, robot, walls.gameObject, 4f);
            // The high wall is dodged to the side with no wall.
            run.Commands(type == ActionTypes.OBSTACLES.JumpWithHands ? "swipe up" : "swipe right", "wait 2");
            Assert.Equal(life, Life(robot));
        }
    }

    [Fact]
    public void TheCarDrivesOntoTheLaneWhenTheRobotNears()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            SurpriseTrackCar trackCar = Place(robot, "SurpriseTrackCar", 30f).GetComponent<SurpriseTrackCar>();
            Vector3 start = trackCar.car.transform.localPosition;
            ObstacleTests.RunTo(run, robot, trackCar.gameObject, 15f);
            run.Commands("wait 0.5");
            Vector3 half = trackCar.car.transform.localPosition;
            run.Commands("wait 1");
            // The car has moved from its start by halfway through. By the end it is within 0.1 of
            // its parent's origin, which is its place on the lane.
            Assert.NotEqual(start, half);
            Assert.True(trackCar.car.transform.localPosition.magnitude < 0.1f);
        }
    }

    [Fact]
    public void TheSemicircleSwingsInWhenTheRobotNears()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            SurpriseObstacleAirSemiCircle semi = Place(robot, "SurpriseAirSemiCircle", 30f).GetComponent<SurpriseObstacleAirSemiCircle>();
            // The semicircle waits 3 units out on local x and is at its parent's origin 0.5 s
            // after the robot nears.
            Assert.Equal(3f, semi.semiCircleObject.localPosition.x, 2);
            ObstacleTests.RunTo(run, robot, semi.gameObject, 13f);
            run.Commands("wait 0.5");
            Assert.Equal(Vector3.zero, semi.semiCircleObject.localPosition);
        }
    }

    /// <summary>
    /// In both cases the robot slides. Under the high gate it passes unhurt; under the low gate it
    /// is burnt.
    /// </summary>
    [Theory]
    [InlineData("LaserGateHigh", "down", false)]
    [InlineData("LaserGateLow", "down", true)]
    public void ALaserGateBurnsTheRobotUnlessPassedAsItsRaysAsk(string gate, string swipe, bool burnt)
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            float life = Life(robot);
            GameObject go = Place(robot, gate, 12f);
            ObstacleTests.RunTo(run, robot, go, 4f);
            run.Commands("swipe " + swipe, "wait 2");
            // A burn shows as life lower than before, which is compared with the expected flag.
            Assert.Equal(burnt, Life(robot) < life);
            // The rays stay.
            Assert.True(go.activeSelf);
        }
    }

    [Fact]
    public void ATrackLasersBeamReachesItsOwnLengthOnly()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            float life = Life(robot);
            // Fired along the lane the robot has run past, 12 m long: it is ended before the robot is reached.
            Place(robot, "TracklaserObstacle", -5f).GetComponent<TracklaserObstacle>().RandomInitialization();
            run.Commands("wait 3");
            Assert.Equal(life, Life(robot));
        }
    }

    /// <summary>The helicopter zone's module, built as the track lays it, with the robot at its start.</summary>
    static Module HelicopterModule(Run run, RunbotPlayer robot)
    {
        Run.ClearTrack();
        // Unlike Place, the prefab is not moved under the current module and Initialize is not
        // called; its own Module is returned.
        GameObject go = ObstacleTests.Ahead(robot, "HelicopterA", 2f);
        return go.GetComponent<Module>();
    }

    [Fact]
    public void APathBlockerClosesTheRightLaneUntilTheUnblocker()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            RunBotController controller = robot.GetComponent<RunBotController>();
            Module module = HelicopterModule(run, robot);
            ObstacleTests.RunTo(run, robot, module.transform.Find("PathBlocker").gameObject, -1f);
            // Past the blocker, a swipe right leaves the robot in the Center path. Past the
            // unblocker, the same swipe reaches Right.
            run.Commands("swipe right", "wait 0.5");
            Assert.Equal(GameMode.RUNNING_PATHS.Center, controller.GetCurrentPath());
            ObstacleTests.RunTo(run, robot, module.transform.Find("PathUnblocker").gameObject, -1f);
            run.Commands("swipe right", "wait 0.5");
            Assert.Equal(GameMode.RUNNING_PATHS.Right, controller.GetCurrentPath());
        }
    }

    [Fact]
    public void TheSuperTriggerActsEachAfterItsDelay()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            Blackboard.Instance.godMode = true;
            Module module = HelicopterModule(run, robot);
            BreakableObject billboard = module.transform.Find("Billboard").GetComponent<BreakableObject>();
            // The test stops at the trigger. The warning lamp is on at once, the smoke plays by
            // 0.6 s and the billboard breaks by 1.2 s, each after its own delay.
            ObstacleTests.RunTo(run, robot, module.transform.Find("SuperTrigger").gameObject, -0.5f);
            Assert.True(module.transform.Find("WarningLamp").gameObject.activeSelf);
            Assert.True(billboard.normalObject.activeSelf);
            run.Commands("wait 0.6");
            Assert.True(module.transform.Find("Smoke").GetComponent<ParticleSystem>().isPlaying);
            run.Commands("wait 0.6");
            Assert.False(billboard.normalObject.activeSelf);
        }
    }
}
