// The end of a run after the save-me countdown: the run's coins banked (doubled by the bonuses),
// the record and the distance saved; the card draw's shares; retry and the menu button.
using System;
using System.Collections.Generic;
using ElmeNex.Utils.Reward;
using UnityEngine;
using Xunit;

public class GameOverTests
{
    /// <summary>Picks a battery worth 3 on the run (after those the intro met), returns the run's coins, then the robot is killed (the debug key).</summary>
    static int PickThreeAndDie(Run run, RunbotPlayer robot)
    {
        PickupTests.PickUp(run, robot, "PowerItemX3");
        // Relative counts this run's coins including the intro's, so the check is at least 3
        // rather than exactly 3.
        int picked = GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative);
        Assert.True(picked >= 3);
        run.Commands("key Space");
        return picked;
    }

    /// <summary>
    /// Runs one game with the given bonuses set and returns how many coins were banked per coin
    /// picked, so each active bonus shows up as a doubling.
    /// </summary>
    static int Banked(bool doubleCoins, bool batteriesBonus)
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            RunbotSaveGame save = Blackboard.Instance.saveData;
            save.doubleCoinsPurchased = doubleCoins;
            // An end time an hour ahead puts the batteries bonus in force for this run.
            save.batteriesBonusDateTimeToFinish = batteriesBonus ? DateTime.UtcNow.AddHours(1).ToString() : "";
            int coins = save.batteryCells;
            int picked = PickThreeAndDie(run, robot);
            // This is integer division of banked by picked: for example, 12 banked for 3 picked
            // gives 4.
            return (save.batteryCells - coins) / picked;
        }
    }

    [Fact]
    public void DeathBanksTheRunsCoinsTheRecordAndTheDistance()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = run.Running();
            RunbotSaveGame save = Blackboard.Instance.saveData;
            // The record is zeroed so that this run's distance, whatever it turns out to be, must
            // become the new record.
            save.bestRecord = 0f;
            float total = save.totalDistanceRun;
            int coins = save.batteryCells;
            int picked = PickThreeAndDie(run, robot);
            float distance = GameMode.Instance.GetDistance();
            Assert.Equal(coins + picked, save.batteryCells);
            Assert.Equal(distance, save.bestRecord);
            // The total is a float sum, so it is compared to 2 decimal places.
            Assert.Equal(total + distance, save.totalDistanceRun, 2);
            // Banking empties the run's relative coin count.
            Assert.Equal(0, GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative));
        }
    }

    [Fact]
    public void TheBankedCoinsAreDoubledByEachActiveBonus()
    {
        Assert.Equal(2, Banked(true, false));
        Assert.Equal(4, Banked(true, true));
    }

    [Fact]
    public void RetrySpendsALifeAndStartsANewRun()
    {
        using (Run run = new Run().Start())
        {
            run.Running();
            int lives = Singleton<LivesManager>.Instance.livesAvailable;
            GameMode old = GameMode.Instance;
            // The robot dies, the countdown is waited out, Continue opens the game over, and Run
            // then retries at the cost of one life.
            run.Commands("key Space", "wait 10", "click Button Continue", "wait 6", "click Button Run", "wait 3");
            Assert.Equal(lives - 1, Singleton<LivesManager>.Instance.livesAvailable);
            // Unity's overloaded equality makes a destroyed object compare equal to null, so this
            // checks that the retry destroyed the old game mode.
            Assert.True(old == null);
            Assert.NotNull(GameMode.Instance);
            Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            // A second retry starts its run once: the games gone took their handlers with them.
            string log = run.Output("wait 12", "key Space", "wait 10", "click Button Continue", "wait 6", "click Button Run", "wait 3");
            Assert.Equal(lives - 2, Singleton<LivesManager>.Instance.livesAvailable);
            // The log covers only the second retry, and exactly one match of the start line is
            // allowed in it.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(log, "design Game:Start"));
        }
    }

    [Fact]
    public void TheMenuButtonGoesBackToTheMainMenu()
    {
        using (Run run = new Run().Start())
        {
            run.Running();
            run.Commands("key Space", "wait 10", "click Button Continue", "wait 6", "click Button Home", "wait 3");
            Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            // The menu's Play button label appears in the scene dump only once the menu is back.
            Assert.Contains("Button Play/Text", run.Output("show"));
        }
    }

    [Fact]
    public void TheCardDrawGivesEachRewardItsShareAndTheRestNothing()
    {
        Dictionary<RewardType, int> seen = new Dictionary<RewardType, int>();
        // Ten thousand draws with shares of 10, 20, 30 and 30 percent. The expected counts put the
        // remaining 10 percent, about 1000 draws, on NONE.
        for (int i = 0; i < 10000; i++)
        {
            RewardType type = RewardsUtils.RamdomRewardBox(10, 20, 30, 30);
            // Tallies each type drawn; a type seen for the first time starts at 1.
            seen[type] = seen.TryGetValue(type, out int n) ? n + 1 : 1;
        }
        // Each range allows a few hundred either side of the share times 10000, for example 800 to
        // 1200 around 1000.
        Assert.InRange(seen[RewardType.SPECIAL_SKIN], 800, 1200);
        Assert.InRange(seen[RewardType.SKIN], 1700, 2300);
        Assert.InRange(seen[RewardType.MATERIAL], 2600, 3400);
        Assert.InRange(seen[RewardType.NONE], 800, 1200);
        // The coins share is what the cards read as a power-up.
        Assert.InRange(seen[RewardType.POWERUP], 2600, 3400);
    }
}
