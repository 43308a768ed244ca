// The pose editor and photo mode. Each test starts at the menu and opens the editor from the
// inventory's POSE button (InventoryCanvas.PoseEditor).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Besides its own tests, this class holds Open, which PoseEditorRuleTests also uses to reach the
/// editor, and the small scene readers Shown, Joint, At and Angle.
/// </summary>
public class PoseEditorTests
{
    /// <summary>The menu, then the pose editor from the inventory; a later visit when the tutorial was seen.</summary>
    internal static Run Open(bool tutorialSeen, string friendId = null, string friendName = null)
    {
        // The run is started here and returned undisposed, so the caller's using block owns its
        // shutdown.
        Run run = new Run().Start();
        // The menu needs these seconds to load before Blackboard's save data can be edited; the
        // values set below are read when the editor opens.
        run.Commands("wait 3");
        // The flag is stored inverted: tutorialSeen true writes false, which the editor takes as a
        // later visit.
        Blackboard.Instance.saveData.firsTimePoseEditor = !tutorialSeen;
        // The friend id and name may stay null, which is how a player who has passed no friend
        // reaches the photo caption.
        Blackboard.Instance.saveData.lastPlayerSurpassedID = friendId;
        Blackboard.Instance.saveData.lastPlayerSurpassedName = friendName;
        run.Commands("click Button Inventory", "click Button Pose Editor", "frames 3");
        // Fails at once if the inventory route did not load the PoseEditor scene, before any test
        // step runs.
        Assert.Equal("PoseEditor", Player.LoadedScene);
        return run;
    }

    /// <summary>The object at that path is there and active.</summary>
    internal static bool Shown(string path) { return GameObject.Find(path) != null; }

    /// <summary>
    /// Looks a joint up by its object name among all loaded CC_Control components; First throws if
    /// none has that name.
    /// </summary>
    internal static CC_Control Joint(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<CC_Control>().First(c => c.name == name);
    }

