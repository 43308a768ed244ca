// Stand-in for Unity's UnityEngine.SocialPlatforms namespace: the scripts only import it
// (GameOverLevelUpCanvas) and call none of it. A namespace crosses into another assembly only
// with a type in it, so this one holds an internal marker.
namespace UnityEngine.SocialPlatforms
{
    internal static class SocialPlatformsNamespace
    {
    }
}
