// The prefabs the game scene holds as references: the track modules of each zone, the pick-ups,
// obstacles, the drone enemy and the robot's effects, registered under "Game/<name>" (the scene
// takes them with Get); and the modules' presets, the data assets that place obstacles on a module
// by prefab reference, registered under "ModulePresets/<name>" where the modules load them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
    public static partial class GamePrefabs
    {
        const float ModuleLength = 40f;
        const string Path = "Game/";

        static readonly string[] RoofsPresets = { "Roofs_Pasive_1", "Roofs_Pasive_2", "Roofs_1", "Roofs_2", "Roofs_3", "Roofs_4", "Roofs_5", "Roofs_6" };

        /// <summary>The power items of a preset: one each step (4 by default) along the module, at lane x.
        /// A preset with no more places than the director's most items (7) gets a battery at each.</summary>
        static Vector3[] Row(float x, float from, float to, float step = 4f)
        {
            List<Vector3> items = new List<Vector3>();
            for (float z = from; z <= to; z += step) items.Add(new Vector3(x, 1f, z));
            return items.ToArray();
        }

        static Vector3[] Zigzag() { return new[] { new Vector3(-2.5f, 1f, 8f), new Vector3(0f, 1f, 12f), new Vector3(2.5f, 1f, 16f), new Vector3(0f, 1f, 20f), new Vector3(-2.5f, 1f, 24f), new Vector3(0f, 1f, 28f), new Vector3(2.5f, 1f, 32f), new Vector3(0f, 1f, 36f) }; }

        /// <summary>The presets: the passive ones (the first games) keep their obstacles off the middle
        /// lane, where a robot that is not steered runs; the others block any lane.</summary>
        static readonly Dictionary<string, Func<Preset>> presets = new Dictionary<string, Func<Preset>>
        {
            { "Roofs_Pasive_1", () => MakePreset("Roofs_Pasive_1", true, Row(0f, 3f, 39f, 6f), O("ObstacleJump", 10f, 1), O("ObstacleSlide", 20f, -1), O("ObstacleDodge", 30f, 1)) },
            { "Roofs_Pasive_2", () => MakePreset("Roofs_Pasive_2", true, Row(0f, 3f, 39f, 6f), O("Mine", 10f, -1), O("TracklaserObstacle", 16f, 1), O("DestroyableWallSingle", 30f, -1), O("ObstacleVault", 36f, 1)) },
            { "Roofs_Pasive_Jetpack", () => MakePreset("Roofs_Pasive_Jetpack", true, Row(0f, 12f, 28f), O("ObstacleDodge", 20f, -1)) },
            { "Roofs_1", () => MakePreset("Roofs_1", false, Row(0f, 8f, 36f), O("ObstacleJump", 10f, 0), O("ObstacleSlide", 20f, -1), O("ObstacleDodge", 30f, 1)) },
            { "Roofs_2", () => MakePreset("Roofs_2", false, Row(2.5f, 8f, 36f), O("MultiObstacle", 15f, -1), O("Mine", 30f, 0)) },
            { "Roofs_3", () => MakePreset("Roofs_3", false, Zigzag(), O("TracklaserObstacle", 10f, -1), O("DestroyableWallSingle", 25f, 0), O("ObstacleVault", 35f, 1)) },
            { "Flying_1", () => MakePreset("Flying_1", false, Row(0f, 5f, 35f), O("AirMine", 10f, -1, 3f), O("AirMineMovable", 25f, 0, 3f, new Vector3(2f, 0f, 0f))) },
            { "Helicopter_1", () => MakePreset("Helicopter_1", false, Row(0f, 8f, 36f), O("ObstacleDodge", 12f, -1), O("AirMine", 20f, 1, 1.5f), O("Mine", 30f, 0)) },
        };

        static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>
        {
            { "RoofsA", () => ModuleAsset("RoofsA", ModulesManager.ZONE.NONE, true, RoofsPresets) },
            { "RoofsB", () => ModuleAsset("RoofsB", ModulesManager.ZONE.NONE, true, RoofsPresets) },
            { "RoofsC", () => ModuleAsset("RoofsC", ModulesManager.ZONE.NONE, true, RoofsPresets) },
            { "RoofsToFlying", () => FlightToggles(ZonePrefabs.Final("RoofsToFlying", ModulesManager.ZONE.FLYING, true, 8f, ActionTypes.OBSTACLES.FlyDown, 10f, "Roofs_1"), 12f, false) },
            { "RoofsToHelicopter", () => EnemyPrefabs.HelicopterSpawn(ZonePrefabs.Final("RoofsToHelicopter", ModulesManager.ZONE.HELICOPTER, true, 0f, null, 0f, "Roofs_1"), 30f) },
            { "FlyingA", () => ZonePrefabs.Flying("FlyingA", "Flying_1", "Flying_2") },
            { "FlyingToRoofs", () => FlightToggles(ZonePrefabs.Final("FlyingToRoofs", ModulesManager.ZONE.ROOFS, true, 0f, ActionTypes.OBSTACLES.Land, 4f, "Flying_1"), 6f, true) },
            { "HelicopterA", () => HelicopterModule(ModuleAsset("HelicopterA", ModulesManager.ZONE.NONE, true, "Helicopter_1")) },
            { "HelicopterToRoofs", () => ZonePrefabs.Final("HelicopterToRoofs", ModulesManager.ZONE.ROOFS, true, 0f, null, 0f, "Helicopter_1") },
            { "LandModule", () => ModuleAsset("LandModule", ModulesManager.ZONE.NONE, true, "Roofs_1") },
            { "RoofsGap", GapModule },
            { "RoofsAltitude", AltitudeModule },
            { "RoofsCornerLeft", () => Corner("RoofsCornerLeft", Module.CORNER_TYPE.Left, ActionTypes.OBSTACLES.ChangeDirectionLeft) },
            { "RoofsCornerRight", () => Corner("RoofsCornerRight", Module.CORNER_TYPE.Right, ActionTypes.OBSTACLES.ChangeDirectionRight) },
            { "RoofsCornerT", () => Corner("RoofsCornerT", Module.CORNER_TYPE.Both, ActionTypes.OBSTACLES.ChangeDirectionBoth) },
            // The first game's module where the tutorial puts its secret boxes (by name).
            { "TutorialCards", () => ModuleAsset("TutorialCards", ModulesManager.ZONE.NONE, true, "Roofs_Pasive_1") },
            { "FallKillTrigger", FallKillTrigger },
            { "PowerItem", () => Battery("PowerItem", 1, false) },
            { "PowerItemX3", () => Battery("PowerItemX3", 3, false) },
            { "BravoCoin", () => Battery("BravoCoin", 1, true) },
            { "SecretBox", SecretBoxAsset },
            { "PowerUpMagnetic", () => PowerUpAsset("PowerUpMagnetic", PowerUp.POWERUP_TYPE.Magnetic) },
            { "PowerUpJetpack", () => PowerUpAsset("PowerUpJetpack", PowerUp.POWERUP_TYPE.Jetpack) },
            { "PowerUpMultiplier", () => PowerUpAsset("PowerUpMultiplier", PowerUp.POWERUP_TYPE.ScoreMultiplier) },
            { "PowerUpArmor", () => PowerUpAsset("PowerUpArmor", PowerUp.POWERUP_TYPE.AutoArmorRefill) },
            { "PowerUpShield", () => PowerUpAsset("PowerUpShield", PowerUp.POWERUP_TYPE.AutoShieldRefill) },
            { "PowerUpShoot", () => PowerUpAsset("PowerUpShoot", PowerUp.POWERUP_TYPE.AutoShootRefill) },
            { "ObstacleJump", () => ObstacleAsset("ObstacleJump", ActionTypes.OBSTACLES.JumpHigh, new Vector3(0f, 0.75f, 0f), new Vector3(2f, 1.5f, 0.5f)) },
            { "ObstacleVault", () => ObstacleAsset("ObstacleVault", ActionTypes.OBSTACLES.JumpWithHands, new Vector3(0f, 0.5f, 0f), new Vector3(2f, 1f, 0.5f)) },
            { "ObstacleSlide", () => ObstacleAsset("ObstacleSlide", ActionTypes.OBSTACLES.SlideUnder, new Vector3(0f, 2f, 0f), new Vector3(2f, 1f, 0.5f)) },
            { "ObstacleDodge", () => ObstacleAsset("ObstacleDodge", ActionTypes.OBSTACLES.Dodge, new Vector3(0f, 1.5f, 0f), new Vector3(2f, 3f, 0.5f)) },
            { "MultiObstacle", MultiObstacleAsset },
            { "Mine", MineAsset },
            { "AirMine", () => AirMineAsset(false) },
            { "AirMineMovable", () => AirMineAsset(true) },
            { "TracklaserObstacle", TrackLaserAsset },
            { "DestroyableWallSingle", DestroyableWallAsset },
            { "Enemy", Drone },
            { "LaserBullet", LaserBullet },
            { "AimReticle", () => Asset("AimReticle", go => go.AddComponent<AimReticle>()) },
            { "DeadExplosion", DeadExplosion },
            { "MuzzleFlash", () => Particles("MuzzleFlash") },
            { "HitFloor", () => Particles("HitFloor") },
            { "WeaponHit", () => Particles("WeaponHit") },
            { "ReviveParticles", () => Particles("ReviveParticles") },
            { "PickupParticles", () => Particles("PickupParticles") },
            { "ExplosionParticles", () => Particles("ExplosionParticles") },
        };

        public static void Register()
        {
            foreach (KeyValuePair<string, Func<GameObject>> prefab in builders.Concat(trackBuilders).Concat(EnemyPrefabs.builders))
            {
                Func<GameObject> build = prefab.Value;
                Player.RegisterPrefab(Path + prefab.Key, () => GameScene.Blank(Effects.Dress(prefab.Key, build())));
            }
            foreach (KeyValuePair<string, Func<Preset>> preset in presets.Concat(trackPresets))
                Player.RegisterAsset("ModulePresets/" + preset.Key, preset.Value);
        }

        static readonly string[] ObstacleNames = { "ObstacleJump", "ObstacleVault", "ObstacleSlide", "ObstacleDodge", "MultiObstacle", "Mine", "AirMine", "AirMineMovable", "TracklaserObstacle", "DestroyableWallSingle" };

        /// <summary>An obstacle of a preset: its prefab, its distance along the module, its lane
        /// (cell index -1, 0, 1: 2.5 units to the left per step), its height, and a Vector3 field
        /// value for the obstacle (velocity).</summary>
        class Placed
        {
            public string prefab;
            public float z;
            public int lane;
            public float height;
            public Vector3 velocity;
        }

        static Placed O(string prefab, float z, int lane, float height = 0f, Vector3 velocity = default(Vector3))
        {
            return new Placed { prefab = prefab, z = z, lane = lane, height = height, velocity = velocity };
        }

        /// <summary>A preset as the module editor saves it: a column of three cells (the lanes) at
        /// each obstacle's distance, the cell holding the obstacle's prefab; and the power items' places.</summary>
        static Preset MakePreset(string name, bool pasive, Vector3[] powerItems, params Placed[] obstacles)
        {
            Preset preset = ScriptableObject.CreateInstance<Preset>();
            preset.name = name;
            preset.minDifficulty = 0f;
            preset.maxDifficulty = 10f;
            preset.pasiveTutorial = pasive;
            preset.version = 1;
            preset.powerItems = new List<Vector3>(powerItems);
            foreach (Placed placed in obstacles)
            {
                Column column = new Column(3, Vector3.forward, ((char)('A' + preset.columns.Count)).ToString());
                column.columnAxisOffset = placed.z;
                column.localOffset = Vector3.up * placed.height;
                column.SetPreset(preset);
                for (int n = 0; n < column.cells.Length; n++) column.cells[n].cellIndex = n - 1;
                Cell cell = column.cells[placed.lane + 1];
                cell.obstacle = Get(placed.prefab);
                if (placed.velocity != Vector3.zero) cell.SetVectorValue("velocity", placed.velocity);
                preset.columns.Add(column);
            }
            return preset;
        }

        public static GameObject Get(string name) { return Resources.Load<GameObject>(Path + name); }

        static Module GetModule(string name) { return Get(name).GetComponent<Module>(); }

        static GameObject Asset(string name, Action<GameObject> fill)
        {
            GameObject go = new GameObject(name);
            fill(go);
            return go;
        }

        static GameObject Particles(string name) { return Asset(name, go => go.AddComponent<ParticleSystem>()); }

        /// <summary>The modules manager of the scene: the zones' modules, the tutorial's list, the pick-ups.</summary>
        public static ModulesManager Track(GameObject go)
        {
            ModulesManager manager = go.AddComponent<ModulesManager>();
            manager.tracksNumber = 3;
            manager.tracksWidth = 2.5f;
            manager.obstaclesRowSeparation = 5f;
            manager.securityObstacleRadius = 1f;
            manager.minDitanceBetweenObstacles = 5f;
            Module[] none = new Module[0];
            manager.availibleModulesByZone = new[]
            {
                new ModulesManager.ZoneModulesCollection
                {
                    zone = ModulesManager.ZONE.ROOFS, modulesToChangeZone = new MinMax { min = 15, max = 25 }, spawnEnemies = true,
                    normalModules = new[] { GetModule("RoofsA"), GetModule("RoofsB"), GetModule("RoofsC"), GetModule("RoofsGap") }, rareModules = none, startModules = none,
                    finalModules = new[] { GetModule("RoofsToFlying"), GetModule("RoofsToHelicopter") },
                    cornerModules = new[] { GetModule("RoofsCornerLeft"), GetModule("RoofsCornerRight"), GetModule("RoofsCornerT") }, altitudeModules = new[] { GetModule("RoofsAltitude") },
                },
                new ModulesManager.ZoneModulesCollection
                {
                    zone = ModulesManager.ZONE.FLYING, modulesToChangeZone = new MinMax { min = 6, max = 10 },
                    normalModules = new[] { GetModule("FlyingA") }, rareModules = none, startModules = none,
                    finalModules = new[] { GetModule("FlyingToRoofs") }, cornerModules = none, altitudeModules = none,
                },
                new ModulesManager.ZoneModulesCollection
                {
                    zone = ModulesManager.ZONE.HELICOPTER, modulesToChangeZone = new MinMax { min = 6, max = 10 },
                    normalModules = new[] { GetModule("HelicopterA") }, rareModules = none, startModules = none,
                    finalModules = new[] { GetModule("HelicopterToRoofs") }, cornerModules = none, altitudeModules = none,
                },
            };
            manager.availibleObstacles = Array.ConvertAll(ObstacleNames.Concat(TrackObstacleNames).ToArray(), n => Get(n).GetComponent<AbstractTrackElement>());
            manager.fallKillTrigger = Get("FallKillTrigger");
            manager.powerItem = Get("PowerItem");
            manager.powerItemX3 = Get("PowerItemX3");
            manager.bravoCoinItem = Get("BravoCoin");
            manager.secretBox = Get("SecretBox");
            manager.powerUps = Array.ConvertAll(new[] { "PowerUpMagnetic", "PowerUpJetpack", "PowerUpMultiplier", "PowerUpArmor", "PowerUpShield", "PowerUpShoot" }, n => Get(n).GetComponent<PowerUp>());
            manager.moduleToLandWithJetpack = GetModule("LandModule");
            // The first game's track: the tutorial's modules in order (host/TutorialModules.cs).
            manager.tutorialModules = TutorialModules.Entries();
            return manager;
        }

        static GameObject ModuleAsset(string name, ModulesManager.ZONE transition, bool floor, params string[] presets)
        {
            return MakeModule(null, name, ModuleLength, transition, floor, presets).gameObject;
        }

        /// <summary>A track module: length along its forward (local Z) from its origin, a floor to run
        /// on, and the trigger at its start that asks the director for the next module (none on a
        /// module that changes the zone: the new zone's module asks).</summary>
        public static Module MakeModule(GameObject parent, string name, float length, ModulesManager.ZONE transition, bool floor, params string[] presets)
        {
            return MakeModule<Module>(parent, name, length, transition, floor, presets);
        }

        static TM MakeModule<TM>(GameObject parent, string name, float length, ModulesManager.ZONE transition, bool floor, params string[] presets) where TM : Module
        {
            GameObject go = GameScene.Child(parent, name);
            TM module = go.AddComponent<TM>();
            module.moduleId = name;
            module.length = length;
            module.weight = 1f;
            module.transitionZone = transition;
            module.presets = new List<string>(presets);
            module.presetsToAdd = new Preset[0];
            if (floor)
            {
                BoxCollider ground = GameScene.Make<BoxCollider>(go, "Floor");
                ground.gameObject.layer = LayerMask.NameToLayer("Floor");
                ground.center = new Vector3(0f, -0.5f, length * 0.5f);
                ground.size = new Vector3(10f, 1f, length);
            }
            if (transition == ModulesManager.ZONE.NONE) EnterTrigger(go);
            return module;
        }

        /// <summary>The trigger at a module's start that tells the director the robot entered it.</summary>
        internal static void EnterTrigger(GameObject go)
        {
            TriggerAcross(go, "ModuleEnterTrigger", 0f, "Ignore Raycast", new Vector3(0f, 2f, 3f), new Vector3(10f, 4f, 2f)).AddComponent<ModuleEnterTrigger>();
        }

        static GameObject FallKillTrigger()
        {
            return TriggerAcross(null, "FallKillTrigger", 0f, "Ignore Raycast", Vector3.zero, new Vector3(30f, 1f, 30f)).AddComponent<global::FallKillTrigger>().gameObject;
        }

        static GameObject Pickup(string name)
        {
            GameObject go = new GameObject(name);
            go.layer = LayerMask.NameToLayer("Ignore Raycast");
            go.AddComponent<SphereCollider>().isTrigger = true;
            go.AddComponent<MeshRenderer>();
            return go;
        }

        static GameObject Battery(string name, int quantity, bool bravoCoin)
        {
            GameObject go = Pickup(name);
            PowerItem item = go.AddComponent<PowerItem>();
            go.AddComponent<Poolable>().poolSize = 20;
            item.powerQuantity = quantity;
            item.bravoCoin = bravoCoin;
            item.pickupParticle = Get("PickupParticles");
            return go;
        }

        static GameObject SecretBoxAsset()
        {
            GameObject go = Pickup("SecretBox");
            go.AddComponent<SecretBox>().pickupParticle = Get("PickupParticles");
            return go;
        }

        static GameObject PowerUpAsset(string name, PowerUp.POWERUP_TYPE type)
        {
            GameObject go = Pickup(name);
            PowerUp powerUp = go.AddComponent<PowerUp>();
            powerUp.type = type;
            powerUp.pickupParticle = Get("PickupParticles");
            powerUp.jetPackTuto = GameScene.Child(go, "JetpackTutorial", false);
            return go;
        }

        /// <summary>An obstacle: its solid body (the first collider, which Land obstacles turn off), and
        /// the trigger ahead of it in its lane where the robot may act.</summary>
        static GameObject ObstacleAsset(string name, ActionTypes.OBSTACLES type, Vector3 center, Vector3 size)
        {
            GameObject go = new GameObject(name);
            // Where the robot aims to pass it: over its top (a jump) or along its floor (a slide).
            PassPoint(Obs<Obstacle>(go, type, center, size), type == ActionTypes.OBSTACLES.SlideUnder ? Vector3.zero : new Vector3(center.x, center.y + size.y / 2f, center.z));
            return go;
        }

        /// <summary>The obstacle script TO with its body (none if size is zero) and its trigger; with
        /// ownMesh, its mesh and the explosion it leaves when destroyed.</summary>
        static TO Obs<TO>(GameObject go, ActionTypes.OBSTACLES type, Vector3 center, Vector3 size, bool ownMesh = true) where TO : Obstacle
        {
            go.layer = LayerMask.NameToLayer("Obstacle");
            TO obstacle = go.AddComponent<TO>();
            obstacle.obstacleType = type;
            if (size != Vector3.zero)
            {
                BoxCollider body = go.AddComponent<BoxCollider>();
                body.center = center;
                body.size = size;
            }
            BoxCollider trigger = go.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.center = new Vector3(0f, 1.5f, -3f);
            trigger.size = new Vector3(2f, 3f, 6f);
            if (!ownMesh) return obstacle;
            obstacle.onDestroyParticles = Get("ExplosionParticles");
            go.AddComponent<MeshRenderer>();
            return obstacle;
        }

        /// <summary>Where the robot aims to pass an obstacle: over its top for one it jumps.</summary>
        static void PassPoint(Obstacle obstacle, Vector3 top)
        {
            obstacle.passPoint = GameScene.Child(obstacle.gameObject, "PassPoint").transform;
            obstacle.passPoint.localPosition = top;
        }

        static void Obs(GameObject go, ActionTypes.OBSTACLES type, Vector3 center, Vector3 size) { Obs<Obstacle>(go, type, center, size); }

        /// <summary>A barrier over two lanes (this one and the next to the right): the body is the
        /// parent's, each lane's trigger is a child obstacle's, and they share the parent's effect.</summary>
        static GameObject MultiObstacleAsset()
        {
            GameObject go = new GameObject("MultiObstacle");
            go.layer = LayerMask.NameToLayer("Obstacle");
            MultiObstacle multi = go.AddComponent<MultiObstacle>();
            multi.multiObstacleParticleDestroy = Get("ExplosionParticles");
            BoxCollider body = go.AddComponent<BoxCollider>();
            body.center = new Vector3(-1.25f, 0.75f, 0f);
            body.size = new Vector3(4.5f, 1.5f, 0.5f);
            go.AddComponent<MeshRenderer>();
            for (int lane = 0; lane < 2; lane++)
            {
                GameObject part = GameScene.Child(go, "Part" + lane);
                part.transform.localPosition = new Vector3(-2.5f * lane, 0f, 0f);
                PassPoint(Obs<Obstacle>(part, ActionTypes.OBSTACLES.JumpHigh, Vector3.zero, Vector3.zero, false), new Vector3(0f, 1.5f, 0f));
            }
            return go;
        }

        static ParticleSystem Explosion(GameObject parent)
        {
            return GameScene.Make<ParticleSystem>(parent, "Explosion", false);
        }

        /// <summary>A mine on the floor with its laser across the lane: jumped over.</summary>
        static GameObject MineAsset()
        {
            GameObject go = new GameObject("Mine");
            Mine mine = Obs<Mine>(go, ActionTypes.OBSTACLES.JumpMedium, new Vector3(0f, 0.4f, 0f), new Vector3(2f, 0.8f, 0.5f), false);
            mine.onDestroyParticles = Get("ExplosionParticles");
            mine.damage = 10f;
            PassPoint(mine, new Vector3(0f, 0.8f, 0f));
            mine.mine = GameScene.Make<MeshRenderer>(go, "MineBody").transform;
            mine.mine.gameObject.AddComponent<AudioSource>();
            mine.laser = GameScene.Make<MeshRenderer>(go, "Laser").gameObject;
            mine.explodeParticles = Explosion(go);
            return go;
        }

        /// <summary>A mine in the air, an enemy the robot may shoot; the movable one goes side to side.</summary>
        static GameObject AirMineAsset(bool movable)
        {
            GameObject go = new GameObject(movable ? "AirMineMovable" : "AirMine");
            Vector3 center = new Vector3(0f, 1f, 0f), size = new Vector3(1.5f, 1.5f, 1.5f);
            ParticleSystem explosion = Explosion(go);
            if (movable)
            {
                AirMineMovable mine = Obs<AirMineMovable>(go, ActionTypes.OBSTACLES.Dodge, center, size);
                mine.damage = 10f;
                mine.maxDistance = 5f;
                mine.explodeParticles = explosion;
            }
            else
            {
                AirMine mine = Obs<AirMine>(go, ActionTypes.OBSTACLES.Dodge, center, size);
                mine.damage = 10f;
                mine.explodeParticles = explosion;
            }
            go.AddComponent<AudioSource>();
            Enemy<AirMineEnemy>(go, 10f, 30f, true);
            return go;
        }

        /// <summary>A laser turret on the track: when the robot passes its trigger it loads and then
        /// fires a beam along its lane (forward), where it may burn the robot.</summary>
        static GameObject TrackLaserAsset()
        {
            GameObject go = new GameObject("TracklaserObstacle");
            go.layer = LayerMask.NameToLayer("Obstacle");
            TracklaserObstacle laser = go.AddComponent<TracklaserObstacle>();
            laser.delay = 0.2f;
            laser.distance = 12f;
            laser.activeTime = 1f;
            laser.loadTime = 1f;
            laser.triggerDistance = -12f;
            go.AddComponent<MeshRenderer>();
            WeaponAbstract weapon = Weapon(GameScene.Make<WeaponAbstract>(go, "LaserWeapon"), new MinMax { min = 1f, max = 1f }, 10f, 0f, "LaserBullet");
            weapon.transform.localPosition = new Vector3(0f, 1f, 0f);
            weapon.gameObject.AddComponent<AudioSource>();
            TrackLaserLoadingEffect effect = GameScene.Make<TrackLaserLoadingEffect>(weapon.gameObject, "LoadingEffect", false);
            effect.laserPath = effect.gameObject.AddComponent<LineRenderer>();
            effect.originalColorStart = Color.red;
            effect.originalColorEnd = Color.red;
            weapon.loadingEffect = effect;
            laser.laserWeapon1 = weapon;
            laser.surpriseTrigger = SurpriseTriggerOf(go, laser);
            return go;
        }

        static SurpriseTrigger SurpriseTriggerOf(GameObject go, SurpriseObstacle obstacle)
        {
            SurpriseTrigger trigger = TriggerAcross(go, "SurpriseTrigger", 0f, "Ignore Raycast", new Vector3(0f, 1.5f, 0f), new Vector3(7.5f, 3f, 1f)).AddComponent<SurpriseTrigger>();
            trigger.obstacleToEnable = obstacle;
            return trigger;
        }

        /// <summary>A wall that rises when the robot nears, with a mine on it: shooting the mine
        /// breaks the wall; else it is an obstacle to dodge.</summary>
        static GameObject DestroyableWallAsset()
        {
            GameObject go = new GameObject("DestroyableWallSingle");
            DestroyableWallSingle wall = go.AddComponent<DestroyableWallSingle>();
            wall.triggerDistance = -10f;
            wall.mine1 = WallWithMine(go, "Wall", 0f, out wall.wall1);
            wall.surpriseTrigger = SurpriseTriggerOf(go, wall);
            return go;
        }

        static GameObject LaserBullet()
        {
            GameObject go = new GameObject("LaserStraightBullet");
            LaserStraightBullet bullet = go.AddComponent<LaserStraightBullet>();
            bullet.laserLine = go.AddComponent<LineRenderer>();
            bullet.laserWidth = 0.2f;
            bullet.activeTime = 0.3f;
            bullet.impactParticles = Get("WeaponHit").GetComponent<ParticleSystem>();
            return go;
        }

        /// <summary>The drone that chases the robot and shoots at it.</summary>
        static GameObject Drone()
        {
            GameObject go = new GameObject("FlyingEnemy");
            go.tag = "Enemy";
            go.layer = LayerMask.NameToLayer("AutoShoot");
            go.AddComponent<SphereCollider>().radius = 1f;
            go.AddComponent<MeshRenderer>();
            FlyingEnemy enemy = Enemy<FlyingEnemy>(go, 10f, 40f, true);
            enemy.movementSpeed = new MinMax { min = 3f, max = 6f, currentValue = 3f };
            enemy.maxEnemies = 2;
            enemy.difficultyColors = new Gradient();
            enemy.weapon = Weapon(GameScene.Make<WeaponAbstract>(go, "Weapon"), new MinMax { min = 1f, max = 2f }, 10f, 2f, "LaserBullet");
            return go;
        }

        /// <summary>The enemy TE on go: its life drawn between minLife and maxLife, its death explosion;
        /// the robot may aim at it, and shoot it with the auto-shoot weapon if autoShootable.</summary>
        internal static TE Enemy<TE>(GameObject go, float minLife, float maxLife, bool autoShootable) where TE : EnemyAbstract
        {
            TE enemy = go.AddComponent<TE>();
            enemy.enemyLifeRange = new MinMax { min = minLife, max = maxLife };
            enemy.enemyDeathExplosion = Get("ExplosionParticles").GetComponent<ParticleSystem>();
            enemy.isTargeteable = true;
            enemy.isAutoShootable = autoShootable;
            return enemy;
        }

        /// <summary>A weapon's shots: loaded over loadTime, with this damage and cool-down, from the
        /// weapon's own place (its shoot point), its muzzle flashing; bullet names the bullet's prefab.</summary>
        internal static WeaponAbstract Weapon(WeaponAbstract weapon, MinMax loadTime, float damage, float coolDown, string bullet)
        {
            weapon.loadTime = loadTime;
            weapon.shootPoint = weapon.transform;
            weapon.shootDamage = damage;
            weapon.coolDownTime = coolDown;
            weapon.muzzleFlashParticles = Get("MuzzleFlash");
            weapon.bullet = Get(bullet).GetComponent<BulletAbstract>();
            return weapon;
        }

        static GameObject DeadExplosion()
        {
            GameObject go = Particles("DeadExplosion");
            GameScene.Child(go, "ExplosionMark").AddComponent<MeshRenderer>();
            return go;
        }
    }
}
