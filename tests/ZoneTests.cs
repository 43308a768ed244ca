// The zones of a run: the roofs lead through their final modules to the flying and helicopter
// zones, and those back to the roofs.
using System.Linq;
using UnityEngine;
using Xunit;

public class ZoneTests
{
    /// <summary>Runs with the zone change due at the next module, to the zone's final module toward
    /// the zone asked for, and until the director is in that zone (at most seconds).</summary>
    internal static RunbotPlayer ToZone(Run run, ModulesManager.ZONE zone, float seconds = 20f)
    {
        RunbotPlayer robot = run.Running();
        // A player past the first (passive) games, whose modules count toward a zone change.
        Blackboard.Instance.saveData.goodPlayer = true;
        GameDirector director = GameDirector.Instance;
        // The director draws the next zone at random: leave it only the roofs and this one.
        ModulesManager.Instance.availibleModulesByZone = ModulesManager.Instance.availibleModulesByZone
            .Where(c => c.zone == ModulesManager.ZONE.ROOFS || c.zone == zone).ToArray();
        // Unsteered, the robot would meet the roofs' obstacles on the way.
        Blackboard.Instance.godMode = true;
        director.specialModulesSeparationCounter = 10;
        director.ForceZoneChange();
        for (int i = 0; i < seconds * 10 && director.CurrentZone != zone; i++)
        {
            run.Commands("wait 0.1");
        }
        return robot;
    }

    /// <summary>The zone change forced again: the zone's final module leads back to the roofs
    /// (with eachStep done before each tenth of a second).</summary>
    static void BackToTheRoofs(Run run, System.Action eachStep = null)
    {
        GameDirector.Instance.specialModulesSeparationCounter = 10;
        GameDirector.Instance.ForceZoneChange();
        for (int i = 0; i < 150 && GameDirector.Instance.CurrentZone != ModulesManager.ZONE.ROOFS; i++)
        {
            eachStep?.Invoke();
            run.Commands("wait 0.1");
        }
        Assert.Equal(ModulesManager.ZONE.ROOFS, GameDirector.Instance.CurrentZone);
    }

    [Fact]
    public void TheRoofsLeadToTheFlyingZoneWhereTheRobotFlies()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = ToZone(run, ModulesManager.ZONE.FLYING);
            Assert.Equal(ModulesManager.ZONE.FLYING, GameDirector.Instance.CurrentZone);
            run.Commands("wait 5");
            Assert.Equal(RunbotPlayer.CHARACTER_STATES.Flying, robot.currentState);
            // The take-off turned the shadow and the energy drain off.
            Assert.False(robot.shadow.activeSelf);
            Assert.False(robot.energyLoss);
            Assert.DoesNotContain("wrong the layer", run.Log);
            Assert.True(Object.FindObjectsOfType<FlyModule>().Length > 0);
            // Clouds stream up past the flying robot.
            CloudInfiniteGenerator clouds = Object.FindObjectOfType<CloudInfiniteGenerator>();
            Transform cloud = clouds.transform.GetChild(clouds.transform.childCount - 1);
            Assert.True(cloud.gameObject.activeSelf);
            float height = cloud.localPosition.y;
            run.Commands("frames 3");
            Assert.NotEqual(height, cloud.localPosition.y);
            // The clouds keep ahead of the robot as it flies.
            float ahead = Vector3.Dot(clouds.transform.position - robot.transform.position, robot.transform.forward);
            run.Commands("wait 1");
            Assert.Equal(ahead, Vector3.Dot(clouds.transform.position - robot.transform.position, robot.transform.forward), 0);
            Assert.NotEqual(GameMode.GAME_STATE.GAME_OVER, GameMode.Instance.gameState);

            // Its final module lands the robot back on the roofs, with its shadow and energy drain.
            BackToTheRoofs(run);
            run.Commands("wait 3");
            Assert.Equal(RunbotPlayer.CHARACTER_STATES.Running, robot.currentState);
            Assert.True(robot.shadow.activeSelf);
            Assert.True(robot.energyLoss);
            Assert.NotEqual(GameMode.GAME_STATE.GAME_OVER, GameMode.Instance.gameState);
            Assert.False(cloud.gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheRobotKilledInFlightIsNotShownAgain()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = ToZone(run, ModulesManager.ZONE.FLYING);
            run.Commands("wait 5");
            Assert.Equal(RunbotPlayer.CHARACTER_STATES.Flying, robot.currentState);
            Blackboard.Instance.godMode = false;
            robot.GetComponent<LifeModule>().LossLife(robot.GetComponent<LifeModule>().maxLife, new GameObject("Drone1"));
            run.Commands("frames 3");
            Assert.Equal(RunbotPlayer.CHARACTER_STATES.Dead, robot.currentState);
            Assert.True(robot.gameObject.activeSelf);
            Assert.False(robot.transform.Find("Robot2Mesh").GetComponent<SkinnedMeshRenderer>().enabled);
        }
    }

    [Fact]
    public void FlyingModulesTurnedAcrossTheFlightStillLeadToTheLanding()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = ToZone(run, ModulesManager.ZONE.FLYING);
            // FlyModule turns its modules at random: here each one comes at a right angle to the flight.
            Vector3 across = Vector3.Cross(Vector3.up, ModulesManager.Instance.GameDirection);
            BackToTheRoofs(run, () => { foreach (FlyModule module in Object.FindObjectsOfType<FlyModule>()) module.transform.forward = across; });
            run.Commands("wait 3");
            Assert.Equal(RunbotPlayer.CHARACTER_STATES.Running, robot.currentState);
        }
    }

    [Fact]
    public void TheRoofsLeadToTheHelicopterZoneAndBack()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = ToZone(run, ModulesManager.ZONE.HELICOPTER);
            Assert.Equal(ModulesManager.ZONE.HELICOPTER, GameDirector.Instance.CurrentZone);
            run.Commands("wait 3");
            Assert.Contains(Object.FindObjectsOfType<Module>(), m => m.moduleId == "HelicopterA");
            BackToTheRoofs(run);
            Assert.Equal(RunbotPlayer.CHARACTER_STATES.Running, robot.currentState);
        }
    }
}
