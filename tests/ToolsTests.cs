/*
 * These tests drive the debug tools and a run's effects through the host's commands, as a user
 * would. The first four wait a second, load the DebugTools scene and let one frame pass, then
 * click its buttons or watch its objects: the console, the reset and scene buttons, the demo
 * cameras and the spline followers. The last test hooks SceneBuilt to set a panel's rotation
 * offset on each scene built during the commands. It then checks the camera UI, the background
 * camera's viewport, the robot's shadow and a RotateAnim object.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ToolsTests
{
    [Fact]
    public void TheOnScreenConsoleListsTheLogAndItsButtonsHideAndClearIt()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 1", "load DebugTools", "frames 1");
            Debug.LogWarning("a line for the console");
            // The console draws through OnGUI, so after a frame its lines show under that prefix.
            Assert.Contains("OnGUI: a line for the console", run.Output("frames 1", "show"));
            // The first click on Hide hides the lines.
            run.Commands("click Hide");
            Assert.DoesNotContain("a line for the console", run.Output("show"));
            // The second click on Hide shows the console again. Clear then empties it, so only its
            // buttons, [Hide] among them, remain.
            run.Commands("click Hide", "click Clear");
            string shown = run.Output("show");
            Assert.Contains("OnGUI: [Hide]", shown);
            Assert.DoesNotContain("a line for the console", shown);
        }
    }

    [Fact]
    public void TheLevelResetAndTheDemoButtonsLoadTheirScenes()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 1", "load DebugTools", "frames 1");
            // Spark is found before the reset. After the reload the old reference compares equal
            // to null, because Unity's == treats a destroyed object as null.
            GameObject spark = GameObject.Find("Spark");
            run.Commands("click Reset", "frames 1");
            Assert.Equal("DebugTools", UnityEngine.Headless.Player.LoadedScene);
            Assert.True(spark == null);
            run.Commands("click Go Test Scene");
            Assert.Equal("TestPoseEditor", UnityEngine.Headless.Player.LoadedScene);
            // The test scene has no active Fly button, so the host answers with that text instead
            // of clicking.
            Assert.Contains("no active button Fly", run.Output("click Fly"));
        }
    }

    [Fact]
    public void TheTrailerMovesTheCameraAndTheDemoCameraOrbits()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 1", "load DebugTools", "frames 1");
            Transform demoCamera = GameObject.Find("DemoCamera").transform;
            Vector3 before = demoCamera.position;
            run.Commands("wait 1");
            // In one second the demo camera moves over a metre but stays 10 m from the point 2 m
            // above the origin, so it circles that point.
            Assert.True(Vector3.Distance(before, demoCamera.position) > 1f);
            Assert.Equal(10f, Vector3.Distance(demoCamera.position, Vector3.up * 2f), 1);

            run.Commands("click Azoteas", "frames 2");
            Assert.Equal("Ciudad_Azoteas", UnityEngine.Headless.Player.LoadedScene);
            Transform camera = Camera.main.transform;
            before = camera.position;
            run.Commands("wait 2");
            Assert.NotEqual(before, camera.position);
        }
    }

    [Fact]
    public void TheBezierTestsRideTheSplineAndThePartialOneStopsAtItsFirstSegment()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 1", "load DebugTools", "frames 1");
            Transform whole = GameObject.Find("SplineFollower").transform;
            Transform partial = GameObject.Find("PartialSplineFollower").transform;
            run.Commands("wait 1");
            Assert.True(whole.position.z > 1f);
            // After a second both followers are at the same point, because the partial spline
            // shares the whole spline's first segment.
            Assert.Equal(whole.position, partial.position);
            run.Commands("wait 10");
            // After 10 more seconds the whole follower ends at (10,0,0), while the partial one has
            // stopped at (5,0,5).
            Assert.True(Vector3.Distance(whole.position, new Vector3(10f, 0f, 0f)) < 0.01f);
            Assert.True(Vector3.Distance(partial.position, new Vector3(5f, 0f, 5f)) < 0.01f);
        }
    }

    [Fact]
    public void TheEffectsOnTheRunChangeWhatTheySetOutTo()
    {
        using (Run run = new Run().Start())
        {
            // The panel before the camera with a rotation offset of a half turn about y, as its inspector may set it.
            System.Action<string> offset = scene => { CameraUIPositioner panel = Object.FindObjectOfType<CameraUIPositioner>(); if (panel != null) panel.offsetRotation = new Vector4(0f, 1f, 0f, -1f); };
            UnityEngine.Headless.Player.SceneBuilt += offset;
            // The handler is hooked only for these commands. The finally block removes it even if
            // a command throws, so it does not stay on for later tests.
            try { run.Commands("wait 3", "click Button Play", "wait 12"); }
            finally { UnityEngine.Headless.Player.SceneBuilt -= offset; }
            Assert.Equal(180f, GameObject.Find("CameraUI").transform.eulerAngles.y, 1);
            Rect rect = GameObject.Find("BackgroundCamera").GetComponent<Camera>().rect;
            // The viewport is 0.75 wide and centred: 0.125 + 0.75 + 0.125 = 1, at full height.
            Assert.Equal(0.125f, rect.x, 3);
            Assert.Equal(0f, rect.y, 3);
            Assert.Equal(0.75f, rect.width, 3);
            Assert.Equal(1f, rect.height, 3);
            Assert.False(GameObject.Find("Runbot").transform.Find("ShadowFloor").gameObject.activeSelf);
            // Only the first RotateAnim found is watched; its rotation must change within 10
            // frames.
            Transform battery = Object.FindObjectsOfType<RotateAnim>().First().transform;
            Quaternion turned = battery.rotation;
            run.Commands("frames 10");
            Assert.NotEqual(turned, battery.rotation);
        }
    }
}
