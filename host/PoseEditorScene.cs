// The pose editor ("Picture" mode): the robot (tagged "Player", dressed by SkinPoseController)
// with its posable joints and their stored poses, the main camera that orbits and zooms around it,
// the joystick with its own camera (JoystickController and PoseStore), the tutorial, and the canvas:
// the photo and close buttons, the tutorial panels, the photo with its flash and the friend
// surpassed, the share pop-ups. "TestPoseEditor" is the same scene.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        public const string PoseEditor = "PoseEditor";

        /// <summary>The layers of the joints (picked through the main camera) and of the joystick.</summary>
        public const int JointLayer = 16, JoystickLayer = 17;

        /// <summary>Each joint: name, parent, local position, frozen axes (x, y, z).</summary>
        static readonly (string name, string parent, Vector3 at, bool fx, bool fy, bool fz)[] joints =
        {
            ("Chest", null, new Vector3(0f, 1.3f, 0f), false, false, false),
            ("Head", "Chest", new Vector3(0f, 0.8f, 0f), false, false, true),
            ("ArmL", "Chest", new Vector3(-0.6f, 0.3f, 0f), false, false, false),
            ("ArmR", "Chest", new Vector3(0.6f, 0.3f, 0f), false, false, false),
            ("LegL", null, new Vector3(-0.25f, 0.5f, 0f), false, true, false),
            ("LegR", null, new Vector3(0.25f, 0.5f, 0f), false, true, false),
        };

        /// <summary>The stored poses: Euler angles per joint, in the joints' order.</summary>
        static readonly Vector3[][] poses =
        {
            new[] { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 60f), new Vector3(0f, 0f, -60f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f) },
            new[] { new Vector3(10f, 0f, 0f), new Vector3(0f, 20f, 0f), new Vector3(0f, 0f, 150f), new Vector3(0f, 0f, -20f), new Vector3(-30f, 0f, 0f), new Vector3(20f, 0f, 0f) },
            new[] { new Vector3(0f, 30f, 0f), new Vector3(-15f, 0f, 0f), new Vector3(-90f, 0f, 0f), new Vector3(0f, 0f, -150f), new Vector3(0f, 0f, 10f), new Vector3(0f, 0f, -10f) },
        };

        public static void RegisterPoseEditor()
        {
            Player.RegisterScene(PoseEditor, BuildPoseEditor);
            Player.RegisterScene("TestPoseEditor", BuildPoseEditor);
        }

        /// <summary>
        /// Builds one StorePositions per row of the poses table and one StorePoint per entry, with
        /// each Euler triple turned into a local rotation. Point k of every pose therefore lines up
        /// with joints[k], and so with controls[k] in BuildPoseEditor. Each row must keep six
        /// entries in the joints' order, or poses and controls no longer match. For example, row
        /// 1's third entry (0, 0, 150) becomes ArmL's rotation of 150 degrees about z.
        /// </summary>
        static StorePositionBase StoredPoses()
        {
            StorePositionBase store = ScriptableObject.CreateInstance<StorePositionBase>();
            foreach (Vector3[] pose in poses)
            {
                StorePositions positions = ScriptableObject.CreateInstance<StorePositions>();
                foreach (Vector3 euler in pose)
                {
                    StorePoint point = ScriptableObject.CreateInstance<StorePoint>();
                    point.localRotation = Quaternion.Euler(euler);
                    positions.cc_Controls.Add(point);
                }
                store.storePositions.Add(positions);
            }
            return store;
        }

        /// <summary>
        /// A child holding a single MenuText named "Text". It is returned whole so callers can show
        /// or hide the panel and its text together, as the tutorial steps and the posting pop-ups
        /// do.
        /// </summary>
        static GameObject PanelWithText(GameObject parent, string name, string text, bool active)
        {
            GameObject panel = GameScene.Child(parent, name, active);
            MenuText(panel, "Text", text);
            return panel;
        }

        /// <summary>
        /// The order of building matters. The main camera comes first because PoseStore and
        /// JoystickController are given it. The joints come before PoseControl so its controls list
        /// is complete. JoystickController exists before the canvas, so the CanvasPoseEditor can be
        /// handed to it as soon as it is made.
        /// </summary>
        static void BuildPoseEditor()
        {
            // The robot and its joints.
            GameObject cameraObject = GameScene.Child(null, "Main Camera");
            // With no rotation the camera looks down +z. From (0, 1, -10) that puts the robot at
            // the origin 10 units ahead, at about its chest height.
            cameraObject.tag = "MainCamera";
            Camera mainCamera = cameraObject.AddComponent<Camera>();
            cameraObject.transform.position = new Vector3(0f, 1f, -10f);
            cameraObject.AddComponent<ScreenShotTaker>();

            GameObject robot = GameScene.Child(null, "Robot");
            robot.tag = "Player";
            robot.AddComponent<Animator>();
            GameScene.Child(robot, "Body").AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "RobotCyborgMenu" };
            robot.AddComponent<SkinPoseController>();

            // Bones are looked up by name so that a child joint finds its parent. This needs the
            // table to list every parent before its children, as Chest precedes Head, ArmL and
            // ArmR. A child listed first would throw KeyNotFoundException.
            Dictionary<string, GameObject> bones = new Dictionary<string, GameObject>();
            List<CC_Control> controls = new List<CC_Control>();
            foreach (var j in joints)
            {
                // A null parent in the table means the robot's root, which is how Chest and both
                // legs hang directly on the robot.
                GameObject bone = GameScene.Child(j.parent == null ? robot : bones[j.parent], j.name);
                bone.transform.localPosition = j.at;
                // Layer 16 is what JoystickController's raycastLayerCC (1 << 16 = 65536) selects.
                // The sphere collider of radius 0.15 gives that raycast something to hit on each
                // joint.
                bone.layer = JointLayer;
                bone.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Joint", color = Color.red };
                bone.AddComponent<SphereCollider>().radius = 0.15f;
                CC_Control control = bone.AddComponent<CC_Control>();
                // Frozen axes come straight from the table: Head freezes z, and both legs freeze
                // y.
                control.Freeze_X = j.fx;
                control.Freeze_Y = j.fy;
                control.Freeze_Z = j.fz;
                bones[j.name] = bone;
                // Controls are added in table order, so controls[k] belongs to the same joint as
                // point k of every stored pose.
                controls.Add(control);
            }

            PoseControl poseControl = robot.AddComponent<PoseControl>();
            poseControl.positionDefault = StoredPoses();
            // PoseControl receives the stored poses and the controls as two separate collections.
            // Only the shared index order ties a pose's points to the joints.
            poseControl.cc_Controls = controls;

            // The joystick, far from the robot, seen by its own camera in the lower right corner.
            GameObject rig = GameScene.Child(null, "JoystickRig");
            // The joystick rig sits 100 units along x. The joystick camera further down is placed
            // at (100, 0, -3), 3 units in front of the stick, looking at it down +z.
            rig.transform.position = new Vector3(100f, 0f, 0f);
            GameObject pivot = GameScene.Child(rig, "Pivot");
            GameObject auxPivot = GameScene.Child(pivot, "AuxPivotCC");
            GameObject stick = GameScene.Child(rig, "Joystick");
            stick.layer = JoystickLayer;
            stick.AddComponent<MeshRenderer>();
            stick.AddComponent<SphereCollider>().radius = 1.2f;
            Joystick joystick = stick.AddComponent<Joystick>();
            joystick.pivot = pivot.transform;
            joystick._auxPivotCC = auxPivot.transform;

            GameObject controller = GameScene.Child(null, "JoystickCamera");
            controller.transform.position = new Vector3(100f, 0f, -3f);
            Camera joystickCamera = controller.AddComponent<Camera>();
            // The viewport runs from 70% to 100% of the screen width and covers the bottom half.
            // Depth 1 is above a new camera's default of 0, so this view draws over the main
            // camera's image.
            joystickCamera.rect = new Rect(0.7f, 0f, 0.3f, 0.5f);
            joystickCamera.depth = 1f;
            PoseStore poseStore = controller.AddComponent<PoseStore>();
            poseStore.cameraPhoto = mainCamera;
            // ~(1 << 17) keeps every layer except the joystick's, so the photo taken through the
            // main camera shows the robot and its joints but not the stick.
            poseStore.renderMask = ~(1 << JoystickLayer);
            JoystickController joystickController = controller.AddComponent<JoystickController>();
            joystickController.joystick = joystick;
            // 1 << 17 (131072) limits the first raycast to the joystick. 1 << 16 (65536) limits
            // the second to the joints.
            joystickController.raycastLayer = 1 << JoystickLayer;
            joystickController.raycastLayerCC = 1 << JointLayer;
            joystickController.poseControl = poseControl;
            joystickController.cameraMain = mainCamera;
            joystickController.player = robot.transform;

            // One manager lives across scenes; a second copy destroys itself.
            GameScene.Child(null, "FacebookManager").AddComponent<BravoFacebookManager>().facebookAppId = "local-app";

            // The tutorial's hints in the 3D view, gone after the first visit.
            GameObject tutorial = GameScene.Child(null, "TutorialPoseEditor");
            tutorial.AddComponent<TutorialManagerPoseEditor>();
            GameScene.Child(tutorial, "Hand");

            // The canvas: enabled by JoystickController when there is no tutorial or it ends.
            GameObject canvas = GameScene.Child(null, "Canvas");
            canvas.AddComponent<Canvas>();
            CanvasPoseEditor canvasPoseEditor = canvas.AddComponent<CanvasPoseEditor>();
            canvasPoseEditor.enabled = false;
            // The controller holds the CanvasPoseEditor that was just disabled. Nothing else in
            // this builder turns it back on.
            joystickController.canvasPoseEditor = canvasPoseEditor;

            canvasPoseEditor.blocker = GameScene.Child(canvas, "Blocker");
            canvasPoseEditor.blocker.AddComponent<Image>();

            GameObject photoPanel = GameScene.Child(canvas, "PhotoPanel", false);
            GameObject background = GameScene.Child(canvas, "Background", false);
            canvasPoseEditor.background = background;
            // PHOTO calls TakePhoto first and only then shows the photo panel. The panel also
            // holds OnTakePicture, which is given the same PoseStore.
            MenuButton(background, "Button Photo", "PHOTO", () => { poseStore.TakePhoto(); photoPanel.SetActive(true); });
            MenuButton(background, "Button Close", "CLOSE", canvasPoseEditor.OnCloseButtonPressed);

            GameObject tuto = GameScene.Child(canvas, "Tuto", false);
            ChangeStateInfoTuto tutoSteps = tuto.AddComponent<ChangeStateInfoTuto>();
            // Only the first panel starts active. The list's order is the order of the steps
            // handed to ChangeStateInfoTuto.
            tutoSteps.tutos = new List<GameObject>
            {
                PanelWithText(tuto, "Tuto Move", "Drag to turn the camera around your robot", true),
                PanelWithText(tuto, "Tuto Zoom", "Pinch to zoom", false),
                PanelWithText(tuto, "Tuto Transition", "Now pose your robot", false),
                PanelWithText(tuto, "Tuto Pick", "Tap a joint to pick it", false),
                PanelWithText(tuto, "Tuto Joystick", "Drag the joystick to turn the joint", false),
                PanelWithText(tuto, "Tuto Photo", "Take a photo", false),
                PanelWithText(tuto, "Tuto Share", "Share it or take another", false),
            };
            canvasPoseEditor.tuto = tutoSteps;

            // The photo just taken, its flash, and the friend surpassed.
            OnTakePicture onTakePicture = photoPanel.AddComponent<OnTakePicture>();
            onTakePicture.poseStore = poseStore;
            onTakePicture.imageRaw = GameScene.Child(photoPanel, "Photo").AddComponent<RawImage>();
            onTakePicture.flash = GameScene.Child(photoPanel, "Flash").AddComponent<Image>();
            // The flash starts fully transparent white, so it is invisible until its alpha is
            // raised.
            onTakePicture.flash.color = new Color(1f, 1f, 1f, 0f);
            CameraPhoto cameraPhoto = photoPanel.AddComponent<CameraPhoto>();
            cameraPhoto.photoUI = GameScene.Child(photoPanel, "Friend Picture").AddComponent<Image>();
            cameraPhoto.nameUI = MenuText(photoPanel, "Friend Name", "");
            MenuButton(photoPanel, "Button Share", "SHARE", poseStore.Share);
            // REPEAT and CANCEL both hide the photo panel after their own call, returning the view
            // to the posing screen.
            MenuButton(photoPanel, "Button Repeat", "REPEAT", () => { poseStore.Repeat(); photoPanel.SetActive(false); });
            MenuButton(photoPanel, "Button Cancel", "CANCEL", () => { canvasPoseEditor.OnCancelButtonPressed(); photoPanel.SetActive(false); });
            // PoseStore is given the same photo panel that the PHOTO, REPEAT and CANCEL buttons
            // show and hide.
            poseStore.backGround = photoPanel;

            // Both pop-ups start hidden. The complete pop-up's OK button reports back to PoseStore
            // through OnOkPressed.
            poseStore.postingPopUp = PanelWithText(canvas, "PostingPopUp", "Posting...", false);
            poseStore.completePopUp = PanelWithText(canvas, "CompletePopUp", "Your photo was posted!", false);
            MenuButton(poseStore.completePopUp, "Button OK", "OK", poseStore.OnOkPressed);
        }
    }
}
