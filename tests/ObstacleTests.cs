// Obstacles met on the run: the right swipe clears them and counts its mission, the wrong one (or
// none) hits them; hits cost energy or are taken by armor, and enough of them end the run.
using UnityEngine;
using Xunit;

public class ObstacleTests
{
    /// <summary>A copy of the obstacle prefab in the robot's lane, meters ahead, facing the robot.</summary>
    internal static GameObject Ahead(RunbotPlayer robot, string prefab, float meters)
    {
        // The copy stands on the ground (y 0) along the robot's forward direction, so it lies in
        // the robot's current lane whichever way the track turns, and it faces the same way as the
        // robot.
        GameObject go = Object.Instantiate(Host.GamePrefabs.Get(prefab));
        Transform t = robot.transform;
        go.transform.position = new Vector3(t.position.x, 0f, t.position.z) + t.forward * meters;
        go.transform.rotation = t.rotation;
        return go;
    }

    static float Mission(string name) { return BravoMissionManager.Instance.Get(name).GetCurrentQuantity(); }

    static void Enable(params string[] missions) { foreach (string m in missions) BravoMissionManager.Instance.Get(m).enabled = true; }

    static float Ahead(RunbotPlayer robot, GameObject obstacle)
    {
        // Signed distance along the robot's forward axis: 12 m ahead gives 12, and 10 m behind
        // gives -10. A negative limit in RunTo therefore means "this far past it".
        return Vector3.Dot(obstacle.transform.position - robot.transform.position, robot.transform.forward);
    }

    /// <summary>Runs until the obstacle is at most meters ahead.</summary>
    internal static void RunTo(Run run, RunbotPlayer robot, GameObject obstacle, float meters)
    {
        // One frame per step, capped at 600 steps, so a robot that never gets close still ends the
        // loop.
        for (int i = 0; i < 600 && Ahead(robot, obstacle) > meters; i++) run.Commands("frames 1");
    }

    /// <summary>Meets the obstacle with the swipe (none if null) 4 m before it and runs 3 s past it.</summary>
    static GameObject Meet(Run run, RunbotPlayer robot, string prefab, string swipe)
    {
        Run.ClearTrack();
        // Placing at 12 m and running to 4 m means the swipe comes at the same distance before
        // every obstacle.
        GameObject obstacle = Ahead(robot, prefab, 12f);
        RunTo(run, robot, obstacle, 4f);
        // With a null swipe no command is sent, so the robot runs into the obstacle.
        if (swipe != null) run.Commands("swipe " + swipe);
        run.Commands("wait 3");
        return obstacle;
    }

    [Theory]
    [InlineData("ObstacleVault", "up", "JUMP_OVER_OBSTACLE")]
    [InlineData("ObstacleSlide", "down", "SLIDE_UNDER_OBSTACLE")]
    [InlineData("ObstacleDodge", "left", "DODGE_OBSTACLE")]
    public void TheRightSwipeClearsTheObstacleAndCountsItsMission(string prefab, string swipe, string mission)
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            Enable(mission);
            float life = robot.GetComponent<LifeModule>().GetLife();

            GameObject obstacle = Meet(run, robot, prefab, swipe);

