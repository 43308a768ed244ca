// The first game's tutorial, the intro cutscenes, the menu's cutscene and pause, through the host.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    /// <summary>Runs frames until a swipe lesson shows its hint (or the frames run out); its action.</summary>
    static ActionTypes.ACTIONS NextLesson(Run run, int frames = 3000)
    {
        TutorialManager tutorial = TutorialManager.Instance;
        // The counter rises by 10 per step of 10 frames. With the default of 3000, that is at most
        // 300 steps.
        for (int i = 0; i < frames && !tutorial.slideTutorial.activeSelf; i += 10) run.Commands("frames 10");
        // If the hint never showed, None is returned, and it fails the equality check against the
        // expected action.
        return tutorial.slideTutorial.activeSelf ? tutorial.robotInput.singleAvailibleAction : ActionTypes.ACTIONS.None;
    }

    [Fact]
    public void TheFirstGamePlaysTheLessonsInOrderAndEndsTheTutorial()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3", "click Button Play", "wait 5");
            string[] swipes = { "up", "down", "left", "right" };
            ActionTypes.ACTIONS[] actions = { ActionTypes.ACTIONS.Up, ActionTypes.ACTIONS.Down, ActionTypes.ACTIONS.Left, ActionTypes.ACTIONS.Right };
            for (int i = 0; i < swipes.Length; i++)
            {
                // The lessons must come in the order up, down, left, right. Time is almost stopped
                // while each hint shows.
                Assert.Equal(actions[i], NextLesson(run));
                Assert.True(Time.timeScale < 0.01f);
                // A wrong swipe is not taken: the lesson waits.
                run.Commands("swipe " + swipes[(i + 1) % swipes.Length]);
                Assert.True(TutorialManager.Instance.slideTutorial.activeSelf);
                run.Commands("swipe " + swipes[i]);
                Assert.False(TutorialManager.Instance.slideTutorial.activeSelf);
                Assert.Equal(1f, Time.timeScale);
            }
            // The passive arrows, then the shield lesson frees the robot's actions.
            GameHud hud = GameHud.Instance;
            bool arrows = false;
            // The loop polls up to 600 times, 5 frames each, until no single action is imposed. On
            // the way it notes whether any passive arrow was seen.
            for (int i = 0; i < 600 && TutorialManager.Instance.robotInput.singleAvailibleAction != ActionTypes.ACTIONS.None; i++)
            {
                run.Commands("frames 5");
                arrows |= hud.pasiveUpArrow.activeSelf || hud.pasiveDownArrow.activeSelf || hud.pasiveLeftArrow.activeSelf || hud.pasiveRightArrow.activeSelf;
            }
            Assert.True(arrows);
            Assert.Equal(ActionTypes.ACTIONS.None, TutorialManager.Instance.robotInput.singleAvailibleAction);

            // The jetpack, the flying lesson (time stops until its panel's last event), the landing.
            GameObject fly = TutorialManager.Instance.flyTutorial;
            for (int i = 0; i < 600 && !fly.activeSelf; i++) run.Commands("frames 5");
            Assert.True(fly.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            // The panel's last event is sent by hand to the FlyLessonAnimation object, and that
            // brings timeScale back to 1.
            run.Commands("send FlyLessonAnimation FinishFlyTuto", "frames 2");
            Assert.Equal(1f, Time.timeScale);
            // The loop waits until the saved flag clears. It then checks the in-memory flag, the
            // save file named after the user in the run's data folder, and that no exception was
            // logged.
            for (int i = 0; i < 600 && Blackboard.Instance.saveData.showTutorialsaved; i++) run.Commands("frames 10");
            Assert.False(Blackboard.Instance.showTutorial);
            string saved = File.ReadAllText(Path.Combine(run.Data, Environment.UserName + ".json"));
            Assert.Contains("\"showTutorialsaved\":false", saved);
            Assert.DoesNotContain("Exception", run.Log);
        }
    }
}

public class IntroTests
{
    [Fact]
    public void TheLongIntroPlaysItsEventsThenTheRunStarts()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3", "click Button Play", "wait 5", "wait 1");
            GameMode mode = GameMode.Instance;
            // One second after the first 5, the first sequence is playing in the INTRO state with
            // the Dropship under RobotHolder. After 6 more seconds the state is RUNNING and the
            // HUD's contain object is shown.
            Assert.True(mode.sequence1.IsPlaying);
            Assert.Equal(GameMode.GAME_STATE.INTRO, mode.gameState);
            Assert.Equal("RobotHolder", GameObject.Find("Dropship").transform.parent.name);
            run.Commands("wait 6");
            Assert.Equal(GameMode.GAME_STATE.RUNNING, mode.gameState);
            Assert.True(GameHudCanvas.Instance.contain.activeSelf);
        }
    }
}
