/*
 * Starts the game headless through Run and checks what happens at boot. A first start finds no
 * save, creates one, reaches the main menu and writes a file named after the user. A second start
 * on the same data folder loads that file. A score saved on a day other than the stored one is
 * kept under today's day number.
 */
using System;
using System.IO;
using Xunit;

public class BootTests
{
    [Fact]
    public void FirstStartMakesASaveAndTheNextLoadsIt()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 2");
            Assert.Contains("NO SAVED DATA FOUND, CREATING A NEW ONE", run.Log);
            Assert.Equal("MainMenu", UnityEngine.Headless.Player.LoadedScene);
            Blackboard.Instance.saveData.batteryCells = 321;
            run.Commands("quit");
            Assert.True(File.Exists(Path.Combine(run.Data, Environment.UserName + ".json")));

            // Only log text written after this length belongs to the second start.
            int before = run.Log.Length;
            Host.Program.Start(run.Data, 1, false);
            Assert.DoesNotContain("NO SAVED DATA FOUND", run.Log.Substring(before));
            Assert.Equal(321, Blackboard.Instance.saveData.batteryCells);
        }
    }

    [Fact]
    public void DailyScoreOfANewDayIsKeptUnderThatDay()
    {
        using (Run run = new Run().Start())
        {
            RunbotSaveGame save = Blackboard.Instance.saveData;
            // Any day other than today will do, so day 2 is used when today is day 1.
            save.lastYearDayNumber = DateTime.UtcNow.DayOfYear == 1 ? 2 : 1;
            Blackboard.Instance.SaveDailyRewardData(40f);
            Assert.Equal(DateTime.UtcNow.DayOfYear, save.lastYearDayNumber);
            Assert.Equal(40f, save.currentDayTotalScore);
        }
    }
}