            // A cleared obstacle stays active and ends more than 10 m behind the robot. Life is
            // unchanged and the mission counts exactly one.
            Assert.True(obstacle.activeSelf);
            Assert.True(Ahead(robot, obstacle) < -10f);
            Assert.Equal(life, robot.GetComponent<LifeModule>().GetLife());
            Assert.Equal(1f, Mission(mission));
        }
    }

    [Theory]
    [InlineData("ObstacleSlide", "up")]
    [InlineData("ObstacleJump", null)]
    public void TheWrongSwipeHitsTheObstacleAndCostsEnergy(string prefab, string swipe)
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            UnityEngine.UI.Image bar = robot.hudPlayer.energyBar;
            float life = robot.GetComponent<LifeModule>().GetLife(), fill = bar.fillAmount;

            GameObject obstacle = Meet(run, robot, prefab, swipe);

            // A hit obstacle must be deactivated, and both life and the HUD energy bar's fill must
            // drop.
            Assert.False(obstacle.activeSelf);
            Assert.True(robot.GetComponent<LifeModule>().GetLife() < life);
            Assert.True(bar.fillAmount < fill);
        }
    }

    [Theory]
    [InlineData(1)]
    [InlineData(3)]
    public void ArmorTakesTheHitInsteadOfTheEnergy(int charges)
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            // Setting the charges directly means one hit is expected to spend exactly one charge
            // and leave life unchanged: 3 becomes 2, and 1 becomes 0.
            robot.robotSpecs.currentAutoArmorCharges = charges;
            float life = robot.GetComponent<LifeModule>().GetLife();

            GameObject obstacle = Meet(run, robot, "ObstacleJump", null);

            Assert.False(obstacle.activeSelf);
            Assert.Equal(life, robot.GetComponent<LifeModule>().GetLife());
            Assert.Equal(charges - 1, robot.robotSpecs.currentAutoArmorCharges);
        }
    }

    [Fact]
    public void AnObstacleOfItsOwnWithNoEffectHidesOnlyItselfWhenHit()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            float life = robot.GetComponent<LifeModule>().GetLife();
            Run.ClearTrack();
            GameObject obstacle = Ahead(robot, "ObstacleJump", 12f);
            // With no particle effect and the obstacle moved under its own parent (world position
            // kept), a hit must deactivate only the obstacle and not the parent.
            obstacle.GetComponent<Obstacle>().onDestroyParticles = null;
            GameObject holder = new GameObject("Holder");
            obstacle.transform.SetParent(holder.transform, true);

            RunTo(run, robot, obstacle, 4f);
            run.Commands("wait 3");

            Assert.False(obstacle.activeSelf);
            Assert.True(holder.activeSelf);
            Assert.True(robot.GetComponent<LifeModule>().GetLife() < life);
        }
    }

    [Fact]
    public void ASwipeThatTwoObstaclesInRangeDoNotTakeMovesTheRobotOnce()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            Transform t = robot.transform;
            // The robot first moves one lane right, so there is a lane to its left for the later
            // swipe.
            run.Commands("swipe right", "wait 0.5");
            Vector3 right = t.position;
            Run.ClearTrack();
            GameObject first = Ahead(robot, "ObstacleVault", 12f);
            // Two vaults at 12 and 13 m are both in range when the left swipe comes, and neither
            // takes a left swipe. The robot must move exactly one track width left, not two, to
            // one decimal place.
            Ahead(robot, "ObstacleVault", 13f);
            RunTo(run, robot, first, 4f);
            run.Commands("swipe left", "wait 0.5");
            Assert.Equal(-ModulesManager.Instance.tracksWidth, Vector3.Dot(t.position - right, t.right), 1);
        }
    }

    [Fact]
    public void EnoughHitsKillTheRobotAndEndTheGame()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            // Two unarmored hits: the first leaves the game running and the second kills the
            // robot.
            Meet(run, robot, "ObstacleJump", null);
            Assert.Equal(GameMode.GAME_STATE.RUNNING, GameMode.Instance.gameState);
            Meet(run, robot, "ObstacleDodge", null);
            Assert.Equal(RunbotPlayer.CHARACTER_STATES.Dead, robot.currentState);
            Assert.Equal(GameMode.GAME_STATE.GAME_OVER, GameMode.Instance.gameState);
        }
    }

    [Fact]
    public void AKillZoneEndsTheGame()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            Run.ClearTrack();
            Ahead(robot, "FallKillTrigger", 8f);
            run.Commands("wait 2");
            Assert.Equal(GameMode.GAME_STATE.GAME_OVER, GameMode.Instance.gameState);
        }
    }

    [Fact]
    public void FiveSecondsWithNoFloorBelowEndTheGame()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            // The roofs give way under the robot.
            foreach (Collider floor in Object.FindObjectsOfType<Collider>())
                if (floor.gameObject.layer == LayerMask.NameToLayer("Floor")) floor.enabled = false;
            // Still running after 4 s and over after 6 s, so the limit falls between them.
            run.Commands("wait 4");
            Assert.Equal(GameMode.GAME_STATE.RUNNING, GameMode.Instance.gameState);
            run.Commands("wait 2");
            Assert.Equal(GameMode.GAME_STATE.GAME_OVER, GameMode.Instance.gameState);
        }
    }
}
