// The debug and demo tools' scenes, built only when asked (`load DebugTools`): the on-screen
// console, the level reset, the scene changers, the effect demos, the Bezier test followers; the
// scenes they load ("SampleTest" and "Ciudad_Azoteas", the game's rooftops with the trailer
// script; "TestPoseEditor" is the pose editor's scene); and the effects and camera helpers that
// the game's scenes and prefabs carry (Effects).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
    public static partial class Scenes
    {
        public const string DebugTools = "DebugTools";

        public static void RegisterTools()
        {
            Player.RegisterScene(DebugTools, BuildDebugTools);
            Player.RegisterScene("SampleTest", GameScene.Build);
            Player.RegisterScene("Ciudad_Azoteas", BuildTrailer);
            Player.SceneBuilt += Effects.DressScene;
        }

        static T Tool<T>(GameObject parent, string name) where T : Component { return GameScene.Make<T>(parent, name); }

        static void BuildDebugTools()
        {
            Tool<OnGUIConsole>(null, "OnGUIConsole");
            Tool<ResetLevel>(null, "ResetLevel");
            Tool<ChangeLevelDemo>(null, "ChangeLevelDemo");
            Tool<UIButtonTest>(null, "UIButtonTest");
            Tool<DemoScript>(null, "DemoScript").guiSkin = ScriptableObject.CreateInstance<GUISkin>();
            Tool<WorkInProgress>(null, "WorkInProgress");
            EnableText enableText = Tool<EnableText>(null, "EnableText");
            enableText.gameObj = Tool<TextMesh>(enableText.gameObject, "Label").gameObject;
            enableText.gameObj.GetComponent<TextMesh>().text = "Work in progress";

            // The effects demo: a camera that orbits the centre, sparks flying off in random directions.
            GameObject center = GameScene.Child(null, "Center");
            Camera demoCamera = Tool<Camera>(null, "DemoCamera");
            demoCamera.transform.position = new Vector3(0f, 2f, -10f);
            CFX_Demo_RotateCamera rotate = demoCamera.gameObject.AddComponent<CFX_Demo_RotateCamera>();
            rotate.rotationCenter = center.transform;
            CFX_Demo_RotateCamera.rotating = true;
            GameObject spark = GameScene.Child(null, "Spark");
            spark.AddComponent<CFX_Demo_RandomDir>();
            spark.AddComponent<CFX_Demo_RandomDirectionTranslate>().speed = 3f;
            spark.AddComponent<CFX2_AutoRotate>();
            // A one-shot burst that destroys itself when done, inside a holder that goes with its last child.
            GameObject holder = GameScene.Child(null, "BurstHolder");
            holder.AddComponent<CFX_AutodestructWhenNoChildren>();
            ParticleSystem burst = Tool<ParticleSystem>(holder, "Burst");
            burst.loop = false;
            burst.duration = 0.5f;
            burst.startLifetime = 0.5f;
            burst.gameObject.AddComponent<CFX_AutoDestructShuriken>();
            burst.gameObject.AddComponent<CFX_ShurikenThreadFix>();
            // A beacon that blinks to red, a laser with its blooms, a decoration that is never there.
            Renderer beacon = Tool<MeshRenderer>(null, "Beacon");
            beacon.sharedMaterial = new Material(Shader.Find("Standard"));
            BlinkingMaterial blinking = beacon.gameObject.AddComponent<BlinkingMaterial>();
            blinking.targetColor = Color.red;
            blinking.minPulseSpeed = 1f;
            blinking.maxPulseSpeed = 2f;
            LaserEffect laser = Tool<LaserEffect>(null, "Laser");
            laser.laser = laser.gameObject;
            laser.gameObject.AddComponent<MeshRenderer>();
            laser.bloom1 = Tool<MeshRenderer>(laser.gameObject, "Bloom1").gameObject;
            laser.bloom2 = Tool<MeshRenderer>(laser.gameObject, "Bloom2").gameObject;
            laser.colorGradient = new Gradient();
            laser.colorGradient.SetKeys(new[] { new GradientColorKey(Color.red, 0f), new GradientColorKey(Color.yellow, 1f) }, new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
            laser.effectSpeed = 0.1f;
            Tool<GameObjectRandomDisable>(null, "Decoration").disableProbability = 1f;
            Tool<BoxCollider>(null, "TriggerZone").isTrigger = true;
            GameObject.Find("TriggerZone").AddComponent<TriggerColor>().triggerColor = new Color(0f, 1f, 0f, 0.3f);
            // Static blocks merged into one mesh.
            GameObject city = GameScene.Child(null, "City");
            city.AddComponent<MeshFilter>();
            city.AddComponent<MeshRenderer>();
            city.AddComponent<MeshCombiner>();
            for (int i = 0; i < 2; i++)
            {
                MeshFilter block = Tool<MeshFilter>(city, "Block" + i);
                block.gameObject.isStatic = true;
                block.transform.localPosition = new Vector3(4f * i, 0f, 0f);
                block.sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(2f, 2f, 2f)) };
            }

            // The Bezier tests: a curve, and two objects that ride it (the whole of it, and its first segment).
            BezierSplineComponent spline = Tool<BezierSplineComponent>(null, "Spline");
            spline.Spline.points.Add(new BezierSpline.BezierPoint(Vector3.zero, Vector3.zero, new Vector3(0f, 0f, 3f)));
            spline.Spline.points.Add(new BezierSpline.BezierPoint(new Vector3(5f, 0f, 5f), new Vector3(-3f, 0f, 0f), new Vector3(3f, 0f, 0f)));
            spline.Spline.points.Add(new BezierSpline.BezierPoint(new Vector3(10f, 0f, 0f), new Vector3(0f, 0f, 3f), Vector3.zero));
            BezierSplineTest follower = Tool<BezierSplineTest>(null, "SplineFollower");
            follower.m_spline = spline;
            follower.m_speed = 2f;
            BezierSplinePartialTest partial = Tool<BezierSplinePartialTest>(null, "PartialSplineFollower");
            partial.m_spline = spline;
            partial.m_speed = 2f;
            foreach (GameObject root in Player.Roots()) GameScene.Blank(root);
        }

        /// <summary>The rooftops with the trailer script: it halts the robot, frames it with the camera
        /// and starts it; its trigger far down the track plays the outro with the logos.</summary>
        static void BuildTrailer()
        {
            GameScene.Build();
            DemoCode demo = Tool<DemoCode>(null, "Demo");
            demo.transform.position = new Vector3(300f, 1f, 0f);
            BoxCollider box = demo.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(2f, 4f, 20f);
            demo.logo = Tool<GUITexture>(demo.gameObject, "Logo");
            demo.logoBravo = Tool<GUITexture>(demo.gameObject, "LogoBravo");
            demo.logo.gameObject.SetActive(false);
            demo.logoBravo.gameObject.SetActive(false);
        }
    }

    /// <summary>The effects and helpers on the objects of the game's scenes and prefabs.</summary>
    internal static class Effects
    {
        static readonly HashSet<string> GameScenes = new HashSet<string> { "Game", "GameNight", "SampleTest", "Ciudad_Azoteas" };

        /// <summary>A prefab of GamePrefabs, with the effects it carries.</summary>
        internal static GameObject Dress(string name, GameObject go)
        {
            switch (name)
            {
                case "PickupParticles":
                case "HitFloor":
                case "WeaponHit":
                    OneShot(go.GetComponent<ParticleSystem>());
                    go.AddComponent<ParticleController>();
                    break;
                case "ExplosionParticles":
                    OneShot(go.GetComponent<ParticleSystem>());
                    go.AddComponent<DisableParticles>();
                    break;
                case "DeadExplosion":
                    ParticleManager manager = go.AddComponent<ParticleManager>();
                    manager.fxSystem = GameScene.Make<ParticleSystem>(go, "Smoke", false);
                    manager.fxMode = FXMODE.ONENABLE;
                    break;
                case "AimReticle":
                    GameScene.Make<MeshRenderer>(go, "Pulse").gameObject.AddComponent<BillBoardPulse>();
                    GameScene.Make<MeshRenderer>(go, "Ring").gameObject.AddComponent<Billboard>();
                    break;
                case "PowerItem":
                case "PowerItemX3":
                case "BravoCoin":
                    go.AddComponent<RotateAnim>().speed = new Vector3(0f, 180f, 0f);
                    break;
                case "SecretBox":
                    go.AddComponent<CFX2_AutoRotate>();
                    break;
                case "PowerUpMagnetic":
                case "PowerUpJetpack":
                case "PowerUpMultiplier":
                case "PowerUpArmor":
                case "PowerUpShield":
                case "PowerUpShoot":
                    ScalePulseAnim pulse = go.AddComponent<ScalePulseAnim>();
                    pulse.pulseSpeed = 1f;
                    pulse.minScaleMultiplier = 0.7f;
                    break;
                case "Mine":
                    Flickering flickering = go.transform.Find("Laser").gameObject.AddComponent<Flickering>();
                    flickering.timeOn = 0.5f;
                    flickering.timeOff = 0.2f;
                    break;
            }
            if (go.GetComponent<Module>() != null)
            {
                // The roof it is built of, in the game's lightmapped module shader, which the effect swaps.
                GameScene.Make<MeshRenderer>(go, "Roof").sharedMaterial = new Material(Shader.Find("Mobile/Unlit (Supports Lightmap)"));
                ModuleAppearEffect appear = go.AddComponent<ModuleAppearEffect>();
                appear.materialShaderOnAppear = new Material(Shader.Find("Bravo/Appear"));
                appear.materialShaderOnAppearReflective = appear.materialShaderOnAppear;
                appear.materialShaderOnAppearTransparentReflective = appear.materialShaderOnAppear;
                appear.disolveColor = new Color(0f, 1f, 1f, 1f);
            }
            return go;
        }

        static void OneShot(ParticleSystem ps)
        {
            ps.loop = false;
            ps.duration = 0.3f;
            ps.startLifetime = 0.3f;
        }

        /// <summary>The game scenes' camera helpers, backdrop and debug overlay.</summary>
        internal static void DressScene(string scene)
        {
            if (!GameScenes.Contains(scene)) return;
            GameObject mainCamera = GameObject.FindWithTag("MainCamera");
            GameObject robot = GameObject.FindWithTag("Player");
            if (mainCamera == null || robot == null) return;

            // The city backdrop's camera turns with the main one, framed 4:3 whatever the screen.
            GameObject background = GameScene.Child(null, "BackgroundCamera");
            background.AddComponent<Camera>();
            background.AddComponent<BackgroundCamera>();
            background.AddComponent<CameraAspectRatioController>().aspectRatio = new Vector2(4f, 3f);
            GameScene.Make<MeshRenderer>(null, "Skybox").gameObject.AddComponent<global::Skybox>();
            // A light over the robot that eases after it, and a panel that keeps before the camera.
            SimpleFollow light = GameScene.Make<Light>(null, "RobotLight").gameObject.AddComponent<SimpleFollow>();
            light.target = robot.transform;
            light.speed = 5f;
            CameraUIPositioner panel = GameScene.Child(null, "CameraUI").AddComponent<CameraUIPositioner>();
            panel.transformToFollow = mainCamera.transform;
            panel.offset = new Vector3(0f, 0f, 1f);
            // The baked floor shadow, which hides itself; the robot's afterburner switch (UnityEvents).
            GameScene.Make<MeshRenderer>(robot, "ShadowFloor").gameObject.AddComponent<SetShadowFloor>();
            robot.AddComponent<EnableParticles>().particleSystem = robot.transform.Find("AfterBurner").GetComponent<ParticleSystem>();
            // The development build's overlay: the module, its preset and the difficulty.
            GameObject presetName = GameScene.Child(null, "PresetName");
            presetName.AddComponent<GUIText>();
            presetName.AddComponent<PresetNameGUIText>();
        }
    }
}
