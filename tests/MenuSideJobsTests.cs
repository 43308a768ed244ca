/*
 * Starts the game headless, waits for the menu, changes state through PlayerPrefs, the save data
 * or clicks, and reads the result back. Results come from the singletons, the JSON save under the
 * user's name, the log, and the scene dump that "show" prints. Tests that check persistence quit
 * and start the same Run again, so the game reloads from what it stored; those tests dispose the
 * Run in a finally block. The last class checks the catalogue's lookups and order directly.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

public class MenuSideJobsTests
{
    /// <summary>
    /// Whole seconds since the fixed UTC epoch in the code, the same count that the lives
    /// timestamps are written in.
    /// </summary>
    static int Now() { return (int)(DateTime.UtcNow - new DateTime(2014, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds; }

    /// <summary>
    /// The save file sits in the run's data folder and is named after the OS user.
    /// </summary>
    static string Saved(Run run) { return File.ReadAllText(Path.Combine(run.Data, Environment.UserName + ".json")); }

    [Fact]
    public void BelowTheMaximumTheMenuCountsDownAndTheRefillVideoAddsALife()
    {
        using (Run run = new Run().Start())
        {
            // Back from two runs: three lives, the next one due in a minute and five seconds.
            PlayerPrefs.SetInt("Lives", 3);
            // Now minus secondsToEarnALife plus 65 means only secondsToEarnALife minus 65 seconds
            // have passed. The pattern allows 01:00 to 01:05 because the wait uses up some of the
            // remaining 65 seconds.
            PlayerPrefs.SetInt("LivesSaveTimestamp", Now() - LivesManager.secondsToEarnALife + 65);
            string shown = run.Output("wait 3", "show");
            Assert.True(shown.Contains("Canvas/Content/Lives/NumLives: 3/5"), shown);
            Assert.Matches("Canvas/Content/Lives/Countdown: 01:0[0-5]", shown);

            // One second past a full interval, so the next check grants a life and 3 becomes 4.
            PlayerPrefs.SetInt("LivesSaveTimestamp", Now() - LivesManager.secondsToEarnALife - 1);
            Assert.Contains("Canvas/Content/Lives/NumLives: 4/5", run.Output("wait 2", "show"));

            // With no lives and a fresh timestamp, Play leads to the refill offer, whose buttonGet
            // video adds exactly one life.
            PlayerPrefs.SetInt("Lives", 0);
            PlayerPrefs.SetInt("LivesSaveTimestamp", Now());
            run.Commands("click Button Play", "wait 1", "click buttonGet", "wait 1");
            Assert.Equal(1, Singleton<LivesManager>.Instance.livesAvailable);
            // The pop-up may be gone entirely or only hidden; either case passes.
            Assert.False(GameObject.Find("Canvas/RefillPopUp") != null && GameObject.Find("Canvas/RefillPopUp").activeInHierarchy);
        }
    }

    [Fact]
    public void TheCatalogueLoadsThenTheMenuShows()
    {
        using (Run run = new Run().Start())
        {
            string log = run.Output("wait 3");
            Assert.Contains("Downloading bundle: 0%", log);
            Assert.NotNull(SkinsManager.Instance.GetAssetBundle());
            Assert.Equal(5, SkinsManager.Instance.collection.Count);
            // The pop-up is reached through its parent because GameObject.Find does not return
            // inactive objects.
            Assert.False(GameObject.Find("Canvas").transform.Find("DownloadingPopUp").gameObject.activeSelf);
            Assert.True(GameObject.Find("Canvas/Content").activeSelf);
        }
    }

    [Fact]
    public void AFailedCatalogueIsReportedAndTheMenuShows()
    {
        using (Run run = new Run().Start())
        {
            // An unreachable bundle address is set before the menu's wait, so the download fails.
            Blackboard.Instance.onlineAssetBundleUrl = "http://skins.example";
            string log = run.Output("wait 3");
            Assert.Contains("WWW download had an error:couldn't connect to host", log);
            Assert.Null(SkinsManager.Instance.GetAssetBundle());
            // The menu still shows without a bundle.
            Assert.True(GameObject.Find("Canvas/Content").activeSelf);
        }
    }

    [Fact]
    public void TheInventoryChangesTheSkinTheRobotWearsItAndTheNextStartToo()
    {
        Run run = new Run().Start();
        try
        {
            run.Commands("wait 3");
            RunbotSaveGame save = Blackboard.Instance.saveData;
            save.UnlockItem(SkinsManager.Instance.GetElementFromCollection("CompleteSkinRed"), true);
            save.UnlockItem(SkinsManager.Instance.GetElementFromCollection("CompleteSkinBlue"), true);
            string shown = run.Output("click Button Inventory", "wait 1", "show");
            Assert.Contains("Canvas/InventoryPopUp/SkinsCount: 3/30", shown);
            // None seen yet: the two unlocked and the default; each change counts one seen.
            Assert.Contains("Canvas/InventoryPopUp/NewSkins: +3", shown);

            // Left from the default steps to Red, and views counts that one change.
            run.Commands("click Button Skin Left");
            Assert.Equal(1, save.views);
            Assert.Equal("CompleteSkinRed", save.equipedSkin.name);
            // The change reaches the skin manager, the menu robot's material and the saved JSON
            // straight away.
            Assert.StartsWith("CompleteSkinRed", SkinsManager.Instance.CurrentSkin.name);
            Assert.StartsWith("CompleteSkinRed", GameObject.Find("Robot/Body").GetComponent<SkinnedMeshRenderer>().sharedMaterial.name);
            Assert.Contains("\"_equipedSkin\":{\"name\":\"CompleteSkinRed\"", Saved(run));

            run.Commands("click Button Skin Right", "click Button Skin Right");
            Assert.Equal("RobotCyborgMenu", save.equipedSkin.name);
            // At the default, stepping right wraps back to Red.
            run.Commands("click Button Skin Right");
            Assert.Equal("CompleteSkinRed", save.equipedSkin.name);

            // The same Run quits and starts again, so the equipped skin and the owned count must
            // come back from the save.
            run.Commands("quit");
            run.Start().Commands("wait 3");
            Assert.Equal("CompleteSkinRed", Blackboard.Instance.saveData.equipedSkin.name);
            Assert.StartsWith("CompleteSkinRed", GameObject.Find("Robot/Body").GetComponent<SkinnedMeshRenderer>().sharedMaterial.name);
            Assert.Contains("Canvas/InventoryPopUp/SkinsCount: 3/30", run.Output("click Button Inventory", "wait 1", "show"));
        }
        finally { run.Dispose(); }
    }

    [Fact]
    public void TheRobotRunsInTheEquippedSkin()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3");
            Blackboard.Instance.saveData.UnlockItem(SkinsManager.Instance.GetElementFromCollection("CompleteSkinRed"), true);
            // Right then Left ends on Red, which equips it; Back closes the inventory before Play.
            run.Commands("click Button Inventory", "wait 1", "click Button Skin Right", "click Button Skin Left", "click Button Inventory Back");
            // Nine seconds cover the cutscene and the game scene load.
            run.Commands("click Button Play", "wait 9");
            Assert.Equal("Game", Player.LoadedScene);
            Assert.StartsWith("CompleteSkinRed", GameObject.FindWithTag("Player").GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial.name);
        }
    }

    [Fact]
    public void TheBadgeCountsTheUpgradesThePlayerCanBuyNow()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3");
            // The badge is hidden while nothing can be bought.
            Assert.False(GameObject.Find("Canvas/Content/UpgradesBadge").GetComponent<Renderer>().enabled);

            // High experience and 1000 soft coins make some upgrades affordable. The count is the
            // number the badge must show.
            Blackboard.Instance.saveData.playerExperience = 500000f;
            Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, 1000);
            int count = Blackboard.Instance.saveData.GetPurchasablesUpgradeOfCategory(RunbotSaveGame.SHOP_CATEGORIES.NONE);
            Assert.True(count > 0);
            Assert.True(GameObject.Find("Canvas/Content/UpgradesBadge").GetComponent<Renderer>().enabled);
            // The quantity in the label's text is wrapped in a black color tag.
            Assert.Contains("Canvas/Content/UpgradesBadge/Quantity: <color=#000000FF>" + count + "</color>", run.Output("show"));

            // The menu reloaded by the debug tool's Reset, not through SceneLoader: the badge that
            // went with it no longer hears the bank.
            new GameObject("ResetLevel").AddComponent<ResetLevel>();
            run.Commands("click Reset", "wait 3");
            // A bank change after the reset leaves the reloaded badge as it was.
            Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, 10);
            Assert.True(GameObject.Find("Canvas/Content/UpgradesBadge").GetComponent<Renderer>().enabled);
        }
    }

    [Fact]
    public void AnArmorSkinSetWithoutArmorPartsWaitsForTheArmor()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3");
            SkinsManager skins = SkinsManager.Instance;
            // No armor yet: LoadArmor2 puts the default armor skin first, then the armor in it.
            skins.LoadArmor2("Armor1");
            Assert.StartsWith(SkinsManager.DEFAULT_MATERIAL, GameObject.Find("Robot/Chest/Armor1Chest").GetComponent<Renderer>().sharedMaterial.name);
            // Removed, as the box reward's default armor does; its skin reset, then loaded again.
            skins.RemoveArmor();
            skins.ResetArmorSkin();
            skins.LoadArmor2("Armor1");
            // After the removal and reset, loading again must bring the armor's head part back.
            Assert.NotNull(GameObject.Find("Robot/Chest/Head/Armor1Head"));
        }
    }

    [Fact]
    public void BoughtVisualUpgradesShowOnTheRobot()
    {
        Run run = new Run().Start();
        try
        {
            run.Commands("wait 3");
            Assert.False(GameObject.Find("Robot/Chest/Head/UpgradeHead") != null);
            Blackboard.Instance.saveData.SetUpgradeLevel(RunbotSaveGame.ROBOT_UPGRADES.VisualHead, 1);
            // The upgrade is saved explicitly so the restart loads it.
            Blackboard.Instance.SaveGame();
            run.Commands("quit");
            run.Start().Commands("wait 3");
            Assert.NotNull(GameObject.Find("Robot/Chest/Head/UpgradeHead"));
            // Only the head upgrade was set, so the chest stays bare.
            Assert.Null(GameObject.Find("Robot/Chest/UpgradeChest"));
        }
        finally { run.Dispose(); }
    }

    [Fact]
    public void APackBoughtInTheStoreEndsUnpaid()
    {
        using (Run run = new Run().Start())
        {
            string log = run.Output("wait 3", "click Button Store", "wait 1", "click Button Buy Pack1", "wait 1");
            // The purchase reports False, and the coins stay at the starting 100.
            Assert.Contains("result: False", log);
            Assert.Equal(100, Blackboard.Instance.saveData.batteryCells);
        }
    }

    [Fact]
    public void TheDifficultyToggleSwitchesTheFlagThatTheRunUses()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3");
            Assert.False(Blackboard.Instance.hardcodeDifficultyEnabled);
            run.Commands("click Toggle Difficulty");
            // The toggle flips the flag. The run started afterwards counts one hardcore game and
            // no casual one.
            Assert.True(Blackboard.Instance.hardcodeDifficultyEnabled);
            run.Commands("click Button Play", "wait 8");
            Assert.Equal("Game", Player.LoadedScene);
            Assert.Equal(1, Blackboard.Instance.saveData.hardcoreCounter);
            Assert.Equal(0, Blackboard.Instance.saveData.casualCounter);
        }
    }

    [Fact]
    public void TheQualityComesFromTheDeviceItsChangeTurnsObjectsOffAndIsKept()
    {
        Run run = new Run().Start();
        try
        {
            run.Commands("wait 3");
            QualitySettingsConfigurator quality = QualitySettingsConfigurator.Instance;
            Assert.Equal(QualitySettingsConfigurator.Quality.Ultra, quality.currentQualitySetting);
            Assert.NotNull(GameObject.Find("HangarDust"));
            Assert.True(GameObject.Find("Main Camera").GetComponent<MobileBloom>().enabled);

            quality.SetQuality(QualitySettingsConfigurator.Quality.Low);
            Assert.Null(GameObject.Find("HangarDust"));
            Assert.False(GameObject.Find("Main Camera").GetComponent<MobileBloom>().enabled);
            // The quality is stored by name in PlayerPrefs, and after the restart it is read back
            // and applied.
            Assert.Equal("Low", PlayerPrefs.GetString("QualitySettings"));

            run.Commands("quit");
            run.Start().Commands("wait 3");
            Assert.Equal(QualitySettingsConfigurator.Quality.Low, QualitySettingsConfigurator.Instance.currentQualitySetting);
            Assert.Null(GameObject.Find("HangarDust"));
        }
        finally { run.Dispose(); }
    }

    [Fact]
    public void ALowFrameRateLowersTheQuality()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3");
            // The watcher is given a minimum of 100 frames per second, which this run does not
            // reach, so it lowers the quality within the wait.
            UnityEngine.Object.FindObjectOfType<FPSQualityAutoSetting>().minAcceptableFramerate = 100f;
            string log = run.Output("wait 5");
            Assert.Contains("Decrease Quality FPSQualityAutoSetting", log);
            // From Ultra, the decrease lands on Extreme and is stored the same way as a manual
            // change.
            Assert.Equal(QualitySettingsConfigurator.Quality.Extreme, QualitySettingsConfigurator.Instance.currentQualitySetting);
            Assert.Equal("Extreme", PlayerPrefs.GetString("QualitySettings"));
        }
    }

    [Fact]
    public void TextsComeFromTheTableAndTheFirstShareGrantsItsCoinsOnce()
    {
        using (Run run = new Run().Start())
        {
            string shown = run.Output("wait 3", "show");
            Assert.Contains("Canvas/Content/Toggle Difficulty/Hard/Label: HARD", shown);
            Assert.Contains("Canvas/Content/Button Share/FirstTime: SHARE +200", shown);

            run.Commands("click Button Share");
            // The first share adds 200 to the starting 100 and switches the label to its later
            // text.
            Assert.Equal(300, Blackboard.Instance.saveData.batteryCells);
            Assert.Contains("Canvas/Content/Button Share/OtherTime: SHARE", run.Output("show"));
            run.Commands("click Button Share");
            // A second share pays nothing, and the spent first-time flag is written to the save
            // file.
            Assert.Equal(300, Blackboard.Instance.saveData.batteryCells);
            Assert.Contains("\"firstTimeShare\":false", Saved(run));
        }
    }
}

public class MenuRuleTests
{
    [Fact]
    public void TheCatalogueFiltersByTypeAndCategoryCheapestFirst()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3");
            SkinsManager skins = SkinsManager.Instance;
            // Materials are listed cheapest first, so this is their price order.
            Assert.Equal(new[] { "SpecialSkinNeon", "CompleteSkinRed", "CompleteSkinBlue", "CompleteSkinGold" },
                skins.GetElementsFromCollection(SkinsManager.ElementType.MATERIAL).Select(e => e.name));
            Assert.Equal(new[] { "Armor1" }, skins.GetElementsFromCollection(SkinsManager.ElementType.ARMOR).Select(e => e.name));
            Assert.Empty(skins.GetElementsFromCollection(SkinsManager.ElementType.SUBSTANCE));
            Assert.Equal(new[] { "CompleteSkinRed", "CompleteSkinBlue", "CompleteSkinGold" },
                skins.GetElementsFromCollection("CompleteSkins").Select(e => e.name));
            // An empty category name gives null rather than an empty list, unlike a type with no
            // elements.
            Assert.Null(skins.GetElementsFromCollection(""));
            // An unknown name gives null.
            Assert.Null(skins.GetElementFromCollection("Nothing"));
        }
    }
}
