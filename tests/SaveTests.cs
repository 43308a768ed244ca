/*
 * Round-trips a save game through DataStore. Fields of several kinds (counts, a float, a flag, an
 * upgrade level, a dictionary, a list, a nested power-up value and a skin) are stored under one
 * key, read back through a second DataStore instance and compared one by one.
 */
using System.Collections.Generic;
using Xunit;

public class SaveTests
{
    [Fact]
    public void SaveGameRoundTripsThroughDataStore()
    {
        using (Run run = new Run().Start())
        {
            RunbotSaveGame save = new RunbotSaveGame();
            save.batteryCells = 1500;
            save.playerExperience = 2500.5f;
            save.showTutorialsaved = false;
            save.SetUpgradeLevel(RunbotSaveGame.ROBOT_UPGRADES.SystemsJetpack, 2);
            save.extraPowerUp = new Dictionary<string, float> { { "NightMode", 1f } };
            save.customization.Add("Head");
            save.powerUpMagnetic.currentValue = 7f;
            save.equipedSkin = new SkinsManager.ElementDefinition { name = "RedSkin" };

            DataStore<RunbotSaveGame> store = new DataStore<RunbotSaveGame>();
            store.Store(save, "roundtrip");
            // A separate DataStore instance reads the key back.
            RunbotSaveGame loaded = new DataStore<RunbotSaveGame>().Retrieve("roundtrip");

            Assert.Equal(1500, loaded.batteryCells);
            Assert.Equal(2500.5f, loaded.playerExperience);
            Assert.False(loaded.showTutorialsaved);
            Assert.Equal(2, loaded.GetUpgradeLevel(RunbotSaveGame.ROBOT_UPGRADES.SystemsJetpack));
            Assert.Equal(1f, loaded.extraPowerUp["NightMode"]);
            Assert.Equal(new[] { "Head" }, loaded.customization);
            // powType was never set above, yet it must come back as MAGNETIC.
            Assert.Equal(PowType.MAGNETIC, loaded.powerUpMagnetic.powType);
            Assert.Equal(7f, loaded.powerUpMagnetic.currentValue);
            Assert.Equal("RedSkin", loaded.equipedSkin.name);
        }
    }
}
