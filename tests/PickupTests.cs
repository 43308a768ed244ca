// Pick-ups met on the run: batteries and power cores raise the coin counters and the save's
// totals, secret boxes the box count, power-ups their HUD charges and effects.
using System.Linq;
using UnityEngine;
using Xunit;

public class PickupTests
{
    /// <summary>A copy of the pick-up prefab in the robot's lane, meters ahead at hand height,
    /// the track's own pick-ups and obstacles put away; runs until it is 5 m behind.</summary>
    internal static GameObject PickUp(Run run, RunbotPlayer robot, string prefab)
    {
        Run.ClearTrack();
        // Deactivation runs before the copy is made, so only the placed copy stays active to be
        // picked.
        foreach (PowerItem item in Object.FindObjectsOfType<PowerItem>())
            item.gameObject.SetActive(false);
        GameObject go = ObstacleTests.Ahead(robot, prefab, 10f);
        // The copy goes 10 m ahead and is lifted 1 m; RunTo with -5 runs the robot until it is 5 m
        // past it.
        go.transform.position += Vector3.up;
        ObstacleTests.RunTo(run, robot, go, -5f);
        return go;
    }

    static string Shown(Run run, string path)
    {
        // Takes the first line of the show output that holds the path and a colon, and returns the
        // trimmed text after the last colon. Example: "Canvas/MoneyPauseGamePlay/Coins: 12" gives
        // "12".
        return run.Output("show").Split('\n').First(l => l.Contains(path + ":")).Split(':').Last().Trim();
    }

    [Fact]
    public void ABatteryRaisesTheCoinsCounterAndTheSavedTotal()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            RunbotSaveGame save = Blackboard.Instance.saveData;
            float total = save.totalBatteriesPicked;
            int run0 = GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative);
            string shown = Shown(run, "MoneyPauseGamePlay/Coins");

            PickUp(run, robot, "PowerItemX3");

            // One PowerItemX3 must add 3 to the run's relative count, the save's total and the
            // number shown on the HUD.
            Assert.Equal(run0 + 3, GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative));
            Assert.Equal(total + 3, save.totalBatteriesPicked);
            Assert.Equal(int.Parse(shown) + 3, int.Parse(Shown(run, "MoneyPauseGamePlay/Coins")));
        }
    }

    [Fact]
    public void APowerCoreRaisesTheSavedPowerCores()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            RunbotSaveGame save = Blackboard.Instance.saveData;
            float total = save.totalBravocoinsPicked;

            PickUp(run, robot, "BravoCoin");

            // One power core adds exactly 1 to the save's total.
            Assert.Equal(total + 1, save.totalBravocoinsPicked);
        }
    }

    [Fact]
    public void ASecretBoxRaisesTheBoxCount()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            int boxes = GameMode.Instance.GetBoxPicked();
            PickUp(run, robot, "SecretBox");
            Assert.Equal(boxes + 1, GameMode.Instance.GetBoxPicked());
        }
    }

    [Fact]
    public void ArmorAndShieldRefillsRaiseTheRobotsCharges()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            PickUp(run, robot, "PowerUpArmor");
            // Each refill must bring its charge count from 0 to 1; armor also shows its HUD icon.
            Assert.Equal(1, robot.robotSpecs.currentAutoArmorCharges);
            Assert.True(robot.hudPlayer.Armor.gameObject.activeSelf);
            PickUp(run, robot, "PowerUpShield");
            Assert.Equal(1, robot.robotSpecs.currentAutoShieldCharges);
        }
    }

    [Fact]
    public void MultipliersPickedRaiseTheScoreMultiplier()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            // The multiplier is read before any pick, so the check is relative to whatever the run
            // started with.
            float before = GameMode.Instance.GetCurrentScoreMultiplier();
            // Each one raises it by 5 over 20 picks, in whole steps: the first step by the fifth.
            for (int i = 0; i < 5; i++) PickUp(run, robot, "PowerUpMultiplier");
            Assert.Equal(before + 1f, GameMode.Instance.GetCurrentScoreMultiplier());
        }
    }

    [Fact]
    public void TheJetpackFliesTheRobotAndLandsIt()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            // The height is read while running. The jetpack must lift the robot more than 1 m
            // above it, and after 12 s the robot must be back on it to one decimal place.
            float floor = robot.transform.position.y;
            PickUp(run, robot, "PowerUpJetpack");
            Assert.Equal(RunbotPlayer.CHARACTER_STATES.Flying, robot.currentState);
            Assert.True(robot.transform.position.y > floor + 1f);
            run.Commands("wait 12");
            Assert.Equal(RunbotPlayer.CHARACTER_STATES.Running, robot.currentState);
            Assert.Equal(floor, robot.transform.position.y, 1);
        }
    }
}
