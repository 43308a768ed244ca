// Stand-in for Unity's physics: colliders' world boxes and the fixed step's overlap check.
namespace UnityEngine
{
    public static class Physics
    {
        internal static void Step() { }
    }
}
