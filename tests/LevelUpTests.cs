// The game over's level up: the next level bought for coins (its construction ended through the
// video), its box reward equipped or sold, the reward's choice by level; and the double-coins video.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelUpTests
{
    /// <summary>A game past the tutorial with these coins and meters towards the level, ended;
    /// the level up open with its count done.</summary>
    internal static GameOverLevelUpCanvas LevelUpOpen(Run run, int coins, float meters, SkinsManager.ElementType? ownsAll = null)
    {
        GameAnalyticsSDK.GameAnalytics.GGInt = null;
        run.Running();
        RunbotSaveGame save = Blackboard.Instance.saveData;
        // When a type is given, every catalogue element of that type is added to the owned list,
        // so a reward of that type finds each one already owned.
        if (ownsAll != null)
            foreach (SkinsManager.ElementDefinition element in SkinsManager.Instance.GetElementsFromCollection(ownsAll.Value))
                save.customization.Add(element.name);
        // Coins and meters are set after the run starts and before the death, so the game over's
        // level up reads these values.
        save.batteryCells = coins;
        save.totalDistanceRun = meters;
        save.firstTimeGamePlay = false;
        // The robot dies, the countdown is waited out, and Continue opens the game over. The six
        // seconds let the level up's count finish before the canvas is looked up.
        run.Commands("key Space", "wait 10", "click Button Continue", "wait 6");
        return UnityEngine.Object.FindObjectOfType<GameOverLevelUpCanvas>();
    }

    static int Level()
    {
        // The level is the rounded rank number of the saved experience.
        return Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
    }

    [Fact]
    public void EnoughCoinsBuyTheNextLevelAndItsBoxRewardIsEquipped()
    {
        using (Run run = new Run().Start())
        {
            GameOverLevelUpCanvas levelUp = LevelUpOpen(run, 1000, 1000f);
            RunbotSaveGame save = Blackboard.Instance.saveData;
            Assert.Equal(1, Level());
            Assert.True(levelUp.levelUp.interactable);
            int coins = save.batteryCells;

            // Buying the level starts a construction instead of granting the level at once.
            run.Commands("click Button LevelUp");
            Assert.True(save.inConstruction);
            // timeR holds the construction's end in ticks, and that end must lie more than 29
            // minutes ahead.
            Assert.True(new DateTime(save.timeR) > DateTime.Now.AddMinutes(29));
            // GetItNow ends the construction through a rewarded video; the wait lets the video run
            // to its end.
            string log = run.Output("click Button GetItNow", "wait 8");
            Assert.Contains("REWARDED_VIDEO watched to the end", log);
            Assert.Equal(2, Level());
            // The level cost 200 of the coins set.
            Assert.Equal(coins - 200, save.batteryCells);
            Assert.False(save.inConstruction);

            // Level 1's reward in the table: a material, shown on the box's pop-up.
            SkinsManager.ElementDefinition reward = BoxReward.instance.elementToUnlock;
            Assert.Equal(SkinsManager.ElementType.MATERIAL, reward.type);
            Assert.True(BoxReward.instance.popUpInfo.gameObject.activeInHierarchy);
            // The pop-up's ClosePopUpAnim message is sent directly, and two frames let the close
            // take effect.
            run.Commands("click Button Equip", "send PopUpInfoBoxReward ClosePopUpAnim", "frames 2");
            Assert.Contains(reward.name, save.customization);
            Assert.Equal(reward.name, save.equipedSkin.name);
            // Equipping costs nothing, so the coins stay where the purchase left them.
            Assert.Equal(coins - 200, save.batteryCells);
            Assert.False(BoxReward.instance.popUpInfo.gameObject.activeInHierarchy);
        }
    }

    [Fact]
    public void OnceTheConstructionIsDoneTheLevelComesWithoutAVideoAndASoldBoxRewardPaysItsPrice()
    {
        using (Run run = new Run().Start())
        {
            LevelUpOpen(run, 1000, 1000f);
            RunbotSaveGame save = Blackboard.Instance.saveData;
            // A frame after the purchase the panel counts the construction as done: no video.
            string log = run.Output("click Button LevelUp", "frames 1", "click Button GetItNow", "wait 8");
            Assert.DoesNotContain("REWARDED_VIDEO", log);
            Assert.Equal(2, Level());
            SkinsManager.ElementDefinition reward = BoxReward.instance.elementToUnlock;
            int coins = save.batteryCells;
            run.Commands("click Button Sell");
            // Selling pays the element's price, truncated to an int, and leaves the element off
            // the owned list.
            Assert.Equal(coins + (int)reward.price, save.batteryCells);
            Assert.DoesNotContain(reward.name, save.customization);
        }
    }

    [Theory]
    [InlineData(SkinsManager.ElementType.ARMOR)]
    [InlineData(SkinsManager.ElementType.MATERIAL)]
    public void ATableRewardOfWhichThePlayerOwnsEveryOneGivesTheLevelWithoutAPopUp(SkinsManager.ElementType owned)
    {
        using (Run run = new Run().Start())
        {
            LevelUpOpen(run, 1000, 1000f, owned);
            // Level 1's table entry is a material. For the armor case it is switched to armor, so
            // in both cases the reward is a type of which the player owns every element.
            if (owned == SkinsManager.ElementType.ARMOR)
                BoxReward.instance.deterministicRewards[1].type = RewardType.ARMOR;
            string log = run.Output("click Button LevelUp", "frames 1", "click Button GetItNow", "wait 8");
            Assert.DoesNotContain("Exception", log);
            Assert.Equal(2, Level());
            // With nothing left to unlock, the box holds no element and shows no pop-up, yet the
            // level still rises.
            Assert.Null(BoxReward.instance.elementToUnlock);
            Assert.False(BoxReward.instance.popUpInfo.gameObject.activeInHierarchy);
        }
    }

    /// <summary>The ad reports this (its event, with this argument) for the video asked for, instead of the stand-in's watched video.</summary>
    static void AdReports(string ending, object argument)
    {
        // Clears the plugin's private pending list by reflection, so the queued watched video
        // never arrives. It then invokes the private static delegate named by ending with the
        // given argument; if no handler is attached, the ?. skips the call.
        System.Reflection.BindingFlags statics = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
        Type fyber = typeof(FyberPlugin.FyberCallback);
        ((System.Collections.IList)fyber.Assembly.GetType("FyberPlugin.FyberRunner").GetField("pending", statics).GetValue(null)).Clear();
        ((Delegate)fyber.GetField(ending, statics).GetValue(null))?.DynamicInvoke(argument);
    }

    [Theory]
    [InlineData("AdFinished")] // the video is closed before its end
    [InlineData("RequestFail")] // no video comes
    public void AGetItNowVideoNotWatchedGivesNoLevelNowNorAtALaterVideosEnd(string ending)
    {
        using (Run run = new Run().Start())
        {
            GameOverLevelUpCanvas levelUp = LevelUpOpen(run, 1000, 1000f);
            run.Commands("click Button LevelUp", "click Button GetItNow");
            // The button hides while the video is being asked for.
            Assert.False(levelUp.getItNow.gameObject.activeSelf);
            // Each ending gets the argument type its event takes: an AdResult with an aborted
            // close, or a RequestError.
            AdReports(ending, ending == "AdFinished" ? new FyberPlugin.AdResult(FyberPlugin.AdFormat.REWARDED_VIDEO, FyberPlugin.AdStatus.OK, "CLOSE_ABORTED") : new FyberPlugin.RequestError());
            string log = run.Output("wait 3");
            // The button returns so the player can ask again.
            Assert.True(levelUp.getItNow.gameObject.activeSelf);
            // A full video reported afterwards must not pay for the level that was given up.
            AdReports("AdFinished", new FyberPlugin.AdResult(FyberPlugin.AdFormat.REWARDED_VIDEO, FyberPlugin.AdStatus.OK, "CLOSE_FINISHED"));
            log += run.Output("wait 3");
            Assert.DoesNotContain("Exception", log);
            Assert.Equal(1, Level());
            // The construction is still running, and the level has not moved.
            Assert.True(Blackboard.Instance.saveData.inConstruction);
        }
    }

    [Fact]
    public void WithTooFewCoinsTheLevelUpOpensTheStore()
    {
        using (Run run = new Run().Start())
        {
            // With zero coins, the level up opens the store instead of starting a construction.
            LevelUpOpen(run, 0, 1000f);
            run.Commands("click Button LevelUp", "frames 2");
            Assert.True(GameObject.Find("Store").activeInHierarchy);
            Assert.False(Blackboard.Instance.saveData.inConstruction);
            Assert.Equal(1, Level());
        }
    }

    [Fact]
    public void TheBoxRewardIsArmorEveryFifthLevelElseTheTablesElseADraw()
    {
        using (Run run = new Run().Start())
        {
            // The box's reward is set by hand at each level below, so the coins and meters here do
            // not matter.
            LevelUpOpen(run, 0, 0f);
            RunbotSaveGame save = Blackboard.Instance.saveData;
            ExperienceModule experience = Blackboard.Instance.experienceModule;
            BoxReward box = BoxReward.instance;
            // Sets the experience to the start of the given level, has the box choose its reward,
            // and returns that reward's type.
            Func<int, RewardType> rewardAt = level =>
            {
                save.playerExperience = experience.GetLevelExp(level);
                box.SetReward();
                return box.rewardGift.type;
            };
            Assert.Equal(RewardType.ARMOR, rewardAt(4));
            Assert.Equal(RewardType.ARMOR, rewardAt(9));
            // Levels 7 and 8 are not armor levels, so their rewards come from the table.
            Assert.Equal(RewardType.MATERIAL, rewardAt(7));
            Assert.Equal(RewardType.SPECIAL_SKIN, rewardAt(8));
            int special = 0;
            for (int i = 0; i < 20; i++)
            {
                // Level 31 is past the table, so each call draws among none, material and special
                // skin.
                RewardType type = rewardAt(31);
                Assert.Contains(type, new[] { RewardType.NONE, RewardType.MATERIAL, RewardType.SPECIAL_SKIN });
                if (type == RewardType.SPECIAL_SKIN) special++;
            }
            // A special skin that could be drawn but was not given does not use up the range's one.
            Assert.True(special > 1);
        }
    }

    [Theory]
    [InlineData(27)] // (26) its first power-up range, five levels, runs past the table's 30
    [InlineData(31)] // (30) past the table
    public void TheLevelUpOpensForALevelNearOrPastTheEndOfTheRewardTable(int level)
    {
        using (Run run = new Run().Start())
        {
            run.Running();
            RunbotSaveGame save = Blackboard.Instance.saveData;
            // The experience is set before the death, so the game over opens at this level.
            save.playerExperience = Blackboard.Instance.experienceModule.GetLevelExp(level);
            int at = Level();
            Assert.DoesNotContain("Exception", run.Output("key Space", "wait 10", "click Button Continue", "wait 6"));
            // The level the level up opened at must be stored as the start of its power-up
            // rewards.
            Assert.Equal(at, save.initLevelPowReward);
            // The label text in the scene dump carries the same level number.
            Assert.Contains("CurrentLevel: 等级: " + at, run.Output("show"));
        }
    }

    [Fact]
    public void TheDoubleCoinsVideoAddsTheRunsCoinsOnce()
    {
        using (Run run = new Run().Start())
        {
            LevelUpOpen(run, 0, 0f);
            // Total counts all coins the run earned, which are what the video should add once
            // more.
            int earned = GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Total);
            Assert.True(earned > 0);
            int coins = Blackboard.Instance.saveData.batteryCells;
            GameAnalyticsSDK.GameAnalytics.GGInt = "2";
            // The second click finds the button already gone, so the reward cannot be taken twice.
            string log = run.Output("click Button Double", "frames 2", "click Button Double");
            GameAnalyticsSDK.GameAnalytics.GGInt = null;
            Assert.Contains("reward video watched to the end", log);
            Assert.Contains("no active button Button Double", log);
            Assert.Equal(coins + earned, Blackboard.Instance.saveData.batteryCells);
        }
    }
}
