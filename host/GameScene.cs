// The game scene ("Game", and "GameNight", the same run at night): the game mode and its director,
// the modules manager with the track, the robot, the main camera and the HUD, as the scene holds
// them, with the intro cutscenes (host/Cutscenes.cs).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Hands Player the two scene builders under their names, then registers the prefab sets
        /// that the builds later fetch by name through GamePrefabs.Get and the cutscene and
        /// tutorial wiring.
        /// </summary>
        public static void RegisterGame()
        {
            Player.RegisterScene("Game", BuildGame);
            Player.RegisterScene("GameNight", BuildGameNight);
            GamePrefabs.Register();
            Cutscenes.RegisterPrefabs();
            TutorialModules.Register();
        }

        /// <summary>
        /// The day run is the scene alone, with the intro that Build wires up through
        /// Cutscenes.Intro.
        /// </summary>
        static void BuildGame() { GameScene.Build(); }

        /// <summary>The night run: the same scene; its night intro (instanceIntroNight) comes with the cutscenes.</summary>
        static void BuildGameNight() { GameScene.Build(); Cutscenes.NightIntro(Object.FindObjectOfType<GameMode>()); }
    }

    /// <summary>The game scene's objects.</summary>
    public static class GameScene
    {

        /// <summary>A child object of parent (or a root object) with a component of type T.</summary>
        internal static T Make<T>(GameObject parent, string name, bool active = true) where T : Component
        {
            // Child does the parenting and the deactivation, so with active false the component
            // below is added to an object that is already inactive.
            GameObject go = Child(parent, name, active);
            // A component already on the object is reused rather than doubled; a fresh GameObject
            // already carries a Transform, so Make<Transform> returns that one.
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>The straight curve from (0, 0) to (1, 1).</summary>
        static AnimationCurve Line()
        {
            AnimationCurve curve = new AnimationCurve();
            // Both keys have in and out tangents of 1, so the slope is 1 at each end and the curve
            // maps t to t: Evaluate(0.5) gives 0.5.
            curve.AddKey(new Keyframe(0f, 0f, 1f, 1f));
            curve.AddKey(new Keyframe(1f, 1f, 1f, 1f));
            return curve;
        }

        /// <summary>Gives every renderer under root that has none a blank material, as the art would.</summary>
        internal static GameObject Blank(GameObject root)
        {
            // Passing true includes inactive children, so pop-ups and tutorials built inactive
            // also get a material; each bare renderer gets a Material of its own.
            foreach (Renderer renderer in root.GetComponentsInChildren<Renderer>(true))
                if (renderer.sharedMaterial == null) renderer.sharedMaterial = new Material(Shader.Find("Standard"));
            // Returns the same root so a call can be used inline.
            return root;
        }

        internal static GameObject Child(GameObject parent, string name, bool active = true)
        {
            GameObject go = new GameObject(name);
            // worldPositionStays is false, so the child keeps its default local transform and sits
            // at its parent's origin.
            if (parent != null) go.transform.SetParent(parent.transform, false);
            // Deactivated after parenting, so the object is inactive in itself and not only
            // through its parent; Awake on components added to it waits until it is activated.
            if (!active) go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Builds the run in dependency order: game mode, camera, robot, track and director, the
        /// managers, the start module, HUD, tutorial and intro, and only then gives every renderer
        /// under the main roots a material.
        /// </summary>
        public static void Build()
        {
            // First, as its Awake sets the instance the robot, the weapon and the HUD subscribe to.
            GameObject gameModeObject = new GameObject("GameMode");
            // AddComponent on an active object runs GameMode's Awake here, so every field set
            // below is assigned after that Awake.
            GameMode gameMode = gameModeObject.AddComponent<GameMode>();
            gameModeObject.AddComponent<PursuitVoices>();
            gameMode.difficulty = new MinMax { min = 1, max = 10 };
            gameMode.distanceBetweenModules = 4;
            gameMode.gameOverScreenDelay = 3f;
            gameMode.powerItemsToAddFirstTime = 0;
            gameMode.gamesToDisablePasiveMode = 3;
            // The passive mode thresholds are a count of games (3) and a difficulty level (4), the
            // latter within the 1 to 10 span set above.
            gameMode.difficultyToDisablePasiveMode = 4;
            gameMode.maxBoxInGame = 3;
            gameMode.probabilityBoxSpam = 5f;
            gameMode.maxMultiplierToAdd = 5f;
            gameMode.numberOfMultiplierForMaxValue = 20f;
            // The identity curve passes its input through unchanged.
            gameMode.multiplierXPInGameIncrease = Line();
            // The friend mark is built with the game mode object as its parent.
            gameMode.facebookFriendMark = FriendMark(gameModeObject);
            // The intro sequences: the long one for the first game, the short one after.
            gameMode.sequence1 = Make<USSequencer>(gameModeObject, "IntroSequence");
            gameMode.sequence2 = Make<USSequencer>(gameModeObject, "ShortIntroSequence");

            GameObject cameraObject = MainCamera();
            // Takes the BlurEffect that MainCamera added disabled, so the blur stays off until
            // something enables it.
            gameMode.blur = cameraObject.GetComponent<BlurEffect>();

            // Before the track, whose pooled batteries find the robot when they wake, as in a scene.
            RunbotPlayer robot = Robot(gameMode);
            GameObject directorObject = new GameObject("GameDirector");
            // The track is built on the director's object before GameDirector is added, so the
            // ModulesManager already exists when it is assigned just below.
            ModulesManager modules = GamePrefabs.Track(directorObject);
            GameDirector director = directorObject.AddComponent<GameDirector>();
            director.modulesManager = modules;
            director.modulesToChangeDirection = new MinMax { min = 8, max = 14 };
            director.modulesToChangeAltitude = new MinMax { min = 10, max = 16 };
            director.specialModulesSeparation = 3;
            // Eleven steps, starting with a repeated 6 and then rising by one up to 15.
            director.modulesToChangeDifficulty = new[] { 6, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 };
            director.minPowerItems = new MinMax { min = 3, max = 7 };
            director.difficultyToSpawnEnemies = 3;
            // The same enemy component is handed to EnemiesManager below, so the director and the
            // manager share one enemy definition.
            director.enemyToSpawn = GamePrefabs.Get("Enemy").GetComponent<EnemyAbstract>();
            director.probabilityCapToSpawnRareModule = 0.8f;
            director.bravoCoinprobabilityIncreaseStep = 0.02f;
            director.multiplierXPowerUpProbabilityIncreaseStep = 0.02f;
            director.specialItemProbabilityIncreaseStep = 0.01f;
            director.specialItemBaseProbability = 0.05f;
            director.baseProbabilityToSpawnX3PowerItem = 0.05f;
            director.probabilityAdditionFor3XpowerItems = new MinMax { min = 0f, max = 0.1f };
            director.probabilityToAddToSpawnEnemies = new MinMax { min = 0.2f, max = 0.4f };
            director.probabilityToSpawnEnemy = 1f;
            director.delayBetweenSpecialItemSpawn = 10f;

            BulletsManager bullets = new GameObject("BulletsManager").AddComponent<BulletsManager>();
            // A one-element array: the laser bullet is the only bullet the manager holds.
            bullets.availibleBullets = new[] { GamePrefabs.Get("LaserBullet").GetComponent<BulletAbstract>() };

            EnemiesManager enemies = new GameObject("EnemiesManager").AddComponent<EnemiesManager>();
            // Reuses director.enemyToSpawn, so the manager's only enemy is the one the director
            // spawns.
            enemies.availibleEnemies = new[] { director.enemyToSpawn };

            TipsManager tips = new GameObject("TipsManager").AddComponent<TipsManager>();
            // Two tips, one for each of the two death causes listed, each named by its key.
            tips.tipDefinitions = new[]
            {
                new TipsManager.TipDefinition { name = "TIP_LOW_ENERGY", deadType = TipsManager.DEAD_TYPE.LOW_ENERGY },
                new TipsManager.TipDefinition { name = "TIP_COLLISION", deadType = TipsManager.DEAD_TYPE.COLLISION },
            };

            // The track starts with one module in the scene, facing the game's first direction (+X).
            Module start = GamePrefabs.MakeModule(null, "StartModule", 40f, ModulesManager.ZONE.NONE, true, "Roofs_Pasive_1", "Roofs_1");
            // A yaw of 90 degrees turns the module's local +Z onto world +X, the same heading as
            // the robot and the main camera.
            start.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            // Its roof reaches 10 m back from its origin, under the intro's drop and a revive on it (5 m back).
            BoxCollider roof = start.transform.Find("Floor").GetComponent<BoxCollider>();
            // With center z 15 and size z 50 the box spans local z from -10 to 40, so it starts 10
            // m behind the origin; center y -0.5 with height 1 puts its top face at y 0.
            roof.center = new Vector3(0f, -0.5f, 15f);
            roof.size = new Vector3(10f, 1f, 50f);

            ZonePrefabs.Clouds();
            // The HUD comes after the robot because Hud hands the robot its coins particles; the
            // gameplay panel is then handed back, so the two reference each other.
            GameHudCanvas hud = Hud(gameMode, robot);
            robot.hudPlayer = hud.hudGamePlay;

            TutorialManager tutorial = new GameObject("TutorialManager").AddComponent<TutorialManager>();
            tutorial.robotInput = robot.GetComponent<RobotInput>();
            tutorial.runbotPlayer = robot;
            // The slide tutorial is an inactive child of the HUD with an Animation; its hand arrow
            // is active in itself but hidden while its parent is inactive.
            tutorial.slideTutorial = Make<Animation>(hud.gameObject, "SlideTutorial", false).gameObject;
            tutorial.handArrow = Child(tutorial.slideTutorial, "HandArrow");
            // The fly tutorial also starts inactive, with its animator on a child.
            tutorial.flyTutorial = Child(hud.gameObject, "FlyTutorial", false);
            Make<Animator>(tutorial.flyTutorial, "FlyTutorialAnimation");
            tutorial.hudPlayer = Make<Animator>(hud.gameObject, "TutorialHudAnimator");
            tutorial.powType = PowerUp.POWERUP_TYPE.Jetpack;
            // The module is told by its name, as the pool names its first copy.
            tutorial.pow = new TutorialElement { keyModule = "TutorialJetpack0", quantity = 1 };
            // The cards element asks for a quantity of 2, the jetpack element for 1.
            tutorial.card = new TutorialElement { keyModule = "TutorialCards", quantity = 2 };
            // Wired after every tutorial field is set, so TutorialModules.Wire sees the finished
            // manager.
            TutorialModules.Wire(tutorial);

            // The intro runs once the game mode, HUD and robot all exist, since it receives all
            // three.
            Cutscenes.Intro(gameMode, hud, robot);

            // Blank runs last so renderers added anywhere above under these roots get a material;
            // the shield is covered through the robot, since it was reparented there, while the
            // director, managers and HUD camera are not in the list.
            foreach (GameObject root in new[] { gameModeObject, cameraObject, start.gameObject, robot.gameObject, hud.gameObject, tutorial.gameObject })
                Blank(root);
            // The buttons show their sprite sheet's texture.
            hud.pauseButton.GetComponent<Renderer>().sharedMaterial.mainTexture = new Texture2D(4, 4);
            // These lines depend on Blank having just given both renderers a material; because
            // each material is their own, the textures stay on these two buttons.
            hud.shield.GetComponent<Renderer>().sharedMaterial.mainTexture = new Texture2D(4, 4);
        }

        /// <summary>
        /// Returns the mark's GameObject, which is what GameMode stores.
        /// </summary>
        static GameObject FriendMark(GameObject parent)
        {
            // A trigger across the track that the robot passes (the photo spins on a pivot of its own,
            // the trigger stays across), and the source its sound plays from.
            FacebookFriendMark mark = GamePrefabs.TriggerAcross(parent, "FacebookFriendMark", 0f, "Default", Vector3.zero, new Vector3(10f, 10f, 1f)).AddComponent<FacebookFriendMark>();
            mark.gameObject.AddComponent<AudioSource>();
            // The mark's sound is a bare AudioClip object with no samples assigned.
            mark.sound = new AudioClip();
            mark.photo = Make<MeshRenderer>(Child(mark.gameObject, "Pivot"), "Photo");
            mark.explodeParticles = Make<ParticleSystem>(mark.gameObject, "Explode");
            mark.lineRenderer = Make<LineRenderer>(mark.gameObject, "Line");
            return mark.gameObject;
        }

        static GameObject MainCamera()
        {
            GameObject go = new GameObject("Main Camera");
            go.tag = "MainCamera";
            // From (-5, 4, 0) with a yaw of 90 and a 15 degree pitch the camera sits behind and
            // above the robot's start at (2, 0, 0), looking down toward +X.
            go.transform.position = new Vector3(-5f, 4f, 0f);
            go.transform.rotation = Quaternion.Euler(15f, 90f, 0f);
            go.AddComponent<Camera>();
            go.AddComponent<AudioListener>();
            go.AddComponent<RunbotCamera>();
            go.AddComponent<CameraFade>();
            go.AddComponent<CameraBobbing>();
            go.AddComponent<BlurEffect>().enabled = false;
            return go;
        }

        /// <summary>The robot: the player's scripts, its body parts found by name, and its effects.</summary>
        static RunbotPlayer Robot(GameMode gameMode)
        {
            // Made before the robot, so that the shield's Start (which sets its material) runs before
            // RunbotPlayer.Start turns on the ExtraArmor card's shield.
            ShieldAnimation shield = Make<ShieldAnimation>(null, "Shield");
            GameObject go = new GameObject("Runbot");
            go.tag = "Player";
            go.layer = LayerMask.NameToLayer("Player");
            // The robot starts 2 m along +X, facing +X.
            go.transform.position = new Vector3(2f, 0f, 0f);
            go.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            go.AddComponent<Animator>();
            go.AddComponent<AudioSource>();
            Rigidbody body = go.AddComponent<Rigidbody>();
            // Gravity is off on the body, so vertical motion comes only from code.
            body.useGravity = false;
            CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
            // The capsule spans y 0.1 to 2.1 above the robot's origin (center 1.1, height 2) with
            // a 0.5 m radius.
            capsule.center = new Vector3(0f, 1.1f, 0f);
            capsule.height = 2f;
            capsule.radius = 0.5f;
            go.AddComponent<LifeModule>().maxLife = 100f;

            // GamePrefabs.Weapon configures the weapon just added and returns it; the shoot point
            // follows.
            WeaponAbstract weapon = GamePrefabs.Weapon(go.AddComponent<WeaponAbstract>(), new MinMax(), 10f, 0.3f, "LaserFollowBullet");
            weapon.shootPoint = Child(go, "ShootPoint").transform;
            // Local offset: 1.2 m up and 0.6 m forward, so it turns with the robot.
            weapon.shootPoint.localPosition = new Vector3(0f, 1.2f, 0.6f);

            GameObject mesh = Child(go, "Robot2Mesh");
            mesh.AddComponent<SkinnedMeshRenderer>();
            Child(go, "Hips").transform.localPosition = new Vector3(0f, 1f, 0f);

            RunBotController controller = go.AddComponent<RunBotController>();
            RobotInput input = go.AddComponent<RobotInput>();
            input.acceleromterSensitiviy = Line();
            input.gesturesTrail = Make<TrailRenderer>(go, "GesturesTrail");

            // RunbotPlayer is added after the controller and input, so both are already on the
            // object when its Awake runs.
            RunbotPlayer player = go.AddComponent<RunbotPlayer>();
            player.initialState = RunbotPlayer.CHARACTER_STATES.Idle;
            player.botMaxSpeed = 2f;
            player.botAcceleration = 10f;
            player.actionsEnabledMaterial = Make<MeshRenderer>(go, "ActionsLight").gameObject;
            // Actions light colors: reddish when disabled, green when enabled.
            player.actionDisabledColor = new Color(1f, 0.2f, 0.2f, 1f);
            player.actionEnabledColor = new Color(0.2f, 1f, 0.4f, 1f);
            player.lifeBarMaterial = Make<MeshRenderer>(go, "LifeBar").gameObject;
            player.maxPowerColor = Color.green;
            player.mediumPowerColor = Color.yellow;
            player.minPowerColor = Color.red;
            player.robotRenderer = mesh.GetComponent<SkinnedMeshRenderer>();
            // worldPositionStays false keeps the shield's default local transform, so it ends up
            // centered on the robot's origin.
            shield.transform.SetParent(go.transform, false);
            player.shield = shield;
            // The renderer is added before any Start runs, so it is already present when the
            // shield's Start sets its material.
            player.shield.gameObject.AddComponent<MeshRenderer>();
            player.shield.color = new Color(0f, 1f, 1f, 1f);
            player.aimReticle = GamePrefabs.Get("AimReticle");
            player.shadow = Make<MeshRenderer>(go, "Shadow").gameObject;
            player.hudTutorialFly = Child(go, "HudTutorialFly", false);
            Make<Animator>(player.hudTutorialFly, "FlyTutorialAnimation");
            player.canvasNumber = Make<Text>(go, "CanvasNumber").gameObject;
            player.maxnumberOfCollisionsLeft = 2f;
            player.robotSpecs = new RunbotPlayer.RobotSpecs
            {
                animatorSpeed = new MinMax { min = 1f, max = 1.5f },
                flightSpeedDown = new MinMax { min = 10f, max = 20f },
                flightStraightSpeed = new MinMax { min = 15f, max = 25f },
                energyLossOnObstacleHit = new MinMax { min = 20f, max = 40f },
                maxEnergy = 100f,
                powerConsumption = 1f,
                itemToLifeMultiplier = 1f,
                aheadStartAfterburnerTime = -1f,
                magneticFieldTime = 5f,
                magneticFieldSize = 8f,
                afterBurnerTime = 5f,
                shieldActiveTime = 3f,
                shieldCooldown = 10f,
                damageReductionMultiplier = 1f,
                enemyColliderRadius = 1f,
                reviveCost = 1,
                reviveCostMultiplierOnRetry = 2,
            };
            // An empty array, so there are no near-pass clips.
            player.sounds = new RunbotPlayer.RobotAudioClips { passNear = new AudioClip[0] };
            // Burst effects come from GamePrefabs, while continuous ones are children made here;
            // the auto armor and magnetic field objects start inactive.
            player.robotParticles = new RunbotPlayer.RobotParticleSistems
            {
                hitFloor = GamePrefabs.Get("HitFloor"),
                muzzleFlash = GamePrefabs.Get("MuzzleFlash"),
                weaponHitObject = GamePrefabs.Get("WeaponHit"),
                deadExplosion = GamePrefabs.Get("DeadExplosion"),
                afterBurner = Make<ParticleSystem>(go, "AfterBurner"),
                airBrake = Make<ParticleSystem>(go, "AirBrake"),
                sparks = Make<ParticleSystem>(go, "Sparks"),
                pickupEnergy = Make<ParticleSystem>(go, "PickupEnergy"),
                reviveParticles = GamePrefabs.Get("ReviveParticles").GetComponent<ParticleSystem>(),
                autoArmor = Child(go, "AutoArmor", false),
                magneticField = Make<ParticleSystem>(go, "MagneticField", false).gameObject,
                highJumpParticles = new[] { Make<ParticleSystem>(go, "JumpLeftFoot"), Make<ParticleSystem>(go, "JumpRightFoot") },
            };
            // Arm runs after every field above is set.
            EnemyPrefabs.Arm(player);
            return player;
        }

        /// <summary>A text mesh label.</summary>
        internal static BravoText Label(GameObject parent, string name, bool active)
        {
            GameObject go = Child(parent, name, active);
            // The TextMesh is already on the object when BravoTextMesh is added, and the label is
            // returned as its BravoText type.
            go.AddComponent<TextMesh>();
            return go.AddComponent<BravoTextMesh>();
        }

        static HudFillableElements Charges(GameObject parent, string name)
        {
            HudFillableElements charges = Make<HudFillableElements>(parent, name);
            // Five charge sprites, named Charge0 to Charge4, all children of the charges object.
            charges.charges = new exSprite[5];
            for (int i = 0; i < charges.charges.Length; i++)
                charges.charges[i] = Make<exSprite>(charges.gameObject, "Charge" + i);
            charges.enabledColor = Color.white;
            charges.disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            // Charges that are not available keep a white tint at 20 percent alpha.
            charges.notAvailibleColor = new Color(1f, 1f, 1f, 0.2f);
            return charges;
        }

        /// <summary>The HUD: the canvas with the run's panels, and the older HUD camera it replaced,
        /// which still holds the shield button and the passive tutorial arrows.</summary>
        static GameHudCanvas Hud(GameMode gameMode, RunbotPlayer robot)
        {
            GameObject go = new GameObject("GameHudCanvas");
            go.tag = "GameHudCanvas";
            go.AddComponent<Canvas>();
            // The canvas camera is added disabled, unlike the HudCamera made at the end.
            go.AddComponent<Camera>().enabled = false;
            GameHudCanvas hud = go.AddComponent<GameHudCanvas>();

            // Contain starts inactive, so the gameplay and money panels under it wait for their
            // Awake until it is activated.
            hud.contain = Child(go, "Contain", false);
            HUDPlayerGamePlay play = Make<HUDPlayerGamePlay>(hud.contain, "HUDPlayerGamePlay");
            play.enable = Color.white;
            play.disable = new Color(0.5f, 0.5f, 0.5f, 1f);
            play.fp = Child(hud.contain, "FP", false);
            // One avatar entry named "Default".
            play.avatars = new List<HUDPlayerGamePlay.AvatarImage> { new HUDPlayerGamePlay.AvatarImage("Default") };
            play.currentDistance = Scenes.MenuText(play.gameObject, "CurrentDistance", "");
            play.bestDistance = Scenes.MenuText(play.gameObject, "BestDistance", "");
            play.currentLevel = Scenes.MenuText(play.gameObject, "CurrentLevel", "");
            play.energyBar = Make<Image>(play.gameObject, "EnergyBar");
            play.experienceBar = Make<Image>(play.gameObject, "ExperienceBar");
            play.avatarImage = Make<Image>(play.gameObject, "Avatar");
            play.jetpack = Make<Image>(play.gameObject, "Jetpack", false);
            play.Magnetic = Make<Image>(play.gameObject, "Magnetic", false);
            play.Armor = Make<Image>(play.gameObject, "Armor", false);
            hud.hudGamePlay = play;
            // The same panel goes to both the HUD and the game mode.
            gameMode.hudGameplay = play;

            // The pause pop-up starts inactive; the money panel below keeps a reference to the
            // same pop-up.
            PanelPauseCanvas pause = Make<PanelPauseCanvas>(go, "PopUpPause", false);
            pause.timerText = Scenes.MenuText(pause.gameObject, "Timer", "");
            pause.moneyInfo = Scenes.MenuText(pause.gameObject, "MoneyInfo", "");
            pause.metersInfo = Scenes.MenuText(pause.gameObject, "MetersInfo", "");
            pause.bestMeters = Scenes.MenuText(pause.gameObject, "BestMeters", "");
            pause.background = Make<Image>(pause.gameObject, "Background");
            pause.buttonPause = Make<Image>(pause.gameObject, "ButtonPause");
            pause.canvasNumber = Scenes.MenuText(pause.gameObject, "CanvasNumber", "");
            hud.popUpPause = pause;

            MoneyPauseGamePlay money = Make<MoneyPauseGamePlay>(hud.contain, "MoneyPauseGamePlay");
            money.coinsText = Scenes.MenuText(money.gameObject, "Coins", "0");
            money.cont3 = Child(money.gameObject, "Cards3");
            money.cont4 = Child(money.gameObject, "Cards4", false);
            money.popUpPause = pause;
            money.timerText = Scenes.MenuText(money.gameObject, "Timer", "");
            money.background = Make<Image>(money.gameObject, "Background");
            money.buttonPause = Make<Image>(money.gameObject, "ButtonPause");
            hud.hudMoneyPause = money;
            // The batteries' particles that fly to the coins counter the first time the magnet ends.
            ParticleForceEditor coinsParticles = Make<ParticleSystem>(money.gameObject, "CoinsParticles").gameObject.AddComponent<ParticleForceEditor>();
            // The particles head for the coins text's transform.
            coinsParticles.destinyCoins = money.coinsText.transform;
            coinsParticles.destinyAnimation = Make<Animator>(money.gameObject, "CoinsAnimator");
            coinsParticles.moneyPauseGamePlay = money;
            coinsParticles.particlesToMove = 10;
            // This is why the robot is built before the HUD: it receives the coins particles here.
            robot.particleCoinsAnimation = coinsParticles;
            gameMode.hudMoneygamePlay = money;

            hud.renderPanel = Child(go, "RenderPanel");
            hud.robotRenderPanel = hud.renderPanel.AddComponent<RotatoryElement>();
            // The render panel's rotation is switched off.
            hud.robotRenderPanel.activateRotation = false;
            hud.loadingVideoPupUp = Child(go, "LoadingVideoPopUp", false);
            // hudParent is set before the game over, pose and pause builders, which are all handed
            // this HUD.
            hud.hudParent = go.transform;
            GameOverUI.Build(hud);
            PoseEditorRoutes.GameOver(hud);
            PauseUI.Build(hud);
            hud.RefillPopUp = Child(go, "RefillPopUp", false);
            GameObject coinsPanel = Child(go, "CoinsPanel");
            hud.coins = Scenes.MenuText(coinsPanel, "Coins", "0");

            GameObject hudBase = Child(go, "HudBase");
            hud.lifeBar = Make<exSpriteBorder>(hudBase, "LifeBar");
            hud.lifeBar.height = 200f;
            hud.consumablePropertiesParent = Child(hudBase, "Consumables");
            hud.armorCharges = Charges(hud.consumablePropertiesParent, "ArmorCharges");
            hud.shieldCharges = Charges(hud.consumablePropertiesParent, "ShieldCharges");
            hud.shootsCharges = Charges(hud.consumablePropertiesParent, "ShootsCharges");
            hud.overdriveSeconds = Label(hudBase, "OverdriveSeconds", false);
            // Empty arrays rather than null, so code that iterates them simply does nothing.
            hud.animatedTexts = new Transform[0];
            hud.affectOnDamage = new[] { Make<exSprite>(hudBase, "Frame") };
            hud.damageGradient = new Gradient();
            hud.damageFlash = Make<MeshRenderer>(go, "DamageFlash");
            hud.damageFlash.gameObject.AddComponent<Animation>();
            hud.damageFlashColor = new Color(1f, 0f, 0f, 0.5f);
            hud.damageShieldFlashColor = new Color(0f, 0.6f, 1f, 0.5f);
            hud.metersColor = Color.white;
            hud.facebookScores = Services.HudScores(go);
            hud.multiplierText = Make<EasyFontTextMesh>(hudBase, "Multiplier");
            hud.multiplierFillBarRenderer = Make<MeshRenderer>(hudBase, "MultiplierFill");
            hud.elementsToMoveWithBanner = new Transform[0];

            SpriteButton shield = Make<SpriteButton>(hudBase, "ShieldButton");
            // The shield button gets a BoxCollider of default size.
            shield.gameObject.AddComponent<BoxCollider>();
            HudShield hudShield = shield.gameObject.AddComponent<HudShield>();
            hudShield.timeText = Label(shield.gameObject, "Time", false);
            hudShield.shieldIcon = Child(shield.gameObject, "Icon");
            hudShield.background = Make<exSprite>(shield.gameObject, "Background");
            // HudShield is disabled, so its Update does not run until it is enabled, though its
            // Awake has already run.
            hudShield.enabled = false;
            hud.shield = shield;
            hud.pauseButton = Make<SpriteBorderButton>(hudBase, "PauseButton");

            // Banner bars and passive arrows start inactive; the canvas HUD and the older GameHud
            // below reference the same arrow objects.
            hud.upperBar = Child(go, "UpperBar", false).transform;
            hud.lowerBar = Child(go, "LowerBar", false).transform;
            hud.pasiveLeftArrow = Child(go, "PasiveLeft", false);
            hud.pasiveRightArrow = Child(go, "PasiveRight", false);
            hud.pasiveUpArrow = Child(go, "PasiveUp", false);
            hud.pasiveDownArrow = Child(go, "PasiveDown", false);

            // The HudCamera is a root object whose Camera stays enabled; its GameHud shares the
            // shield button and arrows with the canvas HUD.
            GameObject hudCamera = new GameObject("HudCamera");
            hudCamera.tag = "HudCamera";
            hudCamera.AddComponent<Camera>();
            GameHud gameHud = hudCamera.AddComponent<GameHud>();
            gameHud.shield = shield;
            gameHud.pasiveLeftArrow = hud.pasiveLeftArrow;
            gameHud.pasiveRightArrow = hud.pasiveRightArrow;
            gameHud.pasiveUpArrow = hud.pasiveUpArrow;
            gameHud.pasiveDownArrow = hud.pasiveDownArrow;
            return hud;
        }
    }
}
