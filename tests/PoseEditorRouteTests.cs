// The game over's way into the pose editor: the level up's NEXT button (GameHudCanvas.GoToScenePoseEditor).
using System.IO;
using UnityEngine.Headless;
using Xunit;

public class PoseEditorRouteTests
{
    const string Friends = "{\"data\":[{\"score\":50,\"user\":{\"id\":\"f2\",\"name\":\"Bob\"}},"
        + "{\"score\":120,\"user\":{\"id\":\"local-player\",\"name\":\"Player\"}}]}";

    /// <summary>A run that ends, then NEXT on the level up; signed in first when asked.</summary>
    static void RunThenNext(Run run, bool signIn)
    {
        run.Commands("wait 3");
        if (signIn) run.Commands("click Button Facebook Connect", "wait 1");
        run.Running();
        run.Commands("key Space", "wait 10", "click Button Continue", "wait 4", "click Button Next", "frames 3");
    }

    [Fact]
    public void SignedInWithAFriendSurpassedNextOpensThePoseEditor()
    {
        Run run = new Run();
        Directory.CreateDirectory(run.Data);
        File.WriteAllText(Path.Combine(run.Data, "scores.json"), Friends);
        using (run.Start())
        {
            RunThenNext(run, true);
            Assert.Equal("f2", Blackboard.Instance.saveData.lastPlayerSurpassedID);
            Assert.Equal("PoseEditor", Player.LoadedScene);
        }
    }

    [Fact]
    public void WithoutASessionNextGoesToTheMenu()
    {
        using (Run run = new Run().Start())
        {
            RunThenNext(run, false);
            Assert.Equal("MainMenu", Player.LoadedScene);
        }
    }
}
