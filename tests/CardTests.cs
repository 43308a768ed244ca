// The game over's cards: a key from a box picked in the run opens a card; the first time the
// scripted tutorial rewards come, later a draw: a power-up, coins or a skin to take or sell.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CardTests
{
    /// <summary>A game past the tutorial with these coins where the robot picks a secret box, then
    /// dies; the cards open.</summary>
    static GameOverCards CardsOpen(Run run, int coins)
    {
        // GGInt is cleared here. DeathTests sets it to "2" to make the save-me button revive by
        // video, so clearing it keeps that path out of this run.
        GameAnalyticsSDK.GameAnalytics.GGInt = null;
        RunbotPlayer robot = run.Running();
        Blackboard.Instance.saveData.batteryCells = coins;
        // Kill the robot with the debug key, let the save-me countdown run out (10 s, as in
        // DeathTests), then continue to the cards.
        PickupTests.PickUp(run, robot, "SecretBox");
        Assert.Equal(1, GameMode.Instance.GetBoxPicked());
        run.Commands("key Space", "wait 10", "click Button Continue", "wait 2");
        return Object.FindObjectOfType<GameOverCards>();
    }

    [Fact]
    public void TheFirstCardsGiveAPowerUpCoinsAndASkinTakenForHalfItsPrice()
    {
        using (Run run = new Run().Start())
        {
            GameOverCards cards = CardsOpen(run, 1000);
            RunbotSaveGame save = Blackboard.Instance.saveData;
            // On the first game over, one picked box gives three tries. Past the first time, the
            // same box gives one (see the last test).
            Assert.Equal("3", cards.trys.text);

            // The reward is checked only after OnAnimationFinish. The test sends it by hand after
            // each click.
            run.Commands("click Button Card1", "send Card1 OnAnimationFinish");
            // Exactly one power-up must have been granted. Its name is kept so its mini card can
            // be found on the next run.
            string power = Assert.Single(save.extraPowerUp.Keys);
            Assert.Equal("2", cards.trys.text);

            int coins = save.batteryCells;
            run.Commands("click Button Card2", "send Card2 OnAnimationFinish");
            Assert.InRange(save.batteryCells - coins, 50, 500);

            coins = save.batteryCells;
            // The third card's skin pop-up comes after the interstitial ends. OnInterFinish is
            // sent for it, then one frame lets the pop-up show.
            run.Commands("click Button Card3", "send Card3 OnAnimationFinish", "send InterPopUp OnInterFinish", "frames 1");
            PopUpInfoCanvas reward = cards.popUp;
            Assert.True(reward.gameObject.activeInHierarchy);
            int price = int.Parse(reward.textValue.text);
            run.Commands("click Button Take");
            // Taking charges half the shown price, rounded down by integer division. For example,
            // a price of 301 costs 150 coins.
            Assert.Equal(coins - price / 2, save.batteryCells);
            Assert.Equal(SkinsManager.ElementType.MATERIAL, save.equipedSkin.type);
            Assert.False(reward.gameObject.activeInHierarchy);
            // With this flag cleared, later game overs draw cards instead of giving the tutorial
            // rewards.
            Assert.False(save.firstTimeRewardCard);

            // The next run starts with the power-up, on the HUD's mini cards.
            run.Commands("click Button CardsContinue", "wait 6", "click Button Run", "wait 3");
            CardView view = Object.FindObjectOfType<CardView>();
            // CheckKey gives the sprite for the power-up name. One active mini card must show that
            // sprite.
            Sprite card = view.CheckKey(power);
            Assert.Contains(view.cards, c => c.gameObject.activeSelf && c.sprite == card);
        }
    }

    [Fact]
    public void ADrawnSkinCanBeSoldForItsPrice()
    {
        using (Run run = new Run().Start())
        {
            GameOverCards cards = CardsOpen(run, 1000);
            // Replacing the scripted rewards makes the first card give a special skin, so the Sell
            // choice can be reached.
            cards.tutorialRewards = new List<RewardType> { RewardType.SPECIAL_SKIN };
            RunbotSaveGame save = Blackboard.Instance.saveData;
            run.Commands("click Button Card1", "send Card1 OnAnimationFinish", "send InterPopUp OnInterFinish", "frames 1");
            int coins = save.batteryCells;
            int price = int.Parse(cards.popUp.textValue.text);
            run.Commands("click Button Sell");
            // Selling adds the full shown price, while taking costs half of it.
            Assert.Equal(coins + price, save.batteryCells);
            Assert.False(cards.popUp.gameObject.activeInHierarchy);
        }
    }

    [Fact]
    public void AfterTheFirstTimeAKeyDrawsAndNoKeysLeftDrawNothing()
    {
        using (Run run = new Run().Start())
        {
            // Set before CardsOpen, so this game over already uses the later, drawn rules.
            Blackboard.Instance.saveData.firstTimeRewardCard = false;
            GameOverCards cards = CardsOpen(run, 0);
            RunbotSaveGame save = Blackboard.Instance.saveData;
            Assert.Equal("1", cards.trys.text);
            run.Commands("click Button Card1", "send Card1 OnAnimationFinish", "send InterPopUp OnInterFinish", "frames 1");
            Assert.Equal("0", cards.trys.text);
            // Once no tries are left, the continue button shows.
            Assert.True(GameObject.Find("Button CardsContinue").activeInHierarchy);

            int coins = save.batteryCells;
            int powerUps = save.extraPowerUp.Count;
            // The ?. keeps a card with no sprite comparable as null. A click with no tries must
            // leave coins, power-ups and the card's sprite unchanged.
            string sprite = GameObject.Find("Button Card2").GetComponent<Image>().sprite?.name;
            run.Commands("click Button Card2");
            Assert.Equal(coins, save.batteryCells);
            Assert.Equal(powerUps, save.extraPowerUp.Count);
            Assert.Equal(sprite, GameObject.Find("Button Card2").GetComponent<Image>().sprite?.name);
        }
    }
}
