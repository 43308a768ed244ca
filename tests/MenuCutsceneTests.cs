// Play in the menu plays the hangar's cutscene (red lights and the alarm, the arms thrown off the
// robot, the lights flicker) before the game scene loads; a tap skips it; the arms' animation
// events make their sparks fly.
using UnityEngine;
using Xunit;

public class MenuCutsceneTests
{
    static GameObject Arm() { return GameObject.Find("MechanicalArm1"); }

    [Fact]
    public void PlayRunsTheMenuCutsceneThenLoadsTheGame()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3", "click Button Play", "frames 2");
            Light ceiling = GameObject.Find("Ceiling Light").GetComponent<Light>();
            Assert.Equal(Color.red, ceiling.color);
            Assert.Equal(5f, ceiling.intensity);
            Assert.Equal(Color.red, GameObject.Find("Flare1").GetComponent<LensFlare>().color);
            Assert.True(Arm().GetComponent<Rigidbody>().isKinematic);
            Assert.Equal(Host.Scenes.MainMenu, UnityEngine.Headless.Player.LoadedScene);

            run.Commands("wait 2.9");
            Assert.False(Arm().GetComponent<Rigidbody>().isKinematic);
            Assert.True(GameObject.Find("ParticlesOnStart").activeSelf);
            Assert.Equal(Host.Scenes.MainMenu, UnityEngine.Headless.Player.LoadedScene);

            run.Commands("wait 3");
            Assert.NotNull(GameMode.Instance);
        }
    }

    [Fact]
    public void ATapSkipsTheMenuCutscene()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3", "click Button Play", "frames 2", "tap 100 100", "wait 1");
            Assert.NotNull(GameMode.Instance);
            Assert.Null(Arm());
        }
    }

    [Fact]
    public void TheArmsAnimationEventsMakeSparks()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3", "send MechanicalArm1 StartSoldering");
            MehcanicalArms arm = Arm().GetComponent<MehcanicalArms>();
            Assert.True(arm.sparks.isPlaying);
            Assert.True(arm.sparkLight.GetComponent<Animation>().isPlaying);
        }
    }
}
