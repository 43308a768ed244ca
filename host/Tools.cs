// The host's commands for the debug and demo tools: load SCENE (build a scene of the host's, such
// as the "DebugTools" scene, only when asked), look NAME (an object's transform and the state its
// effects change), and the IMGUI side of click (a GUI.Button or GUILayout.Button by its label).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
    internal static class Tools
    {
        /// <summary>Loads the scene NAME as Application.LoadLevel does, and runs the frame that builds it.</summary>
        internal static void Load(string name)
        {
            Application.LoadLevel(name);
            Player.Step();
        }

        /// <summary>Presses the IMGUI button with this label on the next OnGUI pass (one frame);
        /// false when no button took the press.</summary>
        internal static bool ClickGUI(string label)
        {
            GUI.pressedLabel = label;
            Player.Step();
            bool taken = GUI.pressedLabel == null;
            GUI.pressedLabel = null;
            return taken;
        }

        static string V(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:0.###}, {1:0.###}, {2:0.###})", v.x, v.y, v.z); }

        static string C(Color c) { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", c.r, c.g, c.b, c.a); }

        /// <summary>The object NAME (an active one first, else an inactive one): where it is, and the
        /// state of its components that effects change.</summary>
        internal static void Look(string name)
        {
            GameObject go = Player.SceneObjects().Where(g => g.name == name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();
            if (go == null) { Console.Out.WriteLine("no object " + name); return; }
            Transform t = go.transform;
            Console.Out.WriteLine(name + ": active " + go.activeInHierarchy + ", position " + V(t.position) + ", rotation " + V(t.eulerAngles) + ", scale " + V(t.localScale));
            foreach (Component c in go.GetComponents<Component>())
            {
                string state;
                if (c is Transform) continue;
                else if (c is Camera camera) state = string.Format(CultureInfo.InvariantCulture, "rect ({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", camera.rect.x, camera.rect.y, camera.rect.width, camera.rect.height);
                else if (c is Renderer renderer) state = "enabled " + renderer.enabled + (renderer.sharedMaterial != null ? ", color " + C(renderer.sharedMaterial.color) + ", shader " + renderer.sharedMaterial.shader?.name : "");
                else if (c is ParticleSystem ps) state = "playing " + ps.isPlaying + ", emission " + ps.enableEmission + ", particles " + ps.particleCount;
                else if (c is MeshFilter filter) state = filter.sharedMesh != null ? "mesh size " + V(filter.sharedMesh.bounds.size) : "no mesh";
                else if (c is Behaviour b) state = "enabled " + b.enabled;
                else state = "";
                Console.Out.WriteLine("  " + c.GetType().Name + (state.Length > 0 ? ": " + state : ""));
            }
        }
    }
}
