// The first game's track (ModulesManager.tutorialModules, played in order by
// GameDirector.LoadNextTutorialModule): roof modules that carry the tutorial's triggers, each
// reaching a TutorialManager lesson by name (TutorialTrigger) or a passive arrow
// (PasiveTutorialTrigger): jump, slide, left, right, the secret boxes, the passive arrows, the
// shield, the jetpack with the flying lesson; then plain roofs.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
    public static class TutorialModules
    {
        /// <summary>The lesson modules: a module name and the lesson its trigger calls, at 12 m in.</summary>
        static readonly string[][] Lessons =
        {
            new[] { "TutorialJump", "TutorialSlideUp" },
            new[] { "TutorialSlide", "TutorialSlideDowm" },
            new[] { "TutorialLeft", "TutorialSlideLeft" },
            new[] { "TutorialRight", "TutorialSlideRight" },
            new[] { "TutorialShield", "TutorialShield" },
        };

        public static void Register()
        {
            foreach (string[] lesson in Lessons)
            {
                string name = lesson[0], method = lesson[1];
                Player.RegisterPrefab("Game/" + name, () => GameScene.Blank(Lesson(name, method, 12f)));
            }
            // The lessons' own layout: batteries down the middle lane and no obstacle.
            Player.RegisterAsset("ModulePresets/Tutorial_Lesson", () =>
            {
                Preset preset = ScriptableObject.CreateInstance<Preset>();
                preset.name = "Tutorial_Lesson";
                preset.maxDifficulty = 10f;
                preset.pasiveTutorial = true;
                preset.version = 1;
                preset.powerItems = new List<Vector3> { new Vector3(0f, 1f, 20f), new Vector3(0f, 1f, 28f) };
                return preset;
            });
            Player.RegisterPrefab("Game/TutorialPasive", () => GameScene.Blank(Pasive()));
            // The jetpack's module (its preset puts the jetpack at 24 m): the flying lesson starts once the robot has taken off.
            Player.RegisterPrefab("Game/TutorialJetpack", () => GameScene.Blank(Lesson("TutorialJetpack", "TutorialAcelerometer", 27f, 0.5f)));
        }

        static GameObject Lesson(string name, string method, float z, float delay = 0f)
        {
            Module module = GamePrefabs.MakeModule(null, name, 40f, ModulesManager.ZONE.NONE, true, "Tutorial_Lesson");
            TutorialTrigger trigger = Trigger(module.gameObject, method + "Trigger", z).AddComponent<TutorialTrigger>();
            trigger.methodName = method;
            trigger.delay = delay;
            return module.gameObject;
        }

        static GameObject Trigger(GameObject module, string name, float z)
        {
            return GamePrefabs.TriggerAcross(module, name, 0f, "Ignore Raycast", new Vector3(0f, 5f, z), new Vector3(10f, 10f, 2f));
        }

        /// <summary>A module with the four passive arrows one after another (up, down, left, right).</summary>
        static GameObject Pasive()
        {
            Module module = GamePrefabs.MakeModule(null, "TutorialPasive", 40f, ModulesManager.ZONE.NONE, true, "Tutorial_Lesson");
            Vector3[] types = { new Vector3(0f, 1f, 0f), new Vector3(0f, -1f, 0f), new Vector3(1f, 0f, 0f), new Vector3(0f, 0f, 1f) };
            for (int i = 0; i < types.Length; i++)
                Trigger(module.gameObject, "PasiveTrigger" + i, 8f + 8f * i).AddComponent<PasiveTutorialTrigger>().pasiveTutorialType = types[i];
            return module.gameObject;
        }

        /// <summary>The flying lesson's panel ends the lesson from its clip's last event (ControlFinish.FinishFlyTuto).</summary>
        public static void Wire(TutorialManager tutorial)
        {
            GameObject panel = tutorial.flyTutorial.GetComponentInChildren<Animator>(true).gameObject;
            panel.name = "FlyLessonAnimation";
            panel.AddComponent<ControlFinish>();
        }

        /// <summary>The first game's entries, in order; the secret boxes' and the jetpack's modules name their presets.</summary>
        public static ModulesManager.TutorialEntry[] Entries()
        {
            string[] order =
            {
                "RoofsA", "TutorialJump", "TutorialSlide", "TutorialCards", "TutorialLeft", "TutorialRight",
                "TutorialPasive", "TutorialShield", "TutorialJetpack",
            };
            List<ModulesManager.TutorialEntry> entries = new List<ModulesManager.TutorialEntry>();
            for (int i = 0; i < 30; i++)
            {
                string name = i < order.Length ? order[i] : new[] { "RoofsA", "RoofsB", "RoofsC" }[i % 3];
                ModulesManager.TutorialEntry entry = new ModulesManager.TutorialEntry { module = GamePrefabs.Get(name).GetComponent<Module>() };
                if (name == "TutorialCards") entry.preset = Resources.Load<Preset>("ModulePresets/Roofs_Pasive_1");
                if (name == "TutorialJetpack") entry.preset = Resources.Load<Preset>("ModulePresets/Roofs_Pasive_Jetpack");
                else if (entry.preset == null && name.StartsWith("Tutorial")) entry.preset = Resources.Load<Preset>("ModulePresets/Tutorial_Lesson");
                entries.Add(entry);
            }
            return entries.ToArray();
        }
    }
}
