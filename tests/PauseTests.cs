// The HUD's pause: the button stops time and shows the run's coins, distance and best distance;
// resume counts down, then time runs again.
using UnityEngine;
using Xunit;

public class PauseTests
{
    [Fact]
    public void PauseStopsTimeAndResumeCountsDownThenTimeRuns()
    {
        using (Run run = new Run().Start())
        {
            run.PastTheTutorial();
            // Clearing firstTimeGamePlay makes the pause button shown; the next test checks the
            // first game has none. A best record of 5000 gives the pause pop-up a known best
            // distance.
            Blackboard.Instance.saveData.firstTimeGamePlay = false;
            Blackboard.Instance.saveData.bestRecord = 5000f;
            run.Commands("click Button Play", "wait 12");
            Assert.Equal(GameMode.GAME_STATE.RUNNING, GameMode.Instance.gameState);

            string shown = run.Output("click ButtonPause", "frames 2", "show");
            Assert.Equal(0f, Time.timeScale);
            PanelPauseCanvas pause = GameHudCanvas.Instance.popUpPause;
            Assert.True(pause.gameObject.activeSelf);
            Assert.Contains("PopUpPause/MetersInfo: " + Mathf.Floor(GameMode.Instance.GetDistance()), shown);
            Assert.Contains("PopUpPause/BestMeters: 5000", shown);
            Assert.Contains("PopUpPause/MoneyInfo: " + GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Total), shown);
            Vector3 at = GameObject.FindWithTag("Player").transform.position;
            // With the time scale at 0, the player must not move over two waited seconds.
            run.Commands("wait 2");
            Assert.Equal(at, GameObject.FindWithTag("Player").transform.position);

            // Just after resume, time stays stopped while the countdown timer shows. By 3.5 s
            // after the click it is back to 1 and the player moves again.
            run.Commands("click ResumeButton", "wait 1");
            Assert.False(pause.gameObject.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(GameHudCanvas.Instance.hudMoneyPause.timerText.gameObject.activeSelf);
            run.Commands("wait 2.5");
            Assert.Equal(1f, Time.timeScale);
            run.Commands("wait 1");
            Assert.NotEqual(at, GameObject.FindWithTag("Player").transform.position);
        }
    }

    [Fact]
    public void TheFirstGameHasNoPauseButton()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3", "click Button Play", "wait 7");
            // Polls in 0.2 s steps, at most 100 times, until the HUD's money and pause panel is
            // active; the extra two frames let it finish setting up its button.
            for (int i = 0; i < 100 && !GameHudCanvas.Instance.hudMoneyPause.isActiveAndEnabled; i++) run.Commands("wait 0.2");
            run.Commands("frames 2");
            Assert.True(GameHudCanvas.Instance.hudMoneyPause.isActiveAndEnabled);
            Assert.False(GameHudCanvas.Instance.hudMoneyPause.buttonPause.gameObject.activeSelf);
            // The command reports that there is no active button instead of clicking, and no pause
            // pop-up opens.
            Assert.Contains("no active button ButtonPause", run.Output("click ButtonPause"));
            Assert.False(GameHudCanvas.Instance.popUpPause.gameObject.activeSelf);
        }
    }
}
