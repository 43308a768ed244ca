// The fight with the enemies: the robot's aim trigger (the volume ahead of it where an enemy is
// locked on), its auto-shoot weapon with homing missiles and the laser that follows an aimed
// target; and the helicopter boss with its three cannons, which a trigger near the end of the
// roofs' final module to the helicopter zone calls in (an EnemyObstacle), registered by GamePrefabs under "Game/<name>".
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    internal static class EnemyPrefabs
    {
        internal static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>
        {
            { "LaserFollowBullet", LaserFollowBullet },
            { "LaserFollowHit", LaserFollowHit },
            { "Missile", Missile },
            { "Helicopter", Helicopter },
        };

        /// <summary>The robot's auto-shoot weapon and aim: the weapon fires a homing missile at each
        /// target locked on (while charges last); the aim trigger ahead of it locks on the enemies that enter it.</summary>
        internal static void Arm(RunbotPlayer player)
        {
            GameObject go = player.gameObject;
            player.autoShootWeapon = GamePrefabs.Weapon(GameScene.Make<WeaponAbstract>(go, "AutoShootWeapon"), new MinMax(), 100f, 0f, "Missile");
            player.autoShootWeapon.transform.localPosition = new Vector3(0f, 1.8f, 0f);

            GamePrefabs.TriggerAcross(go, "AimTrigger", 0f, "AutoShoot", new Vector3(0f, 3f, 12f), new Vector3(12f, 8f, 24f)).AddComponent<AimTrigger>().runbotPlayer = player;
        }

        /// <summary>The laser whose end stays on the spot of the target it hit; its impact effect
        /// emits from itself and from its first child.</summary>
        static GameObject LaserFollowBullet()
        {
            GameObject go = new GameObject("LaserFollowBullet");
            LaserFollowBullet bullet = go.AddComponent<LaserFollowBullet>();
            bullet.laserLine = go.AddComponent<LineRenderer>();
            bullet.laserWidth = 0.2f;
            bullet.activeTime = 0.3f;
            bullet.friendly = true;
            bullet.impactParticles = GamePrefabs.Get("LaserFollowHit").GetComponent<ParticleSystem>();
            return go;
        }

        static GameObject LaserFollowHit()
        {
            GameObject go = new GameObject("LaserFollowHit");
            go.AddComponent<ParticleSystem>();
            GameScene.Make<ParticleSystem>(go, "Sparks");
            return go;
        }

        static GameObject Missile()
        {
            GameObject go = new GameObject("Missile");
            go.AddComponent<MeshRenderer>();
            Missile missile = go.AddComponent<Missile>();
            missile.missileSpeed = 15f;
            missile.activeTime = 0.1f;
            missile.impactParticles = GamePrefabs.Get("WeaponHit").GetComponent<ParticleSystem>();
            return go;
        }

        /// <summary>The boss: its body to aim at, and a cannon over each lane (2.5 m apart).</summary>
        static GameObject Helicopter()
        {
            GameObject go = new GameObject("Helicopter");
            go.tag = "Enemy";
            go.layer = LayerMask.NameToLayer("AutoShoot");
            BoxCollider body = go.AddComponent<BoxCollider>();
            body.size = new Vector3(3f, 2f, 5f);
            go.AddComponent<MeshRenderer>();
            go.AddComponent<AudioSource>();
            Helicopter helicopter = GamePrefabs.Enemy<Helicopter>(go, 300f, 600f, true);
            helicopter.delayBetweenShoots = new MinMax { min = 0.5f, max = 2f };
            helicopter.centerCannon = Cannon(go, "CenterCannon", 0f);
            helicopter.leftCannon = Cannon(go, "LeftCannon", -2.5f);
            helicopter.rightCannon = Cannon(go, "RightCannon", 2.5f);
            return go;
        }

        static WeaponAbstract Cannon(GameObject helicopter, string name, float x)
        {
            WeaponAbstract cannon = GamePrefabs.Weapon(GameScene.Make<WeaponAbstract>(helicopter, name), new MinMax { min = 0.5f, max = 1.5f }, 10f, 0f, "LaserBullet");
            cannon.transform.localPosition = new Vector3(x, -1f, 1f);
            cannon.gameObject.AddComponent<AudioSource>();
            // Raised against the cannon's 20 degrees down at the shot, so the beam starts at the lane
            // about 16 m ahead and 4 m below, where the robot runs under the helicopter.
            cannon.shootPoint = GameScene.Child(cannon.gameObject, "ShootPoint").transform;
            cannon.shootPoint.localRotation = Quaternion.Euler(-26.5f, 0f, 0f);
            return cannon;
        }

        /// <summary>The trigger across the module, z meters in, that calls the helicopter in when the
        /// robot passes it.</summary>
        internal static GameObject HelicopterSpawn(GameObject module, float z)
        {
            EnemyObstacle spawn = GamePrefabs.TriggerAcross(module, "HelicopterSpawn", z, "Obstacle", new Vector3(0f, 2f, 0f), new Vector3(10f, 4f, 0.5f)).AddComponent<EnemyObstacle>();
            spawn.obstacleType = ActionTypes.OBSTACLES.EnemySpawn;
            spawn.isDestroyable = false;
            spawn.passPoint = spawn.transform;
            spawn.enemyToSpawn = GamePrefabs.Get("Helicopter").GetComponent<EnemyAbstract>();
            return module;
        }
    }
}
