// The host's commands, one a line: frames N, wait SECONDS, scene, show, click NAME, tap X Y,
// swipe DIR, key NAME [FRAMES], send NAME METHOD [ARG], load SCENE, look NAME, background, foreground, quit.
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
                try { Execute(line); } catch (Exception e) { Debug.LogException(e); }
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
                case "tap": Tap(Number(words[1]), Number(words[2])); break;
                case "swipe": Swipe(words[1]); break;
                case "key": Key(words[1], words.Length > 2 ? int.Parse(words[2]) : 1); break;
                case "drag": TouchCommands.Drag(words.Skip(1).Select(Number).ToArray()); break;
                case "pinch": TouchCommands.Pinch(words[1]); break;
                case "send": Send(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null); break;
                case "load": Tools.Load(words[1]); break;
                case "look": Tools.Look(string.Join(" ", words.Skip(1))); break;
                case "background": Player.Background(true); break;
                case "foreground": Player.Background(false); break;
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
            foreach (string drawn in GUI.drawn) Console.Out.WriteLine("OnGUI: " + drawn);
        }

        /// <summary>Presses the active uGUI Button (or Toggle) named NAME, else the active UIControl named NAME.</summary>
        static void Click(string name)
        {
            foreach (GameObject go in Player.SceneObjects().Where(g => g.activeInHierarchy && g.name == name))
            {
                if (go.GetComponent<UnityEngine.UI.Button>() is UnityEngine.UI.Button button && button.Press()) return;
                if (go.GetComponent<UnityEngine.UI.Toggle>() is UnityEngine.UI.Toggle toggle && toggle.Press()) return;
                if (go.GetComponent<UIControl>() is UIControl control && control.enabled) { Press(control); return; }
            }
            if (Tools.ClickGUI(name)) return;
            Console.Out.WriteLine("no active button " + name);
        }

        /// <summary>The control pressed and let go as a finger on it would be: the touch callbacks that InputManager calls.</summary>
        static void Press(UIControl control)
        {
            Vector3 at = control.transform.position;
            InputManager.TouchCollision touch = new InputManager.TouchCollision { touchRay = new Ray(at - Vector3.forward, Vector3.forward), touchInfo = new InputManager.TouchInfo { uicontrol = control, collPoint = at } };
            control.OnTouchDown(touch);
            control.OnTouchUp(touch);
        }

        static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

        /// <summary>One frame with the finger in this phase at this point.</summary>
        static void Finger(Vector2 position, Vector2 delta, TouchPhase phase)
        {
            Input.SetTouch(position, delta, phase);
            Player.Step();
        }

        /// <summary>A finger down and up at X Y (two frames), then a frame with the finger lifted.</summary>
        static void Tap(float x, float y)
        {
            Vector2 at = new Vector2(x, y);
            Finger(at, Vector2.zero, TouchPhase.Began);
            Finger(at, Vector2.zero, TouchPhase.Ended);
            Player.Step();
        }

        /// <summary>
        /// A finger down at the screen centre that moves a quarter of the screen height in that
        /// direction over three frames, lifts, and a frame with the finger lifted: a drag.
        /// </summary>
        static void Swipe(string direction)
        {
            Vector2 way;
            switch (direction)
            {
                case "left": way = new Vector2(-1f, 0f); break;
                case "right": way = new Vector2(1f, 0f); break;
                case "up": way = new Vector2(0f, 1f); break;
                case "down": way = new Vector2(0f, -1f); break;
                default: Console.Out.WriteLine("unknown swipe: " + direction); return;
            }
            Vector2 from = new Vector2(Screen.width / 2f, Screen.height / 2f), to = from + way * Screen.height / 4f;
            TouchCommands.Drag(new[] { from.x, from.y, to.x, to.y, 3f });
        }

        /// <summary>Holds the KeyCode NAME for FRAMES frames (one by default), pressed down in the first.</summary>
        static void Key(string name, int frames)
        {
            KeyCode key;
            if (!Enum.TryParse(name, true, out key)) { Console.Out.WriteLine("unknown key: " + name); return; }
            Input.PressKey(key);
            Player.Step();
            for (int i = 1; i < frames; i++)
            {
                Input.HoldKey(key);
                Player.Step();
            }
        }

        /// <summary>SendMessage to the active object NAME, with ARG as a number when it reads as one, else as a string.</summary>
        static void Send(string name, string method, string arg)
        {
            GameObject go = Player.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
            if (go == null) { Console.Out.WriteLine("no active object " + name); return; }
            float number;
            if (arg == null) go.SendMessage(method);
            else if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) go.SendMessage(method, number);
            else go.SendMessage(method, arg);
        }

        static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
    }
}
