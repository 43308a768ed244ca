// The scene builders: each makes the objects that carry a scene's scripts, with the inspector
// values the scripts read, as the scene file would.
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
    public static partial class Scenes
    {
        public const string Splash = "Splash";

        public static void Register()
        {
            Player.RegisterScene(Splash, BuildSplash);
            RegisterMainMenu();
            RegisterGame();
            RegisterTools();
            RegisterPoseEditor();
        }

        static void BuildSplash()
        {
            GameObject splash = new GameObject("MenuSplash");
            MenuSplash menuSplash = splash.AddComponent<MenuSplash>();
            menuSplash.bravoSplashElements = new Renderer[] { splash.AddComponent<MeshRenderer>() };
            menuSplash.fadeSpeed = 1f;
            menuSplash.targetColor = new Color(1f, 1f, 1f, 0f);
            Services.Build();
        }
    }
}
