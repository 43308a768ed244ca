// A returning player (a saved game from an earlier start): the tutorial, once over, stays over,
// and a tap skips the long intro to the short one; a new player's tap does not.
using UnityEngine;
using Xunit;

public class ReturningPlayerTests
{
    /// <summary>A first start whose tutorial is over, then a second start on the same data.</summary>
    static Run Returning()
    {
        Run run = new Run().Start().PastTheTutorial();
        Blackboard.Instance.saveData.firstTimeGamePlay = false;
        run.Commands("quit");
        return run.Start().Commands("wait 3");
    }

    static void UntilIntro(Run run)
    {
        run.Commands("click Button Play");
        for (int i = 0; i < 600 && (GameMode.Instance == null || !GameMode.Instance.sequence1.IsPlaying); i++) run.Commands("frames 2");
    }

    [Fact]
    public void TheNextGameAfterTheTutorialHasNoTutorial()
    {
        using (Run run = Returning())
        {
            Assert.False(Blackboard.Instance.firstTime);
            Assert.False(Blackboard.Instance.showTutorial);
            run.Commands("click Button Play", "wait 12");
            Assert.Equal(GameMode.GAME_STATE.RUNNING, GameMode.Instance.gameState);
            Assert.False(TutorialManager.Instance.slideTutorial.activeSelf);
            Assert.Equal(ActionTypes.ACTIONS.None, TutorialManager.Instance.robotInput.singleAvailibleAction);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(GameHudCanvas.Instance.hudMoneyPause.buttonPause.gameObject.activeSelf);
        }
    }

    [Fact]
    public void AReturningPlayersTapSkipsTheLongIntroToTheShortOne()
    {
        using (Run run = Returning())
        {
            UntilIntro(run);
            GameMode mode = GameMode.Instance;
            Assert.True(mode.sequence1.IsPlaying);
            run.Commands("tap 100 100");
            Assert.True(mode.sequence2.IsPlaying);
            Assert.False(mode.sequence1.gameObject.activeSelf);
            run.Commands("wait 2.5");
            Assert.Equal(GameMode.GAME_STATE.RUNNING, mode.gameState);
        }
    }

    [Fact]
    public void ANewPlayersTapDoesNotSkipTheLongIntro()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3");
            Assert.True(Blackboard.Instance.firstTime);
            UntilIntro(run);
            run.Commands("tap 100 100");
            Assert.True(GameMode.Instance.sequence1.IsPlaying);
            Assert.False(GameMode.Instance.sequence2.IsPlaying);
        }
    }
}
