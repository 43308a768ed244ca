// The prefabs that the game's scripts load through Resources, made as the editor would have
// saved them: the objects, their scripts, and the inspector values those scripts read.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
    public static class Prefabs
    {
        /// <summary>
        /// Each name is paired with a builder method rather than a built object, so nothing is made
        /// here.
        /// </summary>
        public static void Register()
        {
            Player.RegisterPrefab("Blackboard", Blackboard);
            Player.RegisterPrefab("BravoMissionManager", MissionManager);
            Player.RegisterPrefab("SkinsManager", SkinsManagerPrefab);
        }

        /// <summary>A curve that rises fast and then slows: rank from experience. Its inverse is
        /// experience from rank, so the tangents are finite both ways.</summary>
        static AnimationCurve ExperienceCurve()
        {
            // With both keys one unit apart, the Hermite curve at 0.5 gives 0.5·0 + 0.125·2 +
            // 0.5·1 − 0.125·0.5 = 0.6875. Half the experience thus earns about 69% of the way to
            // the top rank. Slopes of 2 and 0.5 become 0.5 and 2 when the curve is inverted.
            AnimationCurve curve = new AnimationCurve();
            curve.AddKey(new Keyframe(0f, 0f, 2f, 2f));
            curve.AddKey(new Keyframe(1f, 1f, 0.5f, 0.5f));
            return curve;
        }

        /// <summary>
        /// Every module shares the curve and a top level of 100. Only the experience needed to
        /// reach that top level differs between callers.
        /// </summary>
        static ExperienceModule Experience(GameObject go, float maxExperience)
        {
            ExperienceModule module = go.AddComponent<ExperienceModule>();
            module.experienceCurve = ExperienceCurve();
            module.topLevel = 100;
            module.maxExperienceToMaxLevel = maxExperience;
            module.minLevelReturnsOne = true;
            return module;
        }

        static GameObject Blackboard()
        {
            GameObject go = new GameObject("Blackboard");
            global::Blackboard blackboard = go.AddComponent<global::Blackboard>();
            // Rank uses 500000 experience for the full curve, while the XP multiplier uses 1000.
            // Each has its own module.
            blackboard.experienceModule = Experience(go, 500000f);
            // The multiplier's module lives on a child object, so the Blackboard object itself
            // carries a single ExperienceModule.
            GameObject multiplier = new GameObject("MultiplierXP");
            multiplier.transform.parent = go.transform;
            blackboard.multiplierXPModule = Experience(multiplier, 1000f);
            blackboard.robotUpgradesDefinition = Upgrades(go);
            blackboard.enableSaveGame = true;
            blackboard.enableMissions = true;
            blackboard.skinsBundleName = "Skins";
            blackboard.bundleVersionNumber = 1;
            blackboard.initialPowerUpTime = 5f;
            blackboard.levelForNormalMissions = 5;
            blackboard.levelForAdvancedMissions = 15;
            blackboard.setpowerUpData = new List<PowerUpData>();
            // One entry is made for every PowType value. The two multipliers start at 1 and rise
            // by 0.1 up to 3. Every other power-up starts at 5 and rises by 1 up to 15.
            foreach (PowType type in System.Enum.GetValues(typeof(PowType)))
            {
                bool factor = type == PowType.COIN_MULTIPLIER || type == PowType.DISTANCE_MULTIPLIER;
                blackboard.setpowerUpData.Add(new PowerUpData(type) { initValue = factor ? 1f : 5f, currentValue = factor ? 1f : 5f, maxValue = factor ? 3f : 15f, incrementValue = factor ? 0.1f : 1f, maxIncrementValue = factor ? 2f : 10f });
            }
            // The money card reward has its own values: it starts at 50, rises by 10 and is capped
            // at 500.
            blackboard.moneyCardReward = new PowerUpData(PowType.COIN_MULTIPLIER) { initValue = 50f, currentValue = 50f, maxValue = 500f, incrementValue = 10f, maxIncrementValue = 45f };
            return go;
        }

        /// <summary>Each upgrade with its levels: level 0 is the robot as it comes; each level after it
        /// costs more batteries and a higher rank. The afterburner has none at level 0 (-1).</summary>
        static RobotUpgradesDefinition Upgrades(GameObject go)
        {
            // Every upgrade has four values, so four levels (0 to 3). Level 0 is what the robot
            // starts with.
            Dictionary<RunbotSaveGame.ROBOT_UPGRADES, float[]> improvements = new Dictionary<RunbotSaveGame.ROBOT_UPGRADES, float[]>
            {
                { RunbotSaveGame.ROBOT_UPGRADES.EnergyPowerCore, new[] { 1f, 0.9f, 0.8f, 0.7f } },
                { RunbotSaveGame.ROBOT_UPGRADES.EnergyBateryCells, new[] { 100f, 120f, 140f, 160f } },
                { RunbotSaveGame.ROBOT_UPGRADES.EnergyConversor, new[] { 1f, 1.5f, 2f, 2.5f } },
                { RunbotSaveGame.ROBOT_UPGRADES.EnergyCineticGenerator, new[] { 0f, 0.1f, 0.2f, 0.3f } },
                { RunbotSaveGame.ROBOT_UPGRADES.EnergyOverdrive, new[] { 0f, 1f, 2f, 3f } },
                { RunbotSaveGame.ROBOT_UPGRADES.DefenseShieldGenerator, new[] { 20f, 17f, 14f, 11f } },
                { RunbotSaveGame.ROBOT_UPGRADES.DefenseShieldCapacitor, new[] { 3f, 4f, 5f, 6f } },
                { RunbotSaveGame.ROBOT_UPGRADES.DefenseAutoShield, new[] { 0f, 1f, 2f, 3f } },
                { RunbotSaveGame.ROBOT_UPGRADES.DefenseArmorPlates, new[] { 1f, 0.9f, 0.8f, 0.7f } },
                { RunbotSaveGame.ROBOT_UPGRADES.DefenseReactiveArmor, new[] { 0f, 1f, 2f, 3f } },
                { RunbotSaveGame.ROBOT_UPGRADES.WeaponsPowerLaser, new[] { 10f, 15f, 20f, 25f } },
                { RunbotSaveGame.ROBOT_UPGRADES.WeaponsAutoTargetMissiles, new[] { 0f, 1f, 2f, 3f } },
                { RunbotSaveGame.ROBOT_UPGRADES.SystemsJetpack, new[] { 5f, 7f, 9f, 11f } },
                { RunbotSaveGame.ROBOT_UPGRADES.SystemMagneticField, new[] { 5f, 7f, 9f, 11f } },
                { RunbotSaveGame.ROBOT_UPGRADES.SystemNanoMachines, new[] { 0f, 10f, 20f, 30f } },
                { RunbotSaveGame.ROBOT_UPGRADES.SystemAfterBurner, new[] { -1f, 5f, 10f, 15f } },
                { RunbotSaveGame.ROBOT_UPGRADES.SystemRadar, new[] { 0.05f, 0.1f, 0.15f, 0.2f } },
            };
            RobotUpgradesDefinition definition = go.AddComponent<RobotUpgradesDefinition>();
            List<RobotUpgradesDefinition.RunBotAttribute> attributes = new List<RobotUpgradesDefinition.RunBotAttribute>();
            foreach (KeyValuePair<RunbotSaveGame.ROBOT_UPGRADES, float[]> upgrade in improvements)
            {
                // The enum name is used both as the attribute's name and as its icon name.
                RobotUpgradesDefinition.RunBotAttribute attribute = new RobotUpgradesDefinition.RunBotAttribute { name = upgrade.Key.ToString(), iconName = upgrade.Key.ToString(), upgradeType = upgrade.Key };
                attribute.level = new RobotUpgradesDefinition.UpgradeLevelDefinition[upgrade.Value.Length];
                for (int i = 0; i < upgrade.Value.Length; i++)
                    attribute.level[i] = new RobotUpgradesDefinition.UpgradeLevelDefinition { improvement = upgrade.Value[i], costSoft = 500 * i, rankRequired = 2 * i, equipable = true, valueDescription = upgrade.Value[i].ToString() };
                attributes.Add(attribute);
            }
            definition.attributes = attributes.ToArray();
            return definition;
        }

        static GameObject MissionManager()
        {
            GameObject go = new GameObject("BravoMissionManager");
            BravoMissionManager manager = go.AddComponent<BravoMissionManager>();
            // The path is set before Bind is called, so the rewards are bound on the same
            // Resources folder the manager reads.
            manager.path = "Missions";
            manager.missions = 3;
            MissionRewards.Bind(go, manager.path);
            return go;
        }

        static GameObject SkinsManagerPrefab()
        {
            GameObject go = new GameObject("SkinsManager");
            // The SkinsManager is added with no fields set.
            go.AddComponent<SkinsManager>();
            return go;
        }
    }
}