    internal static string At(Vector3 world)
    {
        // WorldToScreenPoint gives pixels from the lower left corner with depth in z; only x and y
        // go into the tap command.
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        // Invariant culture keeps the decimal separator a dot, whatever the machine's locale.
        return p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture);
    }

    internal static float Angle(Quaternion a, Quaternion b)
    {
        // The absolute value treats q and -q as the same rotation, and the cap at 1 keeps rounding
        // from pushing Acos out of its domain, where it would return NaN.
        float dot = Math.Min(1f, Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w));
        // Example: identity against a 90 degree turn about one axis gives a dot of cos 45° ≈
        // 0.7071, Acos gives π/4, doubled to π/2, which is 90 degrees.
        return (float)(2.0 * Math.Acos(dot) * 180.0 / Math.PI);
    }

    /// <summary>
    /// Half a degree absorbs float drift when rotations written from stored poses are compared.
    /// </summary>
    static bool Same(Quaternion a, Quaternion b) { return Angle(a, b) < 0.5f; }

    /// <summary>Four strokes back and forth over the joystick (lower right corner): 2400 pixels.</summary>
    static readonly string[] JoystickStrokes =
    {
        "drag 950 180 1250 180", "drag 1250 180 950 180", "drag 950 180 1250 180", "drag 1250 180 950 180",
        "drag 950 180 1250 180", "drag 1250 180 950 180", "drag 950 180 1250 180", "drag 1250 180 950 180",
    };

    [Fact]
    public void TheEditorOpensWithTheRobotInAStoredPose()
    {
        using (Run run = Open(true))
        {
            // The closure below captures this variable, so the reassignment after the reopen loop
            // makes it compare against the new scene's joints.
            PoseControl poseControl = UnityEngine.Object.FindObjectOfType<PoseControl>();
            IEnumerable<StorePositions> stored = poseControl.positionDefault.storePositions;
            // A stored pose matches when every one of its rotations equals the joint at the same
            // index in poseControl.cc_Controls, so the two lists are paired by position, not by
            // name.
            Func<bool> inStoredPose = () => stored.Any(pose => pose.cc_Controls.Select((p, i) => Same(p.localRotation, poseControl.cc_Controls[i].transform.localRotation)).All(x => x));
            Assert.True(inStoredPose());
            // The skins manager must point at the robot tagged Player in this scene.
            Assert.Same(GameObject.FindWithTag("Player").transform, SkinsManager.Instance.robotTransform);
            Assert.True(PoseEditorTests.Shown("Canvas/Background"));
            // GameObject.Find returns only active objects, so Shown is false both when the blocker
            // is missing and when it is inactive.
            Assert.False(PoseEditorTests.Shown("Canvas/Blocker"));

            // Each stored turn is the joint's own, under its parent's: later visits, until one turns the chest that carries the head and arms.
            for (int i = 0; i < 5 && Same(Joint("Chest").transform.localRotation, Quaternion.identity); i++)
                run.Commands("click Button Close", "frames 3", "wait 1", "click Button Inventory", "click Button Pose Editor", "frames 3");
            // Each reopen loads a fresh scene, so the component found before the loop belongs to a
            // scene that is gone and has to be looked up again.
            poseControl = UnityEngine.Object.FindObjectOfType<PoseControl>();
            // If five reopens never bring a pose that turns the chest, this assert fails.
            Assert.False(Same(Joint("Chest").transform.localRotation, Quaternion.identity));
            Assert.True(inStoredPose());
        }
    }

    [Fact]
    public void ThePauseKeyHeldForSomeFramesPausesOnceAndTheNextPressResumes()
    {
        using (Run run = Open(true))
        {
            // The key is held for several frames; a single switch to a time scale of 0 shows the
            // pause reacts to the press, not to each held frame.
            run.Commands("key Alpha2 4");
            Assert.Equal(0f, Time.timeScale);
            // A second held press switches back to normal speed.
            run.Commands("key Alpha2 4");
            Assert.Equal(1f, Time.timeScale);
        }
    }

    [Fact]
    public void DragOrbitsPinchZoomsTapPicksAndTheJoystickTurnsTheJoint()
    {
        using (Run run = Open(true))
        {
            Camera camera = Camera.main;
            Vector3 before = camera.transform.position;
            // The swipe moves the camera by more than a unit while, as the next assert shows,
            // keeping it 10 units from (0, 1, 0), so the camera orbits that point.
            run.Commands("swipe right");
            Assert.True(Vector3.Distance(before, camera.transform.position) > 1f);
            Assert.Equal(10f, Vector3.Distance(camera.transform.position, new Vector3(0f, 1f, 0f)), 2);

            run.Commands("pinch open");
            // One pinch open is expected to land exactly on a field of view of 10 and three closes
            // on 100, so both ends act as limits.
            Assert.Equal(10f, camera.fieldOfView);
            run.Commands("pinch close", "pinch close", "pinch close");
            Assert.Equal(100f, camera.fieldOfView);

            CC_Control head = Joint("Head"), arm = Joint("ArmR");
            // Tapping the joint's screen point picks it; the picked joint's material turns green.
            run.Commands("tap " + At(head.transform.position));
            Assert.Equal(Color.green, head.GetComponent<Renderer>().material.color);
            // The head turns on the joystick but keeps its frozen axis.
            Quaternion headWas = head.transform.rotation;
            // The local z angle is read before the drag to prove the joystick leaves that axis
            // alone.
            float roll = head.transform.localEulerAngles.z;
            // The drag starts on the joystick at (1088, 180) and goes 100 pixels right and 100 up,
            // so it asks for a turn on two axes at once.
            run.Commands("drag 1088 180 1188 280");
            Assert.True(Angle(headWas, head.transform.rotation) > 10f);
            // Both values are rounded to one decimal before they are compared.
            Assert.Equal(roll, head.transform.localEulerAngles.z, 1);
            run.Commands("tap " + At(arm.transform.position));
            // Picking another joint turns the previous pick red and the new one green.
            Assert.Equal(Color.red, head.GetComponent<Renderer>().material.color);
            Assert.Equal(Color.green, arm.GetComponent<Renderer>().material.color);

            Quaternion was = arm.transform.rotation;
            Vector3 cameraAt = camera.transform.position;
            // A vertical joystick drag must turn the arm while the camera stays put, so a drag
            // starting on the joystick is not taken as an orbit swipe.
            run.Commands("drag 1088 180 1088 280");
            Assert.True(Angle(was, arm.transform.rotation) > 10f);
            Assert.Equal(cameraAt, camera.transform.position);
        }
    }

    [Fact]
    public void TheFirstVisitRunsTheTutorialAndALaterVisitHasNone()
    {
        using (Run run = Open(false))
        {
            // The first visit opens on the move lesson.
            Assert.True(PoseEditorTests.Shown("Canvas/Tuto/Tuto Move"));
            // Seven swipes are not enough; the eighth, on the next line, advances the lesson.
            for (int i = 0; i < 7; i++) run.Commands("swipe right");
            Assert.True(PoseEditorTests.Shown("Canvas/Tuto/Tuto Move"));
            run.Commands("swipe right");
            Assert.True(PoseEditorTests.Shown("Canvas/Tuto/Tuto Zoom"));
            // One pinch completes the zoom lesson and starts a timed transition.
            run.Commands("pinch open");
            Assert.True(PoseEditorTests.Shown("Canvas/Tuto/Tuto Transition"));
            // 1.1 seconds outlasts the transition, after which the pick lesson shows.
            run.Commands("wait 1.1");
            Assert.True(PoseEditorTests.Shown("Canvas/Tuto/Tuto Pick"));
            run.Commands("tap " + At(Joint("ArmL").transform.position));
            Assert.True(PoseEditorTests.Shown("Canvas/Tuto/Tuto Joystick"));
            // Eight drags of 300 pixels each, 2400 pixels in all, finish the joystick lesson.
            run.Commands(JoystickStrokes);
            Assert.True(PoseEditorTests.Shown("Canvas/Tuto/Tuto Photo"));
            run.Commands("click Button Photo", "frames 2");
            Assert.True(PoseEditorTests.Shown("Canvas/Tuto/Tuto Share"));
            // Until the share step is answered, the saved flag still reads as a first visit.
            Assert.True(Blackboard.Instance.saveData.firsTimePoseEditor);
            // Repeat closes the tutorial and writes the save with the flag cleared.
            run.Commands("click Button Repeat", "frames 1");
            Assert.False(PoseEditorTests.Shown("Canvas/Tuto"));
            Assert.True(PoseEditorTests.Shown("Canvas/Background"));
            // The save file is named after the OS user and sits in the run's data folder.
            string saved = File.ReadAllText(Path.Combine(run.Data, Environment.UserName + ".json"));
            Assert.Contains("\"firsTimePoseEditor\":false", saved);

            run.Commands("click Button Close", "frames 3");
            Assert.Equal("MainMenu", Player.LoadedScene);
            run.Commands("wait 1", "click Button Inventory", "click Button Pose Editor", "frames 3");
            // On the second visit the tutorial object is not in the scene at all, and the editor
            // opens straight on its background.
            Assert.Null(GameObject.Find("TutorialPoseEditor"));
            Assert.False(PoseEditorTests.Shown("Canvas/Tuto"));
            Assert.True(PoseEditorTests.Shown("Canvas/Background"));
        }
    }

    [Fact]
    public void ThePhotoShowsWithAFlashAndTheLastFriendSurpassedIsSharedWithItsCaptionAndOkGoesToTheMenu()
    {
        using (Run run = Open(true, "friend-1", "Ann"))
        {
            // Output returns only what the host printed for these commands, so this listing shows
            // the photo panel three frames after the shot.
            string shown = run.Output("click Button Photo", "frames 3", "show");
            Assert.Contains("Canvas/PhotoPanel/Friend Name: Ann", shown);
            // The friend picture's texture carries the friend's id as its name.
            Assert.Equal("friend-1", GameObject.Find("Canvas/PhotoPanel/Friend Picture").GetComponent<Image>().sprite.texture.name);
            RawImage photo = GameObject.Find("Canvas/PhotoPanel/Photo").GetComponent<RawImage>();
            // The photo is a capture of the whole screen, in width and in height.
            Assert.Equal(Screen.width, photo.texture.width);
            Assert.Equal(Screen.height, photo.texture.height);
            Image flash = GameObject.Find("Canvas/PhotoPanel/Flash").GetComponent<Image>();
            // The flash is visible right after the shot and fully faded within half a second.
            Assert.True(flash.color.a > 0f);
            run.Commands("wait 0.5");
            Assert.True(flash.color.a <= 0f);

            string posted = run.Output("click Button Share", "frames 2");
            // The byte count must be at least one, with no leading zero, and the caption names the
            // friend set in Open.
            Assert.Matches(@"image posted \([1-9]\d* bytes\): I'm ahead of Ann in Runbot", posted);
            Assert.True(PoseEditorTests.Shown("Canvas/CompletePopUp"));
            run.Commands("click Button OK", "frames 2");
            // OK on the completion pop-up returns to the main menu.
            Assert.Equal("MainMenu", Player.LoadedScene);
        }
    }
}

