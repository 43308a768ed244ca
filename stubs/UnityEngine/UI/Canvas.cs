// Stand-in for Unity's Canvas and CanvasRenderer (namespace UnityEngine, as in Unity): the render
// mode. A root screen-space canvas covers the screen: its RectTransform is screen-sized and centered.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        RenderMode renderModeValue = RenderMode.ScreenSpaceOverlay;

        public RenderMode renderMode { get { return renderModeValue; } set { renderModeValue = value; PlaceOnScreen(); } }

        /// <summary>A root screen-space canvas, whose RectTransform follows the screen.</summary>
        internal bool CoversScreen { get { return renderModeValue != RenderMode.WorldSpace && transform.parent == null; } }

        void Awake() { PlaceOnScreen(); }

        void PlaceOnScreen()
        {
            if (CoversScreen) transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        }
    }

    /// <summary>The part that would draw a UI graphic; every Graphic has one.</summary>
    public sealed class CanvasRenderer : Component { }
}
