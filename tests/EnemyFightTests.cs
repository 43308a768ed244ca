// The fight with the enemies: drones come once the difficulty is high enough; a drone's laser hurts
// the robot unless an auto-shield charge takes it; the shield button raises the shield; the aim trigger locks on a drone and an
// auto-missile or a tap kills it (mission KILL_DRONE); the helicopter boss comes in its zone and attacks.
using UnityEngine;
using Xunit;

public class EnemyFightTests
{
    /// <summary>A running game whose difficulty spawns a drone now.</summary>
    static FlyingEnemy Drone(Run run, RunbotPlayer robot, int missiles)
    {
        Blackboard.Instance.saveData.goodPlayer = true;
        robot.robotSpecs.currentAutoShootCharges = missiles;
        GameMode.Instance.ChangeDifficulty(GameDirector.Instance.difficultyToSpawnEnemies);
        GameDirector.Instance.accumulatedProbabilityToSpawnEnemy = GameDirector.Instance.probabilityToSpawnEnemy;
        FlyingEnemy drone = null;
        for (int i = 0; i < 60 && drone == null; i++) { run.Commands("wait 0.1"); drone = Object.FindObjectOfType<FlyingEnemy>(); }
        Assert.NotNull(drone);
        return drone;
    }

    /// <summary>A running game with this many auto-shield charges, until a drone's laser has hit the
    /// robot (its life or a charge less); with the track's obstacles gone, only the laser can.</summary>
    static RunbotPlayer ShotByADrone(Run run, int shieldCharges)
    {
        RunbotPlayer robot = run.Running();
        robot.robotSpecs.currentAutoShieldCharges = shieldCharges;
        LifeModule life = robot.GetComponent<LifeModule>();
        Drone(run, robot, 0);
        for (int i = 0; i < 80 && life.GetLife() == life.maxLife && robot.robotSpecs.currentAutoShieldCharges == shieldCharges; i++)
        {
            Run.ClearTrack();
            run.Commands("wait 0.1");
        }
        return robot;
    }

    static float Kills() { return BravoMissionManager.Instance.Get("KILL_DRONE").GetCurrentQuantity(); }

    [Fact]
    public void ADronesLaserCostsTheRobotEnergy()
    {
        using (Run run = new Run().Start())
        {
            LifeModule life = ShotByADrone(run, 0).GetComponent<LifeModule>();
            Assert.True(life.GetLife() < life.maxLife);
        }
    }

