// The start: sets up the headless player (data folder, seed, development build), registers the
// scenes and prefabs, loads the splash and runs the commands read from standard input.
using System;
using System.IO;
using UnityEngine.Headless;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(Directory.GetCurrentDirectory(), "data");
            int seed = 0;
            bool development = false;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--data": data = Path.GetFullPath(args[++i]); break;
                    case "--seed": seed = int.Parse(args[++i]); break;
                    case "--development": development = true; break;
                    case "--gg": GameAnalyticsSDK.GameAnalytics.GGInt = args[++i]; break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }
            Start(data, seed, development);
            Commands.Run(Console.In);
            return 0;
        }

        /// <summary>A new player on the data folder, with the game's scenes and prefabs, at the splash.</summary>
        public static void Start(string data, int seed, bool development)
        {
            Player.Reset(data, seed, development);
            // The project's collision matrix: the robot's aim volume meets the enemies (on its own
            // layer) and the obstacles' mines, not the props on the Default layer, which any trigger would break,
            // nor the ChangeColor triggers, which only the robot's body meets.
            UnityEngine.Physics.IgnoreLayerCollision(UnityEngine.LayerMask.NameToLayer("AutoShoot"), 0);
            UnityEngine.Physics.IgnoreLayerCollision(UnityEngine.LayerMask.NameToLayer("AutoShoot"), UnityEngine.LayerMask.NameToLayer("ChangeColor"));
            Scenes.Register();
            Prefabs.Register();
            Player.LoadSceneNow(Scenes.Splash);
            Player.Focus(true);
        }
    }
}
