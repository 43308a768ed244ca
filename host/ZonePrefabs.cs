// The zone-change modules and the flying zone's modules: a final module ends its zone with a
// ChangeZoneTrigger that lays the new zone's first module at its end (the flying one 8 m lower,
// where the robot flies down to), with no enter trigger of its own (the new zone's module asks for
// the next); its take-off or landing is an obstacle that plays itself when the robot reaches it.
using UnityEngine;

namespace Host
{
    internal static class ZonePrefabs
    {
        const float Length = 40f;

        /// <summary>A final module from its zone to newZone: floor, the change trigger near its start,
        /// the new zone's attach point at its end (drop meters lower), and an auto-played obstacle (if any).</summary>
        internal static GameObject Final(string name, ModulesManager.ZONE newZone, bool floor, float drop, ActionTypes.OBSTACLES? auto, float autoAt, string preset)
        {
            Module module = GamePrefabs.MakeModule(null, name, Length, newZone, floor, preset);
            GameObject go = module.gameObject;

            ChangeZoneTrigger trigger = GamePrefabs.TriggerAcross(go, "ChangeZoneTrigger", 0f, "Ignore Raycast", new Vector3(0f, 2f, 3f), new Vector3(10f, 4f, 2f)).AddComponent<ChangeZoneTrigger>();
            trigger.newZone = newZone;
            trigger.gameDirection = Vector3.forward;
            trigger._nextModulePosition = GameScene.Child(go, "NextModulePosition").transform;
            trigger._nextModulePosition.localPosition = new Vector3(0f, -drop, Length);

            // The clouds come in at the take-off and stream with the robot; they fade out at the landing.
            if (newZone == ModulesManager.ZONE.FLYING)
            {
                CloudTriggerAt(go, 6f, true, false, false);
                CloudTriggerAt(go, 14f, false, true, false);
            }
            if (auto == ActionTypes.OBSTACLES.Land) CloudTriggerAt(go, 8f, false, false, true);
            if (auto == null) return go;
            GameObject obstacleObject = GamePrefabs.TriggerAcross(go, auto.ToString(), autoAt, "Obstacle");
            Obstacle obstacle = obstacleObject.AddComponent<Obstacle>();
            obstacle.obstacleType = auto.Value;
            obstacle.autoPlay = true;
            obstacle.isDestroyable = false;
            obstacle.passPoint = obstacleObject.transform;
            return go;
        }

        /// <summary>The scene's cloud stream of the flying zone (found by its tag), from one blank cloud sprite.</summary>
        internal static CloudInfiniteGenerator Clouds()
        {
            GameObject go = new GameObject("CloudsGenerator");
            go.tag = "CloudsGenerator";
            exSprite cloud = GameScene.Make<exSprite>(go, "CloudSprite", false);
            CloudInfiniteGenerator clouds = go.AddComponent<CloudInfiniteGenerator>();
            clouds.clouds = new[] { cloud };
            clouds.cloudsNumber = 6;
            clouds.maxDistance = 20f;
            clouds.speed = 10f;
            return clouds;
        }

        /// <summary>A trigger across the module at z that enables the clouds there, streams them
        /// along with the robot, or fades them out.</summary>
        internal static void CloudTriggerAt(GameObject module, float z, bool enable, bool attach, bool disable)
        {
            GameObject go = GamePrefabs.TriggerAcross(module, "CloudTrigger", z, "Ignore Raycast", Vector3.zero, new Vector3(10f, 20f, 1f));
            CloudTrigger trigger = go.AddComponent<CloudTrigger>();
            trigger.onlyEnable = enable;
            trigger.attachToPlayer = attach;
            trigger.onlyDisable = disable;
            trigger.positionToEnable = go.transform;
        }

        /// <summary>A module of the flying zone: no floor, the robot flies through it.</summary>
        internal static GameObject Flying(string name, params string[] presets)
        {
            GameObject go = new GameObject(name);
            FlyModule module = go.AddComponent<FlyModule>();
            module.moduleId = name;
            module.length = Length;
            module.weight = 1f;
            module.presets = new System.Collections.Generic.List<string>(presets);
            module.presetsToAdd = new Preset[0];
            // A square around the origin, which stays on the flight line however FlyModule turns the module.
            GamePrefabs.TriggerAcross(go, "ModuleEnterTrigger", 0f, "Ignore Raycast", new Vector3(0f, 2f, 0f), new Vector3(10f, 4f, 10f)).AddComponent<ModuleEnterTrigger>();
            return go;
        }
    }
}
