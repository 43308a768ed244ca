// The game director on a run: difficulty rises as modules pass; its raffles and counters; and
// obstacles jumped at their pass points (mines, a multi-lane barrier).
using UnityEngine;
using Xunit;

public class DirectorTests
{
    /// <summary>
    /// The signed distance of the obstacle along the robot's forward axis: positive ahead, negative
    /// behind. For example, an obstacle passed 10 m ago gives -10.
    /// </summary>
    static float Ahead(RunbotPlayer robot, GameObject obstacle)
    {
        return Vector3.Dot(obstacle.transform.position - robot.transform.position, robot.transform.forward);
    }

    [Fact]
    public void DifficultyRisesAsModulesPass()
    {
        using (Run run = new Run().Start())
        {
            run.Running();
            GameDirector director = GameDirector.Instance;
            float before = GameMode.Instance.difficulty.currentValue;
            // One module short of the next level: the next module the robot enters raises it.
            director.totalModulesToChangeDifficulty = director.GetModulesToChangeDifficulty() - 1;
            run.Commands("wait 6");
            Assert.Equal(before + 1f, GameMode.Instance.difficulty.currentValue);
            // The counter starts over after the level rises, so it is back near zero.
            Assert.True(director.totalModulesToChangeDifficulty < 3);
        }
    }

    [Theory]
    [InlineData("Mine")]
    [InlineData("MultiObstacle")]
    public void ASwipeUpJumpsAMineOrABarrierAtItsPassPoint(string prefab)
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            // The track is emptied so the placed obstacle is the only thing in the robot's way.
            Run.ClearTrack();
            LifeModule life = robot.GetComponent<LifeModule>();
            float before = life.GetLife();
            GameObject obstacle = ObstacleTests.Ahead(robot, prefab, 12f);
            // The barrier is moved 1.25 m along the robot's right before the run to it.
            if (prefab == "MultiObstacle") obstacle.transform.position += robot.transform.right * 1.25f;
            ObstacleTests.RunTo(run, robot, obstacle, 4f);
            // The log is captured across the swipe and the wait, so exceptions thrown meanwhile
            // can be checked.
            string output = run.Output("swipe up", "wait 3");

            Assert.DoesNotContain("Exception", output);
            // The robot is more than 10 m past the obstacle and has lost no life, so it cleared
            // the obstacle and was not hit.
            Assert.True(Ahead(robot, obstacle) < -10f);
            Assert.Equal(before, life.GetLife());
        }
    }
}

public class DirectorRulesTests
{
    /// <summary>
    /// Starting a run gives GameDirector.Instance a live state for the rule checks.
    /// </summary>
    static GameDirector Director(Run run)
    {
        run.Running();
        return GameDirector.Instance;
    }

    [Fact]
    public void TheModulesToTheNextLevelDoubleOutOfHardcoreAndGrowInTheFlyingZone()
    {
        using (Run run = new Run().Start())
        {
            GameDirector director = Director(run);
            int level = (int)GameMode.Instance.difficulty.currentValue;
            // The table is indexed by the current level. For example, with an entry of 4 the three
            // checks below expect 4, 8 and 10.
            int entry = director.modulesToChangeDifficulty[level];
            // With hardcodeDifficultyEnabled on, the entry is used as it is. Off, it is doubled,
            // and the flying zone adds 2 more.
            Blackboard.Instance.hardcodeDifficultyEnabled = true;
            Assert.Equal(entry, director.GetModulesToChangeDifficulty());
            Blackboard.Instance.hardcodeDifficultyEnabled = false;
            Assert.Equal(entry * 2, director.GetModulesToChangeDifficulty());
            director.currentZone = ModulesManager.ZONE.FLYING;
            Assert.Equal(entry * 2 + 2, director.GetModulesToChangeDifficulty());
        }
    }

