// The host's commands, one a line: frames N, wait SECONDS, scene, show, click NAME, quit.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
    public static class Commands
    {
        public static void Run(TextReader input)
        {
            string line;
            while (!Player.QuitRequested && (line = input.ReadLine()) != null)
                Execute(line);
        }

        public static void Execute(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            Console.Out.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "frames": Player.Frames(int.Parse(words[1])); break;
                case "wait": Player.Frames((int)Math.Ceiling(float.Parse(words[1], CultureInfo.InvariantCulture) * 60f)); break;
                case "scene": Scene(); break;
                case "show": Show(); break;
                case "click": Click(string.Join(" ", words.Skip(1))); break;
                case "quit": Player.Quit(); break;
                default: Console.Out.WriteLine("unknown command: " + words[0]); break;
            }
        }

        static void Scene()
        {
            Console.Out.WriteLine("scene " + Player.LoadedScene);
            foreach (GameObject go in Player.Roots().Where(g => g.activeInHierarchy))
                Console.Out.WriteLine("  " + go.name);
        }

        /// <summary>Every active text on screen: a component with a string "text", with its object's path.</summary>
        static void Show()
        {
            foreach (GameObject go in Player.SceneObjects().Where(g => g.activeInHierarchy))
                foreach (Component c in go.GetComponents<Component>())
                {
                    PropertyInfo text = c.GetType().GetProperty("text", typeof(string));
                    if (text == null || (c is Behaviour b && !b.enabled)) continue;
                    Console.Out.WriteLine(Path(go.transform) + ": " + text.GetValue(c));
                }
        }

        /// <summary>Presses the active uGUI Button (or Toggle) named NAME, else the active UIControl named NAME.</summary>
        static void Click(string name)
        {
            foreach (GameObject go in Player.SceneObjects().Where(g => g.activeInHierarchy && g.name == name))
            {
                if (go.GetComponent<UnityEngine.UI.Button>() is UnityEngine.UI.Button button && button.Press()) return;
                if (go.GetComponent<UnityEngine.UI.Toggle>() is UnityEngine.UI.Toggle toggle && toggle.Press()) return;
                if (go.GetComponent<UIControl>() is UIControl control && control.enabled) { InputManager.Click(control); return; }
            }
            Console.Out.WriteLine("no active button " + name);
        }

        static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
    }
}
