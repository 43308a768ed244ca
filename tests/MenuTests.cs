/*
 * Drives the main menu end to end through a headless Run. Each test starts a fresh Run inside a
 * using block, so it is disposed when the test ends. The test sends the run text commands, then
 * checks the shown UI text, the singletons' save data, PlayerPrefs and the saved JSON file.
 * Commands run in the order given, so each assert sees the state left by every earlier command.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

public class MenuTests
{
    [Fact]
    public void TheMenuShowsCoinsAndLives()
    {
        using (Run run = new Run().Start())
        {
            string shown = run.Output("wait 3", "show");
            Assert.Contains("Canvas/Content/Coins: 100", shown);
            Assert.Contains("Canvas/Content/Lives/NumLives: 5/5", shown);
        }
    }

    [Fact]
    public void TheTogglesChangeAndSaveTheVolumes()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3", "click Toggle Music", "click Toggle Sound");
            Assert.Equal(0f, Blackboard.Instance.saveData.musicVolume);
            Assert.Equal(0f, SoundManager.Instance.volume);
            // The save file is named after the current OS user and sits under the run's data
            // folder; after both toggles it must hold each volume as 0.0.
            string saved = File.ReadAllText(Path.Combine(run.Data, Environment.UserName + ".json"));
            Assert.Contains("\"musicVolume\":0.0", saved);
            Assert.Contains("\"soundVolume\":0.0", saved);

            run.Commands("click Toggle Music");
            // A second click on the music toggle is expected to bring back the kept original
            // volume, not a fixed value.
            Assert.Equal(Blackboard.Instance.saveData.musicVolumeOriginal, Blackboard.Instance.saveData.musicVolume);
        }
    }

    [Fact]
    public void PlaySpendsALifeCountsThePlayAndLoadsTheGame()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3", "click Button Play");
            Assert.Equal(4, PlayerPrefs.GetInt("Lives"));
            Assert.Equal(1, Blackboard.Instance.saveData.timesPlayed);
            run.Commands("wait 8");
            Assert.Equal("Game", Player.LoadedScene);
        }
    }

    [Fact]
    public void WithNoLivesPlayOpensTheRefillPopUp()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3");
            // Lives are forced to zero after the menu is up, with the save timestamp set to now.
            // Play must then open the refill pop-up instead of loading a game, so the scene and
            // the play count stay as they were.
            PlayerPrefs.SetInt("Lives", 0);
            PlayerPrefs.SetInt("LivesSaveTimestamp", Singleton<LivesManager>.Instance.ConvertToUnixTimestamp(DateTime.Now));
            run.Commands("click Button Play", "wait 3");
            Assert.True(GameObject.Find("Canvas/RefillPopUp").activeInHierarchy);
            Assert.Equal("MainMenu", Player.LoadedScene);
            Assert.Equal(0, Blackboard.Instance.saveData.timesPlayed);
        }
    }
}
