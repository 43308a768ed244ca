// The main menu scene: the robot in its hangar (tagged "Player", turned by RotateObject) with what
// the start cutscene lights, shakes and throws, and the uGUI canvas that carries MainMenuCanvas:
// Play, the coins, the lives, the sound and music toggles, the downloading and refill pop-ups.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Headless;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The menu scene's name, used for its registration.
        /// </summary>
        public const string MainMenu = "MainMenu";

        public static void RegisterMainMenu()
        {
            Player.RegisterScene(MainMenu, BuildMainMenu);
        }

        /// <summary>
        /// Puts a Text on a new child and returns it so callers keep a reference to update.
        /// </summary>
        internal static Text MenuText(GameObject parent, string name, string text)
        {
            Text label = GameScene.Child(parent, name).AddComponent<Text>();
            label.text = text;
            return label;
        }

        /// <summary>
        /// The label goes on a child named "Text", and the callback is attached to onClick.
        /// </summary>
        internal static Button MenuButton(GameObject parent, string name, string label, UnityAction onClick)
        {
            GameObject go = GameScene.Child(parent, name);
            Button button = go.AddComponent<Button>();
            MenuText(go, "Text", label);
            button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>
        /// The toggle's callback receives the new bool value on each change.
        /// </summary>
        static Toggle MenuToggle(GameObject parent, string name, string label, UnityAction<bool> onValueChanged)
        {
            GameObject go = GameScene.Child(parent, name);
            Toggle toggle = go.AddComponent<Toggle>();
            MenuText(go, "Label", label);
            toggle.onValueChanged.AddListener(onValueChanged);
            return toggle;
        }

        /// <summary>The lives bar, count and countdown (Lives).</summary>
        static void MenuLives(GameObject go)
        {
            // Lives goes on the given object; its bar, count and countdown are children of it.
            Lives lives = go.AddComponent<Lives>();
            lives.bar = GameScene.Child(go, "Bar").AddComponent<Image>();
            lives.numLivesText = MenuText(go, "NumLives", "");
            lives.countdownText = MenuText(go, "Countdown", "");
        }

        static void BuildMainMenu()
        {
            // The hangar.
            GameObject camera = GameScene.Child(null, "Main Camera");
            // The MainCamera tag is what Camera.main looks up.
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<Animation>();

            GameObject robot = GameScene.Child(null, "Robot");
            robot.tag = "Player";
            robot.AddComponent<Animator>();
            // The body gets its Standard material up front, with a name of its own.
            GameScene.Child(robot, "Body").AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "RobotCyborgMenu" };

            // RotateObject sits on its own root object, turning the robot's transform as seen
            // through the menu camera.
            RotateObject rotate = GameScene.Child(null, "RobotRotation").AddComponent<RotateObject>();
            rotate.cameraViewer = camera.GetComponent<Camera>();
            rotate.objectsToRotate = new Transform[] { robot.transform };

            GameObject[] arms = new GameObject[2];
            for (int i = 0; i < arms.Length; i++)
            {
                // The names run from MechanicalArm1 to MechanicalArm2 (i + 1).
                arms[i] = GameScene.Child(null, "MechanicalArm" + (i + 1));
                arms[i].AddComponent<Animation>();
                // The bodies are kinematic, so physics does not move the arms.
                arms[i].AddComponent<Rigidbody>().isKinematic = true;
                MenuCutscene.Arm(arms[i]);
            }

            LensFlare[] flares = new LensFlare[2];
            for (int i = 0; i < flares.Length; i++)
                flares[i] = GameScene.Child(null, "Flare" + (i + 1)).AddComponent<LensFlare>();

            // One music manager lives across scenes: the menu makes it only the first time.
            if (Object.FindObjectOfType<MusicManager>() == null)
                GameScene.Child(null, "MusicManager").AddComponent<MusicManager>();

            // The canvas.
            GameObject canvas = GameScene.Child(null, "Canvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<AudioSource>();
            MainMenuCanvas menu = canvas.AddComponent<MainMenuCanvas>();
            menu.camera3D = camera;
            // Effect objects for the start cutscene start inactive; two of them hang under the
            // robot.
            menu.particleAtractor = GameScene.Child(null, "ParticleAtractor", false);
            menu.robotGetEnergy = GameScene.Child(robot, "RobotGetEnergy", false);
            menu.robotParticleCrounch = GameScene.Child(robot, "RobotParticleCrounch", false);
            menu.arms = arms;
            menu.particlesOnStart = new GameObject[] { GameScene.Child(null, "ParticlesOnStart", false) };
            menu.flares = flares;
            menu.cellingLight = GameScene.Child(null, "Ceiling Light").AddComponent<Light>();
            menu.powerItemsToAddFirstTime = 100;

            GameObject content = GameScene.Child(canvas, "Content");
            // Content holds the Play button, coins, lives and settings.
            menu.enableObjects = content;
            MenuButton(content, "Button Play", "RUN", menu.PlayButton);
            menu.coins = MenuText(content, "Coins", "0");
            MenuLives(GameScene.Child(content, "Lives"));
            GameObject settings = GameScene.Child(content, "Settings");
            menu.musicToggle = MenuToggle(settings, "Toggle Music", "MUSIC", menu.Music);
            menu.soundToggle = MenuToggle(settings, "Toggle Sound", "SOUND", menu.Sound);
            // Runs after the settings group exists, since it receives it.
            Services.Menu(canvas, content, settings);

            // The downloading pop-up starts active, unlike the refill pop-up.
            menu.downloadingPopUp = GameScene.Child(canvas, "DownloadingPopUp");
            MenuText(menu.downloadingPopUp, "Title", "Downloading");
            menu.downloadingText = MenuText(menu.downloadingPopUp, "Progress", "000");

            GameObject refill = GameScene.Child(canvas, "RefillPopUp", false);
            RefillPopUp refillPopUp = refill.AddComponent<RefillPopUp>();
            MenuText(refill, "Title", "OUT OF ENERGY!");
            MenuText(refill, "Or Wait", "- or wait -");
            refillPopUp.time = MenuText(refill, "Time", "");
            // The video loading pop-up is a separate inactive child of the canvas, not of the
            // refill pop-up.
            refillPopUp.loadingVideoPupUp = GameScene.Child(canvas, "LoadingVideoPopUp", false);
            // The lambda captures the RefillPopUp and passes its own GameObject to
            // WatchVideoRefill.
            MenuButton(refill, "buttonGet", "GET!", () => refillPopUp.WatchVideoRefill(refill));
            // Back only hides the refill pop-up.
            MenuButton(refill, "Button Back", "BACK", () => refill.SetActive(false));
            menu.refillPopUp = refill;
            // The extras come last, once the canvas, content, robot and camera exist.
            MenuExtras(canvas, content, robot, camera);
        }
    }
}
