// Death and what follows it: the save-me pop-up, its revives and its countdown to the game over.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DeathTests
{
    /// <summary>A game past the tutorial with these coins, running; then the robot is killed (the debug key).</summary>
    static RunbotPlayer Dead(Run run, int coins, Dictionary<string, float> extra = null)
    {
        // GGInt starts null. Only the video test sets it, after the death, and it clears it again.
        GameAnalyticsSDK.GameAnalytics.GGInt = null;
        run.PastTheTutorial();
        // The save's power-up table is replaced before the run starts. This way a Revive card is
        // already held when the robot dies.
        if (extra != null) Blackboard.Instance.saveData.extraPowerUp = extra;
        Blackboard.Instance.saveData.batteryCells = coins;
        // The 12 s let the run get going before the kill.
        run.Commands("click Button Play", "wait 12");
        RunbotPlayer robot = GameObject.FindWithTag("Player").GetComponent<RunbotPlayer>();
        run.Commands("key Space");
        Assert.Equal(RunbotPlayer.CHARACTER_STATES.Dead, robot.currentState);
        return robot;
    }

    static bool Shown(string name)
    {
        // The result is false both when no active object has the name and when it is inactive in
        // the hierarchy.
        GameObject go = GameObject.Find(name);
        return go != null && go.activeInHierarchy;
    }

    [Fact]
    public void PayingTwoHundredCoinsRevivesTheRobotAndTheRunGoesOn()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = Dead(run, 300);
            // Read before the revive, for the check below.
            float difficulty = GameMode.Instance.difficulty.currentValue;
            // Four seconds are enough for the save-me pop-up to appear after the death.
            run.Commands("wait 4");
            Assert.True(Shown("SaveMePopUp"));
            int coins = Blackboard.Instance.saveData.batteryCells;
            run.Commands("click Button SaveMe", "wait 4");
            Assert.False(Shown("SaveMePopUp"));
            // The revive costs 200 coins, and 300 were given so the payment can go through.
            Assert.Equal(coins - 200, Blackboard.Instance.saveData.batteryCells);
            Assert.Equal(RunbotPlayer.CHARACTER_STATES.Running, robot.currentState);
            Assert.True(robot.gameObject.activeInHierarchy);
            // A paid revive lowers the difficulty by one but not below its minimum. For example, 3
            // becomes 2, and a level already at the minimum stays there.
            Assert.Equal(System.Math.Max(difficulty - 1, GameMode.Instance.difficulty.min), GameMode.Instance.difficulty.currentValue);
            Vector3 at = robot.transform.position;
            run.Commands("wait 2");
            // Moving more than 5 m in 2 s shows the run is going on again.
            Assert.True(Vector3.Distance(at, robot.transform.position) > 5f);
            Assert.True(Mathf.Abs(robot.transform.position.y) < 0.5f); // on the roof: the death was on the first module, and the revive puts the robot 5 m behind it
        }
    }

    [Fact]
    public void FallingIntoAGapKillsTheRobotAndTheSaveMeShows()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            // Past the first (passive) games, with only roofs with a gap to come and no obstacle on the way.
            Blackboard.Instance.saveData.goodPlayer = true;
            // The roofs zone now offers only the gap module, so the robot soon reaches a gap.
            ModulesManager.Instance.GetAllModulesFromZone(ModulesManager.ZONE.ROOFS).normalModules = new[] { Host.GamePrefabs.Get("RoofsGap").GetComponent<Module>() };
            // This allows up to 300 steps of 0.1 s, about 30 s. Clearing the track before each
            // step leaves the gap as the only way to die.
            for (int i = 0; i < 300 && robot.currentState != RunbotPlayer.CHARACTER_STATES.Dead; i++)
            {
                Run.ClearTrack();
                run.Commands("wait 0.1");
            }

            Assert.Equal(RunbotPlayer.CHARACTER_STATES.Dead, robot.currentState);
            // Caught by the gap's fall trigger (4 m below the roofs), not by the drop's time-out.
            Assert.InRange(robot.transform.position.y, -5f, -2f);
            run.Commands("wait 4");
            Assert.True(Shown("SaveMePopUp"));
        }
    }

    [Fact]
    public void TooFewCoinsOpenTheStore()
    {
        using (Run run = new Run().Start())
        {
            // 100 coins are below the 200 a revive costs.
            RunbotPlayer robot = Dead(run, 100);
            run.Commands("wait 4");
            int coins = Blackboard.Instance.saveData.batteryCells;
            // Two frames let the store open. Nothing is paid and the robot stays dead.
            run.Commands("click Button SaveMe", "frames 2");
            Assert.True(Shown("Store"));
            Assert.Equal(coins, Blackboard.Instance.saveData.batteryCells);
            Assert.Equal(RunbotPlayer.CHARACTER_STATES.Dead, robot.currentState);
        }
    }

    [Fact]
    public void WatchingTheVideoRevivesForFree()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = Dead(run, 100);
            // With GGInt set to "2", the save-me button revives through the video instead of
            // coins.
            GameAnalyticsSDK.GameAnalytics.GGInt = "2";
            run.Commands("wait 4");
            int coins = Blackboard.Instance.saveData.batteryCells;
            run.Commands("click Button SaveMe", "wait 4");
            GameAnalyticsSDK.GameAnalytics.GGInt = null;
            Assert.Equal(RunbotPlayer.CHARACTER_STATES.Running, robot.currentState);
            Assert.Equal(coins, Blackboard.Instance.saveData.batteryCells);
        }
    }

    [Fact]
    public void AReviveCardRevivesByItself()
    {
        using (Run run = new Run().Start())
        {
            // One Revive card is held. Within 8 s the robot runs again without any click, and the
            // pop-up is gone.
            RunbotPlayer robot = Dead(run, 100, new Dictionary<string, float> { { "Revive", 1f } });
            run.Commands("wait 8");
            Assert.Equal(RunbotPlayer.CHARACTER_STATES.Running, robot.currentState);
            Assert.False(Shown("SaveMePopUp"));
        }
    }

    [Fact]
    public void TheCountdownEndsInTheScoresResumeAndTheGameOver()
    {
        using (Run run = new Run().Start())
        {
            Dead(run, 100);
            // Ten seconds outlast the countdown, so the pop-up closes by itself.
            run.Commands("wait 10");
            Assert.False(Shown("SaveMePopUp"));
            string shown = run.Output("show");
            // The cast drops the fraction, so a distance of 123.9 must be shown as 123.
            Assert.Contains("PreGameOver/CurrentDistance: " + ((int)GameMode.Instance.GetDistance()), shown);
            // Continue from the scores resume leads to the game over screen and state.
            run.Commands("click Button Continue", "frames 2");
            Assert.True(Shown("GameOver"));
            Assert.Equal(GameMode.GAME_STATE.GAME_OVER, GameMode.Instance.gameState);
        }
    }
}
