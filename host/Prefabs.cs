// The prefabs that the game's scripts load through Resources, made as the editor would have
// saved them: the objects, their scripts, and the inspector values those scripts read.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
    public static class Prefabs
    {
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
            AnimationCurve curve = new AnimationCurve();
            curve.AddKey(new Keyframe(0f, 0f, 2f, 2f));
            curve.AddKey(new Keyframe(1f, 1f, 0.5f, 0.5f));
            return curve;
        }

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
            blackboard.experienceModule = Experience(go, 500000f);
            GameObject multiplier = new GameObject("MultiplierXP");
            multiplier.transform.parent = go.transform;
            blackboard.multiplierXPModule = Experience(multiplier, 1000f);
            blackboard.robotUpgradesDefinition = go.AddComponent<RobotUpgradesDefinition>();
            blackboard.enableSaveGame = true;
            blackboard.enableMissions = true;
            blackboard.skinsBundleName = "Skins";
            blackboard.bundleVersionNumber = 1;
            blackboard.initialPowerUpTime = 5f;
            blackboard.levelForNormalMissions = 5;
            blackboard.levelForAdvancedMissions = 15;
            blackboard.setpowerUpData = new List<PowerUpData>();
            foreach (PowType type in System.Enum.GetValues(typeof(PowType)))
                blackboard.setpowerUpData.Add(new PowerUpData(type) { initValue = 5f, currentValue = 5f, maxValue = 15f, incrementValue = 1f, maxIncrementValue = 10f });
            blackboard.moneyCardReward = new PowerUpData(PowType.COIN_MULTIPLIER) { initValue = 50f, currentValue = 50f, maxValue = 500f, incrementValue = 10f, maxIncrementValue = 45f };
            return go;
        }

        static GameObject MissionManager()
        {
            GameObject go = new GameObject("BravoMissionManager");
            BravoMissionManager manager = go.AddComponent<BravoMissionManager>();
            manager.path = "Missions";
            manager.missions = 3;
            return go;
        }

        static GameObject SkinsManagerPrefab()
        {
            GameObject go = new GameObject("SkinsManager");
            go.AddComponent<SkinsManager>();
            return go;
        }
    }
}