    [Fact]
    public void TheCoinAndMultiplierRafflesWinByTheirTenthCallAndStartOver()
    {
        using (Run run = new Run().Start())
        {
            GameDirector director = Director(run);
            // A step of 0.1 from zero makes each raffle's chance grow by 0.1 per losing call. It
            // reaches 1 by the tenth call.
            director.bravoCoinprobabilityIncreaseStep = 0.1f;
            director.multiplierXPowerUpProbabilityIncreaseStep = 0.1f;
            GameDirector.accumulatedProbabilityToSpawnABravoCoin = 0f;
            GameDirector.accumulatedProbabilityToSpawnAMultiplierXp = 0f;
            int coin = 0, multiplier = 0;
            // Each loop counts losing calls and stops at the first win. A count under 10 means the
            // raffle won within ten calls.
            for (int i = 0; i < 10 && !director.SpawnBravoCoinRaffle(); i++) coin++;
            for (int i = 0; i < 10 && !director.SpawnMultiplierXpRaffle(); i++) multiplier++;
            Assert.True(coin < 10);
            Assert.True(multiplier < 10);
            // A win sets the accumulated chance back to zero.
            Assert.Equal(0f, GameDirector.accumulatedProbabilityToSpawnABravoCoin);
            Assert.Equal(0f, GameDirector.accumulatedProbabilityToSpawnAMultiplierXp);
        }
    }

    [Fact]
    public void ASpecialItemWaitsItsDelayAfterTheLastOne()
    {
        using (Run run = new Run().Start())
        {
            GameDirector director = Director(run);
            // The chance is certain, so only the delay since the last special item can make a call
            // lose.
            director.specialItemBaseProbability = 1f;
            director.delayBetweenSpecialItemSpawn = 1000f;
            Assert.False(director.SpawnSpecialItemRaffle());
            director.delayBetweenSpecialItemSpawn = 0f;
            // With no delay the call wins and resets the accumulator. That win is the new last
            // spawn, so the long delay blocks the next call.
            Assert.True(director.SpawnSpecialItemRaffle());
            Assert.Equal(0f, GameDirector.accumulatedProbabilityToSpawnASpecialItem);
            director.delayBetweenSpecialItemSpawn = 1000f;
            Assert.False(director.SpawnSpecialItemRaffle());
        }
    }

    [Fact]
    public void AForcedZoneChangeIsOneModuleAwayAndASkipUsesOneCall()
    {
        using (Run run = new Run().Start())
        {
            GameDirector director = Director(run);
            director.ForceZoneChange();
            // Forcing a zone change puts the static zone counter one short of the module count, so
            // the next module changes the zone.
            Assert.Equal((int)director.modulesToChangeZone.currentValue - 1, GameDirector.totalModulesToChangeZone);
            director.SkipNextModule = true;
            // SkipNextModule makes one call return no module and clears the flag.
            // disableModuleGeneration also makes the call return none.
            Assert.Null(director.LoadNextModule(director.lastModule));
            Assert.False(director.SkipNextModule);
            director.disableModuleGeneration = true;
            Assert.Null(director.LoadNextModule(director.lastModule));
        }
    }

    [Fact]
    public void ResettingKeepsTheZoneCounterAndClearsTheOthers()
    {
        using (Run run = new Run().Start())
        {
            GameDirector director = Director(run);
            // The zone counter is static and set through the class, while the other counters
            // belong to the instance.
            GameDirector.totalModulesToChangeZone = 5;
            director.totalModulesToChangeDirection = 3;
            director.totalModulesToChangeAltitude = 3;
            director.accumulatedProbabilityToSpawnEnemy = 0.5f;
            // ResetCounters leaves the zone count at 5 and sets the direction, altitude and enemy
            // counters to zero.
            director.ResetCounters();
            Assert.Equal(5, GameDirector.totalModulesToChangeZone);
            Assert.Equal(0, director.totalModulesToChangeDirection);
            Assert.Equal(0, director.totalModulesToChangeAltitude);
            Assert.Equal(0f, director.accumulatedProbabilityToSpawnEnemy);
        }
    }
}