public class PoseEditorRuleTests
{
    [Fact]
    public void WithoutAFriendSurpassedThePhotoIsSharedWithTheGenericCaption()
    {
        // No friend id or name is passed, so the saved friend fields are null.
        using (Run run = PoseEditorTests.Open(true))
        {
            string posted = run.Output("click Button Photo", "frames 2", "click Button Share", "frames 2");
            // Without a friend, the caption begins right after the byte count.
            Assert.Contains("): My robot Runbot", posted);
        }
    }

    [Fact]
    public void TheScreenshotKeyWritesABlankImageOfTheScreensSize()
    {
        using (Run run = PoseEditorTests.Open(true))
        {
            // Key Alpha1 captures the screen; one frame lets the file be written.
            run.Commands("key Alpha1", "frames 1");
            // Single fails if no screenshot, or more than one, was written into the run's data
            // folder.
            string file = Directory.GetFiles(run.Data, "Screenshot*.png").Single();
            byte[] png = File.ReadAllBytes(file);
            // A PNG starts with an 8-byte signature, then the IHDR chunk's 4-byte length and
            // 4-byte type, so its big-endian width sits in bytes 16 to 19 and its height in bytes
            // 20 to 23.
            Assert.Equal(Screen.width, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
            Assert.Equal(Screen.height, (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]);
        }
    }
}

public class PoseEditorSkinTests
{
    [Fact]
    public void TheRobotWearsTheSavedSkin()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3");
            // Both save fields are set on the menu before the editor opens, where they are read.
            Blackboard.Instance.saveData.firsTimePoseEditor = false;
            Blackboard.Instance.saveData.equipedSkin = SkinsManager.Instance.GetElementFromCollection("CompleteSkinBlue");
            run.Commands("click Button Inventory", "click Button Pose Editor", "frames 3");
            // StartsWith allows a suffix on the loaded skin's name.
            Assert.StartsWith("CompleteSkinBlue", SkinsManager.Instance.CurrentSkin.name);
            Assert.Same(GameObject.FindWithTag("Player").transform, SkinsManager.Instance.robotTransform);
        }
    }

    // A player whose armor came from the cards: loaded on the menu's robot, then unlocked and
    // equipped with a skin for it.
    [Fact]
    public void TheRobotWearsTheEquippedArmorOnItsBones()
    {
        using (Run run = new Run().Start())
        {
            run.Commands("wait 3");
            RunbotSaveGame save = Blackboard.Instance.saveData;
            save.firsTimePoseEditor = false;
            // The armor is loaded on the menu's robot first, before its item and a skin are
            // unlocked.
            SkinsManager.Instance.LoadArmor("Armor1");
            save.UnlockItem(SkinsManager.Instance.GetElementFromCollection("Armor1"), false);
            save.UnlockItem(SkinsManager.Instance.GetElementFromCollection("CompleteSkinRed"), false);
            run.Commands("click Button Inventory", "click Button Pose Editor", "frames 3");
            Assert.Equal("PoseEditor", Player.LoadedScene);
            // The pieces must be found under the pose robot's own bones, Chest and Chest/Head.
            Assert.NotNull(GameObject.Find("Robot/Chest/Armor1Chest"));
            Assert.NotNull(GameObject.Find("Robot/Chest/Head/Armor1Head"));
            // The armor's material is named after the red skin unlocked above.
            Assert.StartsWith("CompleteSkinRed", GameObject.Find("Robot/Chest/Armor1Chest").GetComponent<Renderer>().sharedMaterial.name);
        }
    }
}
