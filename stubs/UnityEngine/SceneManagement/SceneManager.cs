// Stand-in for Unity's SceneManager: the loaded scene is the one the headless Player built last.
using UnityEngine.Headless;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Player.LoadedScene }; }
    }
}