    [Fact]
    public void AnAutoShieldChargeTakesADronesShot()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = ShotByADrone(run, 2);
            LifeModule life = robot.GetComponent<LifeModule>();
            // The shot hit the raised shield, which shows it.
            Assert.InRange(robot.shield.GetComponent<Renderer>().material.GetFloat("_echoHitMix0"), -1.1f, -0.8f);
            run.Commands("wait 1");
            Assert.Equal(1, robot.robotSpecs.currentAutoShieldCharges);
            Assert.Equal(life.maxLife, life.GetLife());
        }
    }

    [Fact]
    public void TheShieldButtonRaisesTheShieldAndStartsItsCooldown()
    {
        using (Run run = new Run().Start())
        {
            run.PastTheTutorial();
            Blackboard.Instance.saveData.SetUpgradeLevel(RunbotSaveGame.ROBOT_UPGRADES.DefenseShieldGenerator, 1);
            RunbotPlayer robot = run.Running();
            Assert.False(robot.IsShieldEnabled());
            run.Commands("click ShieldButton", "frames 2");
            Assert.True(robot.IsShieldEnabled());
            Assert.True(GameObject.Find("ShieldButton").GetComponent<HudShield>().enabled);
        }
    }

    [Fact]
    public void TheAimLocksOnADroneAndAnAutoMissileKillsIt()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            float kills = Kills();
            FlyingEnemy drone = Drone(run, robot, 5);
            run.Commands("wait 0.5");
            Assert.NotNull(Object.FindObjectOfType<AimReticle>());
            // The missile leaves 2 s after the lock and flies to the drone.
            for (int i = 0; i < 40 && drone.gameObject.activeSelf; i++) run.Commands("wait 0.1");
            Assert.False(drone.gameObject.activeSelf);
            Assert.Null(Object.FindObjectOfType<AimReticle>());
            Assert.Equal(kills + 1, Kills());
        }
    }

    static int DronesCounted()
    {
        return (int)typeof(FlyingEnemy).GetField("enabledEnemies", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
    }

    [Fact]
    public void ADroneIsCountedOnceAndOnlyWhileItFlies()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            FlyingEnemy drone = Drone(run, robot, 0);
            run.Commands("wait 1");
            Assert.Equal(1, DronesCounted());
            // Shot down, then sent away with the others (as each death of the robot does) twice.
            drone.GetLifeModule().LossLife(drone.GetLifeModule().maxLife, robot.gameObject);
            EnemiesManager.Instance.RemoveEnemiesFromScreen();
            run.Commands("wait 1");
            EnemiesManager.Instance.RemoveEnemiesFromScreen();
            run.Commands("wait 1");
            Assert.Equal(0, DronesCounted());
        }
    }

    [Fact]
    public void WithNoMissilesLeftATapShootsTheAimedDrone()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            float kills = Kills();
            FlyingEnemy drone = Drone(run, robot, 0);
            run.Commands("wait 0.5");
            float life = drone.GetLifeModule().GetLife();
            run.Commands("tap 640 200");
            Assert.True(drone.GetLifeModule().GetLife() < life);
            for (int i = 0; i < 10 && drone.gameObject.activeSelf; i++) run.Commands("tap 640 200", "wait 0.2");
            Assert.False(drone.gameObject.activeSelf);
            Assert.Equal(kills + 1, Kills());
            // The aim let go of the dead drone: the next one that comes is aimed at.
            Drone(run, robot, 0);
            run.Commands("wait 0.5");
            Assert.NotNull(Object.FindObjectOfType<AimReticle>());
        }
    }

    [Fact]
    public void TheHelicopterComesInItsZoneAndAttacks()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = ZoneTests.ToZone(run, ModulesManager.ZONE.HELICOPTER);
            Helicopter helicopter = null;
            for (int i = 0; i < 100 && helicopter == null; i++) { run.Commands("wait 0.1"); helicopter = Object.FindObjectOfType<Helicopter>(); }
            Assert.NotNull(helicopter);
            Assert.Equal(ModulesManager.ZONE.HELICOPTER, GameDirector.Instance.CurrentZone);
            // It flies ahead, turns to the robot and attacks with its cannons' lasers.
            string log = run.Output("wait 8");
            Assert.Contains("ATTACKING STATE", log);
            Assert.True(helicopter.transform.position.x > robot.transform.position.x + 10f);
            // The aim locked on it as it flew ahead, and the auto-missile hit it.
            Assert.True(helicopter.GetLifeModule().GetLife() < helicopter.GetLifeModule().maxLife);
        }
    }

    /// <summary>The helicopter once it has come in its zone.</summary>
    static Helicopter Boss(Run run)
    {
        Helicopter helicopter = null;
        for (int i = 0; i < 100 && helicopter == null; i++) { run.Commands("wait 0.1"); helicopter = Object.FindObjectOfType<Helicopter>(); }
        Assert.NotNull(helicopter);
        return helicopter;
    }

    [Fact]
    public void TheHelicoptersLasersCostTheRobotEnergy()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = ZoneTests.ToZone(run, ModulesManager.ZONE.HELICOPTER);
            robot.robotSpecs.currentAutoShieldCharges = 0;
            LifeModule life = robot.GetComponent<LifeModule>();
            Helicopter helicopter = Boss(run);
            run.Commands("wait 6");
            float before = life.GetLife();
            // With the track's obstacles and drones gone, only the helicopter's lasers can hurt the robot.
            for (int i = 0; i < 100 && life.GetLife() >= before; i++)
            {
                Run.ClearTrack();
                foreach (FlyingEnemy drone in Object.FindObjectsOfType<FlyingEnemy>())
                    drone.gameObject.SetActive(false);
                before = Mathf.Max(before, life.GetLife());
                run.Commands("wait 0.1");
            }
            Assert.True(life.GetLife() < before);
            Assert.True(helicopter.gameObject.activeSelf);
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheHelicopterKilledBeforeItsNextAttackDoesNotAttackAgain(bool afterTheRearAttack)
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = ZoneTests.ToZone(run, ModulesManager.ZONE.HELICOPTER);
            Blackboard.Instance.godMode = true;
            robot.robotSpecs.currentAutoShootCharges = 0;
            Helicopter helicopter = Boss(run);
            Transform boss = helicopter.transform, runner = robot.transform;
            if (afterTheRearAttack)
            {
                // After its attack from behind the robot it is put back ahead at once, then waits a second.
                float ahead = 0f, before;
                int frames = 0;
                do { before = ahead; run.Commands("frames 1"); ahead = Vector3.Dot(boss.position - runner.position, runner.forward); }
                while (++frames < 3600 && ahead < before + 5f);
                Assert.True(frames < 3600);
                run.Commands("wait 0.3");
            }
            else
            {
                // The appearing ends after 4 s; it starts to attack 1.2 s later.
                run.Commands("wait 4.5");
            }
            helicopter.GetLifeModule().LossLife(helicopter.GetLifeModule().maxLife, helicopter.gameObject);
            Assert.DoesNotContain("ATTACKING STATE", run.Output("wait 2"));
        }
    }

    [Fact]
    public void TheHelicoptersDeathForcesTheZoneChangeOnceAndItGoes()
    {
        using (Run run = new Run().Start())
        {
            ZoneTests.ToZone(run, ModulesManager.ZONE.HELICOPTER);
            Helicopter helicopter = Boss(run);
            run.Commands("wait 2");
            helicopter.GetLifeModule().LossLife(helicopter.GetLifeModule().maxLife, helicopter.gameObject);
            run.Commands("wait 2");
            // It spun down and is gone, and it forced the zone change once: the count of modules
            // to the change goes on from one short of it.
            Assert.False(helicopter.gameObject.activeSelf);
            int forced = (int)GameDirector.Instance.modulesToChangeZone.currentValue - 1;
            for (int i = 0; i < 100 && GameDirector.totalModulesToChangeZone == forced; i++) run.Commands("wait 0.1");
            run.Commands("wait 1");
            Assert.NotEqual(forced, GameDirector.totalModulesToChangeZone);
        }
    }
}
