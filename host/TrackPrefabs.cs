// The track's surprise obstacles, laser gates and scene-placed triggers: the three-wall destroyable
// wall, the walls that rise to two heights, the wall that slides at the robot, the box that drops,
// the car that drives onto the lane along a spline, the semicircle that swings in (flying), the laser
// gates (ObstacleRay); the presets that place them; and the objects that modules hold themselves:
// breakable props, path blockers and a super trigger (helicopter zone), the shadow and energy
// toggles at the take-off and the landing of the flying zone; the roofs' corners, climb and gap.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class GamePrefabs
    {
        static readonly string[] TrackObstacleNames = { "DestroyableWall", "SurpriseWallMulti", "SurpriseMovableWall", "SurpriseAirBox", "SurpriseTrackCar", "SurpriseAirSemiCircle", "LaserGateHigh", "LaserGateLow" };

        static readonly Dictionary<string, Func<Preset>> trackPresets = new Dictionary<string, Func<Preset>>
        {
            { "Roofs_4", () => MakePreset("Roofs_4", false, Row(2.5f, 8f, 36f), O("DestroyableWall", 12f, 0), O("SurpriseWallMulti", 30f, 0)) },
            { "Roofs_5", () => MakePreset("Roofs_5", false, Row(0f, 4f, 36f, 8f), O("SurpriseAirBox", 10f, 0), O("SurpriseMovableWall", 24f, 1), O("SurpriseTrackCar", 36f, -1)) },
            { "Roofs_6", () => MakePreset("Roofs_6", false, Row(0f, 4f, 36f, 8f), O("LaserGateHigh", 12f, -1), O("LaserGateLow", 28f, 1)) },
            { "Roofs_Gap", () => MakePreset("Roofs_Gap", false, Row(2.5f, 4f, 28f)) },
            { "Flying_2", () => MakePreset("Flying_2", false, Row(0f, 5f, 35f), O("SurpriseAirSemiCircle", 20f, 0, 3f)) },
        };

        static readonly Dictionary<string, Func<GameObject>> trackBuilders = new Dictionary<string, Func<GameObject>>
        {
            { "DestroyableWall", DestroyableWallTriple },
            { "SurpriseWallMulti", SurpriseWallMulti },
            { "SurpriseMovableWall", SurpriseMovableWallAsset },
            { "SurpriseAirBox", SurpriseAirBoxAsset },
            { "SurpriseTrackCar", SurpriseTrackCarAsset },
            { "SurpriseAirSemiCircle", SurpriseAirSemiCircleAsset },
            { "LaserGateHigh", () => LaserGate("LaserGateHigh", false) },
            { "LaserGateLow", () => LaserGate("LaserGateLow", true) },
            { "BreakableProp", BreakableProp },
        };

        /// <summary>A wall in a lane (x) that an armed mine on its face can break.</summary>
        static DestroyableWallMine WallWithMine(GameObject parent, string name, float x, out GameObject wall)
        {
            wall = GameScene.Child(parent, name);
            wall.transform.localPosition = new Vector3(x, 0f, 0f);
            Obs(wall, ActionTypes.OBSTACLES.Dodge, new Vector3(0f, 1.5f, 0f), new Vector3(2f, 3f, 0.5f));
            wall.AddComponent<Animation>();
            GameObject mineObject = GameScene.Child(parent, name + "Mine");
            // On the mines' layer, which the robot's aim volume meets: a mine locked on is shot by a tap.
            mineObject.layer = LayerMask.NameToLayer("Obstacle");
            mineObject.transform.localPosition = new Vector3(x, 1.5f, -0.3f);
            mineObject.AddComponent<SphereCollider>().radius = 0.3f;
            DestroyableWallMine mine = Enemy<DestroyableWallMine>(mineObject, 10f, 30f, false);
            mine.lightFlare = GameScene.Make<MeshRenderer>(mineObject, "LightFlare").gameObject;
            return mine;
        }

        /// <summary>Three walls across the lanes rise when the robot nears, some with an armed mine.</summary>
        static GameObject DestroyableWallTriple()
        {
            GameObject go = new GameObject("DestroyableWall");
            DestroyableWall wall = go.AddComponent<DestroyableWall>();
            wall.triggerDistance = -12f;
            wall.mine1 = WallWithMine(go, "Wall1", 2.5f, out wall.wall1);
            wall.mine2 = WallWithMine(go, "Wall2", 0f, out wall.wall2);
            wall.mine3 = WallWithMine(go, "Wall3", -2.5f, out wall.wall3);
            wall.surpriseTrigger = SurpriseTriggerOf(go, wall);
            return go;
        }

        /// <summary>A wall that rises to a medium (vaulted) or a high (dodged) height.</summary>
        static ObstacleWall RisingWall(GameObject parent, string name, float x)
        {
            GameObject go = GameScene.Child(parent, name);
            go.transform.localPosition = new Vector3(x, 0f, 0f);
            Obs(go, ActionTypes.OBSTACLES.JumpWithHands, new Vector3(0f, 0.75f, 0f), new Vector3(2f, 1.5f, 0.5f));
            PassPoint(go.GetComponent<Obstacle>(), new Vector3(0f, 1.5f, 0f));
            go.AddComponent<Animation>();
            ObstacleWall wall = go.AddComponent<ObstacleWall>();
            wall.mediumWall = go.GetComponent<Obstacle>();
            return wall;
        }

        /// <summary>Two walls (its lane and the next on the robot's left) that rise to heights drawn at random.</summary>
        static GameObject SurpriseWallMulti()
        {
            GameObject go = new GameObject("SurpriseWallMulti");
            SurpriseWallMultiObstacle multi = go.AddComponent<SurpriseWallMultiObstacle>();
            multi.obstacleWall1 = RisingWall(go, "Wall1", 0f);
            multi.obstacleWall2 = RisingWall(go, "Wall2", -2.5f);
            multi.surpriseTrigger = SurpriseTriggerOf(go, multi);
            return go;
        }

        /// <summary>A wall that slides at the robot, its flares turning from green to red.</summary>
        static GameObject SurpriseMovableWallAsset()
        {
            GameObject go = new GameObject("SurpriseMovableWall");
            SurpriseMovableWall movable = go.AddComponent<SurpriseMovableWall>();
            GameObject wall = GameScene.Child(go, "Wall");
            Obs(wall, ActionTypes.OBSTACLES.Dodge, new Vector3(0f, 1.5f, 0f), new Vector3(2f, 3f, 0.5f));
            wall.AddComponent<AudioSource>();
            movable.wall = wall.transform;
            movable.flares = new[] { GameScene.Make<exSprite>(wall, "FlareLeft"), GameScene.Make<exSprite>(wall, "FlareRight") };
            movable.okColor = Color.green;
            movable.damageColor = Color.red;
            movable.triggerDistance = -14f;
            movable.time = 1f;
            movable.surpriseTrigger = SurpriseTriggerOf(go, movable);
            return go;
        }

        /// <summary>A box that drops from above, after a laser sight, to slide-under or vault height.</summary>
        static GameObject SurpriseAirBoxAsset()
        {
            GameObject go = new GameObject("SurpriseAirBox");
            go.AddComponent<AudioSource>();
            SurpriseAirBox airBox = go.AddComponent<SurpriseAirBox>();
            GameObject box = GameScene.Child(go, "Box");
            Obs(box, ActionTypes.OBSTACLES.SlideUnder, new Vector3(0f, 2f, 0f), new Vector3(2f, 1f, 0.5f));
            box.AddComponent<Animation>();
            airBox.box = box.transform;
            airBox.slideUnderPassPoint = GameScene.Child(go, "SlideUnderPassPoint").transform;
            airBox.jumpWithHandsPassPoint = GameScene.Child(go, "JumpWithHandsPassPoint").transform;
            airBox.jumpWithHandsPassPoint.localPosition = new Vector3(0f, 1.5f, 0f);
            airBox.laserSight = GameScene.Child(go, "LaserSight", false);
            airBox.laserSight.AddComponent<LineRenderer>();
            airBox.laserSight.AddComponent<Animation>();
            airBox.hitParticle = GameScene.Make<ParticleSystem>(go, "HitParticle", false);
            airBox.triggerDistance = -12f;
            airBox.surpriseTrigger = SurpriseTriggerOf(go, airBox);
            return go;
        }

        /// <summary>A police car that drives in from the roof's side along a curve and stops across its lane.</summary>
        static GameObject SurpriseTrackCarAsset()
        {
            GameObject go = new GameObject("SurpriseTrackCar");
            SurpriseTrackCar trackCar = go.AddComponent<SurpriseTrackCar>();
            BezierSplineComponent spline = GameScene.Make<BezierSplineComponent>(go, "Spline");
            spline.Spline.points.Add(new BezierSpline.BezierPoint(new Vector3(-8f, 0f, 4f), Vector3.zero, new Vector3(4f, 0f, 0f)));
            spline.Spline.points.Add(new BezierSpline.BezierPoint(Vector3.zero, new Vector3(-3f, 0f, 0f), Vector3.zero));
            GameObject car = GameScene.Child(go, "PoliceCar");
            car.transform.localPosition = new Vector3(-8f, 0f, 4f);
            car.layer = LayerMask.NameToLayer("Obstacle");
            Obstacle obstacle = car.AddComponent<Obstacle>();
            obstacle.obstacleType = ActionTypes.OBSTACLES.JumpWithHands;
            obstacle.onDestroyParticles = Get("ExplosionParticles");
            BoxCollider body = car.AddComponent<BoxCollider>();
            body.center = new Vector3(0f, 0.75f, 0f);
            body.size = new Vector3(1.8f, 1.5f, 3.5f);
            // Where the robot may vault it, whichever way the car has turned.
            BoxCollider near = car.AddComponent<BoxCollider>();
            near.isTrigger = true;
            near.center = new Vector3(0f, 1.5f, 0f);
            near.size = new Vector3(6f, 3f, 6f);
            PassPoint(obstacle, new Vector3(0f, 1.5f, 0f));
            car.AddComponent<MeshRenderer>();
            car.AddComponent<AudioSource>();
            FollowSpline follow = car.AddComponent<FollowSpline>();
            follow.moveBezierSpline = spline;
            trackCar.spline = spline;
            trackCar.car = follow;
            trackCar.triggerDistance = -16f;
            trackCar.time = 1f;
            trackCar.surpriseTrigger = SurpriseTriggerOf(go, trackCar);
            return go;
        }

        /// <summary>A half ring in the air that swings in from the side when the flying robot nears.</summary>
        static GameObject SurpriseAirSemiCircleAsset()
        {
            GameObject go = new GameObject("SurpriseAirSemiCircle");
            go.AddComponent<AudioSource>();
            GameObject ring = GameScene.Child(go, "SemiCircle");
            Obs(ring, ActionTypes.OBSTACLES.Dodge, new Vector3(0f, 1f, 0f), new Vector3(2f, 2f, 0.5f));
            SurpriseObstacleAirSemiCircle semiCircle = go.AddComponent<SurpriseObstacleAirSemiCircle>();
            semiCircle.semiCircleObject = ring.transform;
            SurpriseTrigger trigger = SurpriseTriggerOf(go, semiCircle);
            trigger.transform.localPosition = new Vector3(0f, 0f, -14f);
            trigger.GetComponent<BoxCollider>().size = new Vector3(7.5f, 10f, 1f);
            return go;
        }

        /// <summary>A laser gate: its top ray, and its bottom one if asked, which makes it a gate to
        /// dodge rather than slide under; a ray burns the robot that does not pass it the way the
        /// gate's type asks, and stays.</summary>
        static GameObject LaserGate(string name, bool bottom)
        {
            GameObject go = new GameObject(name);
            Obstacle gate = Obs<Obstacle>(go, bottom ? ActionTypes.OBSTACLES.Dodge : ActionTypes.OBSTACLES.SlideUnder, new Vector3(0f, 1.25f, 0f), new Vector3(2f, 2.5f, 0.3f), false);
            gate.destroyWithShield = true;
            gate.rayParticles = Get("WeaponHit");
            gate.passPoint = GameScene.Child(go, "PassPoint").transform;
            ObstacleRay rays = GameScene.Make<ObstacleRay>(go, "Rays");
            rays.topRay = GameScene.Make<LineRenderer>(rays.gameObject, "TopRay").gameObject;
            rays.topRay.transform.localPosition = new Vector3(0f, 2f, 0f);
            rays.bottomRay = GameScene.Make<LineRenderer>(rays.gameObject, "BottomRay").gameObject;
            rays.bottomRay.transform.localPosition = new Vector3(0f, 0.5f, 0f);
            rays.bottomRay.SetActive(bottom);
            return go;
        }

        /// <summary>A prop that breaks when the robot runs into it or a laser kills it.</summary>
        static GameObject BreakableProp()
        {
            GameObject go = new GameObject("BreakableProp");
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, 0.75f, 0f);
            box.size = new Vector3(1.5f, 1.5f, 1.5f);
            go.AddComponent<AudioSource>();
            go.AddComponent<LifeModule>().maxLife = 10f;
            GameScene.Make<MeshRenderer>(go, "Normal");
            GameObject debris = GameScene.Child(go, "Breaked");
            for (int i = 0; i < 3; i++) GameScene.Make<Rigidbody>(debris, "Part" + i).transform.localPosition = new Vector3(0.4f * (i - 1), 0.5f, 0f);
            BreakableObject prop = go.AddComponent<BreakableObject>();
            prop.normalObject = go.transform.Find("Normal").gameObject;
            prop.breakedObject = debris;
            prop.particleEffect = GameScene.Make<ParticleSystem>(go, "BreakParticles").gameObject;
            prop.explosionForce = 300f;
            prop.explosionRadius = 3f;
            prop.explosionForcePosition = go.transform;
            prop.enable3DDebris = true;
            prop.breakablePartsParent = debris.transform;
            prop.setIKhandsOnCollision = true;
            return go;
        }

        /// <summary>A trigger box (center, size) on an object of that layer, z along the module (or a root object when module is null).</summary>
        internal static GameObject TriggerAcross(GameObject module, string name, float z, string layer, Vector3 center, Vector3 size)
        {
            GameObject go = GameScene.Child(module, name);
            go.layer = LayerMask.NameToLayer(layer);
            go.transform.localPosition = new Vector3(0f, 0f, z);
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = center;
            box.size = size;
            return go;
        }

        internal static GameObject TriggerAcross(GameObject module, string name, float z, string layer) { return TriggerAcross(module, name, z, layer, new Vector3(0f, 2f, 0f), new Vector3(10f, 4f, 1f)); }

        /// <summary>An obstacle across the module at z, taken by its swipe in the reach meters before z (up to 1 m short).</summary>
        static TO Across<TO>(GameObject module, string name, float z, float reach, ActionTypes.OBSTACLES type) where TO : Obstacle
        {
            TO obstacle = TriggerAcross(module, name, z, "Obstacle", new Vector3(0f, 2f, -1f - reach / 2f), new Vector3(10f, 4f, reach)).AddComponent<TO>();
            obstacle.obstacleType = type;
            return obstacle;
        }

        /// <summary>A corner: the roof ends 5 m past the turn point, where a swipe to the side it opens to
        /// turns the robot onto the next module; straight on is the drop over the module's fall trigger.</summary>
        static GameObject Corner(string name, Module.CORNER_TYPE type, ActionTypes.OBSTACLES turn)
        {
            Module module = MakeModule(null, name, 20f, ModulesManager.ZONE.NONE, true);
            module.cornerType = type;
            module.hasFallTrigger = true;
            CornerObstacle corner = Across<CornerObstacle>(module.gameObject, "CornerObstacle", 15f, 9f, turn);
            corner.turnPointLeft = corner.turnPointRight = corner.transform;
            corner.nextModuleLeftPosition = GameScene.Child(corner.gameObject, "NextModuleLeft").transform;
            corner.nextModuleLeftPosition.localPosition = new Vector3(-5f, 0f, 0f);
            corner.nextModuleRightPosition = GameScene.Child(corner.gameObject, "NextModuleRight").transform;
            corner.nextModuleRightPosition.localPosition = new Vector3(5f, 0f, 0f);
            return module.gameObject;
        }

        /// <summary>A climb to a roof 2 m higher: a swipe up before its wall jumps the robot up (the
        /// module's force); a robot that runs into the wall dies.</summary>
        static GameObject AltitudeModule()
        {
            AltitudeChangeModule module = MakeModule<AltitudeChangeModule>(null, "RoofsAltitude", ModuleLength, ModulesManager.ZONE.NONE, true);
            module.forceForJump = new Vector3(0f, 12f, 0f);
            module.nextModulePosition = GameScene.Child(module.gameObject, "NextModulePosition").transform;
            module.nextModulePosition.localPosition = new Vector3(0f, 2f, ModuleLength);
            AltitudeJumpObstacle jump = Across<AltitudeJumpObstacle>(module.gameObject, "AltitudeJump", ModuleLength, 7f, ActionTypes.OBSTACLES.JumpChangeZone);
            jump.isDestroyable = false;
            BoxCollider wall = jump.gameObject.AddComponent<BoxCollider>();
            wall.center = new Vector3(0f, 1f, -0.25f);
            wall.size = new Vector3(10f, 2f, 0.5f);
            return module.gameObject;
        }

        /// <summary>A roof with batteries and an 8 m gap at its end, over the module's fall trigger: a swipe
        /// up before the edge jumps to the far side (its pass point); a robot that runs on falls. Not in the first games.</summary>
        static GameObject GapModule()
        {
            Module module = MakeModule(null, "RoofsGap", ModuleLength, ModulesManager.ZONE.NONE, true, "Roofs_Gap");
            module.hasFallTrigger = true;
            module.minimumDifficulty = 1;
            BoxCollider floor = module.transform.Find("Floor").GetComponent<BoxCollider>();
            floor.center = new Vector3(0f, -0.5f, 16f);
            floor.size = new Vector3(10f, 1f, 32f);
            PassPoint(Across<Obstacle>(module.gameObject, "GapEdge", 32f, 6f, ActionTypes.OBSTACLES.JumpHigh), new Vector3(0f, 0f, 8f));
            return module.gameObject;
        }

        /// <summary>At the take-off the robot's shadow and its energy drain go off; at the landing, on.</summary>
        internal static GameObject FlightToggles(GameObject module, float z, bool on)
        {
            TriggerAcross(module, "ToggleShadow", z, "ChangeColor").AddComponent<ToggleShadowTrigger>().enableShadow = on;
            TriggerAcross(module, "ToggleEnergy", z, "Ignore Raycast").AddComponent<ToggleEnergyConsumption>().enableEnergyConsumtion = on;
            return module;
        }

        /// <summary>The helicopter zone's module: a blocker that closes the right lane and one that
        /// opens all again, props on the lanes, and a super trigger that lights a warning lamp at
        /// once, then plays the crane, smoke and siren and breaks the billboard ahead.</summary>
        static GameObject HelicopterModule(GameObject go)
        {
            PathBlocker block = TriggerAcross(go, "PathBlocker", 6f, "Ignore Raycast").AddComponent<PathBlocker>();
            block.pathPosition = GameMode.RUNNING_PATHS.Left;
            TriggerAcross(go, "PathUnblocker", 38f, "Ignore Raycast").AddComponent<PathBlocker>().unblockAll = true;
            GameObject crate = UnityEngine.Object.Instantiate(Get("BreakableProp"), go.transform);
            crate.name = "Crate";
            crate.transform.localPosition = new Vector3(-2.5f, 0f, 16f);
            GameObject billboard = UnityEngine.Object.Instantiate(Get("BreakableProp"), go.transform);
            billboard.name = "Billboard";
            billboard.transform.localPosition = new Vector3(4.5f, 0f, 30f);

            SuperTrigger trigger = TriggerAcross(go, "SuperTrigger", 22f, "Ignore Raycast").AddComponent<SuperTrigger>();
            trigger.allowedTag = "Player";
            GameObject lamp = GameScene.Make<MeshRenderer>(go, "WarningLamp").gameObject;
            lamp.SetActive(false);
            AudioSource siren = GameScene.Make<AudioSource>(go, "Siren");
            siren.clip = new AudioClip();
            trigger.objectsToActivate = new[] { new SuperTrigger.GameObjectTrigger { gameObject = lamp } };
            trigger.animationsToPlay = new[] { new SuperTrigger.AnimationTrigger { animation = GameScene.Make<Animation>(go, "Crane"), delay = 0.2f } };
            trigger.particlesToEmit = new[] { new SuperTrigger.ParticleTrigger { particleSystem = GameScene.Make<ParticleSystem>(go, "Smoke", false), delay = 0.5f } };
            trigger.sounds3DToPlay = new[] { new SuperTrigger.Sound3DTrigger { audioSource = siren, delay = 0.5f } };
            trigger.methodsToCall = new[] { new SuperTrigger.MethodTrigger { target = billboard.GetComponent<BreakableObject>(), methodName = "Break", delay = 1f } };
            return go;
        }
    }
}
