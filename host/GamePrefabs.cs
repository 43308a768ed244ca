// The prefabs the game scene holds as references: the track modules of each zone (their presets
// are the JSON files of src/Resources/ModulePresets), the pick-ups, obstacles, the drone enemy and
// the robot's effects. Registered under "Game/<name>"; the scene takes them with Get.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
    public static class GamePrefabs
    {
        const float ModuleLength = 40f;
        const string Path = "Game/";

        static readonly string[] RoofsPresets = { "Roofs_Pasive_1", "Roofs_Pasive_2", "Roofs_1", "Roofs_2", "Roofs_3" };

        static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>
        {
            { "RoofsA", () => ModuleAsset("RoofsA", ModulesManager.ZONE.NONE, true, RoofsPresets) },
            { "RoofsB", () => ModuleAsset("RoofsB", ModulesManager.ZONE.NONE, true, RoofsPresets) },
            { "RoofsC", () => ModuleAsset("RoofsC", ModulesManager.ZONE.NONE, true, RoofsPresets) },
            { "RoofsToFlying", () => ModuleAsset("RoofsToFlying", ModulesManager.ZONE.FLYING, true, "Roofs_1") },
            { "RoofsToHelicopter", () => ModuleAsset("RoofsToHelicopter", ModulesManager.ZONE.HELICOPTER, true, "Roofs_1") },
            { "FlyingA", () => ModuleAsset("FlyingA", ModulesManager.ZONE.NONE, false, "Flying_1") },
            { "FlyingToRoofs", () => ModuleAsset("FlyingToRoofs", ModulesManager.ZONE.ROOFS, true, "Flying_1") },
            { "HelicopterA", () => ModuleAsset("HelicopterA", ModulesManager.ZONE.NONE, true, "Helicopter_1") },
            { "HelicopterToRoofs", () => ModuleAsset("HelicopterToRoofs", ModulesManager.ZONE.ROOFS, true, "Helicopter_1") },
            { "LandModule", () => ModuleAsset("LandModule", ModulesManager.ZONE.NONE, true, "Roofs_1") },
            { "FallKillTrigger", FallKillTrigger },
            { "PowerItem", () => Battery("PowerItem", 1, false) },
            { "PowerItemX3", () => Battery("PowerItemX3", 3, false) },
            { "BravoCoin", () => Battery("BravoCoin", 1, true) },
            { "SecretBox", SecretBoxAsset },
            { "PowerUpMagnetic", () => PowerUpAsset("PowerUpMagnetic", PowerUp.POWERUP_TYPE.Magnetic) },
            { "PowerUpJetpack", () => PowerUpAsset("PowerUpJetpack", PowerUp.POWERUP_TYPE.Jetpack) },
            { "PowerUpMultiplier", () => PowerUpAsset("PowerUpMultiplier", PowerUp.POWERUP_TYPE.ScoreMultiplier) },
            { "ObstacleJump", () => ObstacleAsset("ObstacleJump", ActionTypes.OBSTACLES.JumpHigh, new Vector3(0f, 0.75f, 0f), new Vector3(2f, 1.5f, 0.5f)) },
            { "ObstacleSlide", () => ObstacleAsset("ObstacleSlide", ActionTypes.OBSTACLES.SlideUnder, new Vector3(0f, 2f, 0f), new Vector3(2f, 1f, 0.5f)) },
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
            foreach (KeyValuePair<string, Func<GameObject>> prefab in builders)
            {
                Func<GameObject> build = prefab.Value;
                Player.RegisterPrefab(Path + prefab.Key, () => GameScene.Blank(build()));
            }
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
                    normalModules = new[] { GetModule("RoofsA"), GetModule("RoofsB"), GetModule("RoofsC") }, rareModules = none, startModules = none,
                    finalModules = new[] { GetModule("RoofsToFlying"), GetModule("RoofsToHelicopter") }, cornerModules = none, altitudeModules = none,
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
            manager.availibleObstacles = new[] { Get("ObstacleJump").GetComponent<AbstractTrackElement>(), Get("ObstacleSlide").GetComponent<AbstractTrackElement>() };
            manager.fallKillTrigger = Get("FallKillTrigger");
            manager.powerItem = Get("PowerItem");
            manager.powerItemX3 = Get("PowerItemX3");
            manager.bravoCoinItem = Get("BravoCoin");
            manager.secretBox = Get("SecretBox");
            manager.powerUps = new[] { Get("PowerUpMagnetic").GetComponent<PowerUp>(), Get("PowerUpJetpack").GetComponent<PowerUp>(), Get("PowerUpMultiplier").GetComponent<PowerUp>() };
            manager.moduleToLandWithJetpack = GetModule("LandModule");
            // The first game's track: plain roof modules in a fixed order, each with its own presets.
            List<ModulesManager.TutorialEntry> tutorial = new List<ModulesManager.TutorialEntry>();
            for (int i = 0; i < 24; i++)
                tutorial.Add(new ModulesManager.TutorialEntry { module = GetModule(new[] { "RoofsA", "RoofsB", "RoofsC" }[i % 3]) });
            manager.tutorialModules = tutorial.ToArray();
            return manager;
        }

        static GameObject ModuleAsset(string name, ModulesManager.ZONE transition, bool floor, params string[] presets)
        {
            return MakeModule(null, name, ModuleLength, transition, floor, presets).gameObject;
        }

        /// <summary>A track module: length along its forward (local Z) from its origin, a floor to run
        /// on, and the trigger at its start that asks the director for the next module.</summary>
        public static Module MakeModule(GameObject parent, string name, float length, ModulesManager.ZONE transition, bool floor, params string[] presets)
        {
            GameObject go = GameScene.Child(parent, name);
            Module module = go.AddComponent<Module>();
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
            BoxCollider enter = GameScene.Make<BoxCollider>(go, "ModuleEnterTrigger");
            enter.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
            enter.isTrigger = true;
            enter.center = new Vector3(0f, 2f, 3f);
            enter.size = new Vector3(10f, 4f, 2f);
            enter.gameObject.AddComponent<ModuleEnterTrigger>();
            return module;
        }

        static GameObject FallKillTrigger()
        {
            GameObject go = new GameObject("FallKillTrigger");
            go.layer = LayerMask.NameToLayer("Ignore Raycast");
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(30f, 1f, 30f);
            return go;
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

        /// <summary>An obstacle: the trigger ahead of it where the robot may act, and its solid body.</summary>
        static GameObject ObstacleAsset(string name, ActionTypes.OBSTACLES type, Vector3 center, Vector3 size)
        {
            GameObject go = new GameObject(name);
            go.layer = LayerMask.NameToLayer("Obstacle");
            Obstacle obstacle = go.AddComponent<Obstacle>();
            obstacle.obstacleType = type;
            obstacle.onDestroyParticles = Get("ExplosionParticles");
            BoxCollider body = go.AddComponent<BoxCollider>();
            body.center = center;
            body.size = size;
            go.AddComponent<MeshRenderer>();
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
            go.AddComponent<SphereCollider>().radius = 1f;
            go.AddComponent<MeshRenderer>();
            FlyingEnemy enemy = go.AddComponent<FlyingEnemy>();
            enemy.enemyLifeRange = new MinMax { min = 10f, max = 40f };
            enemy.enemyDeathExplosion = Get("ExplosionParticles").GetComponent<ParticleSystem>();
            enemy.isTargeteable = true;
            enemy.isAutoShootable = true;
            enemy.movementSpeed = new MinMax { min = 3f, max = 6f };
            enemy.maxEnemies = 2;
            enemy.difficultyColors = new Gradient();
            WeaponAbstract weapon = GameScene.Make<WeaponAbstract>(go, "Weapon");
            weapon.loadTime = new MinMax { min = 1f, max = 2f };
            weapon.shootPoint = weapon.transform;
            weapon.shootDamage = 10f;
            weapon.coolDownTime = 2f;
            weapon.muzzleFlashParticles = Get("MuzzleFlash");
            weapon.bullet = Get("LaserBullet").GetComponent<BulletAbstract>();
            enemy.weapon = weapon;
            return go;
        }

        static GameObject DeadExplosion()
        {
            GameObject go = Particles("DeadExplosion");
            GameScene.Child(go, "ExplosionMark").AddComponent<MeshRenderer>();
            return go;
        }
    }
}
