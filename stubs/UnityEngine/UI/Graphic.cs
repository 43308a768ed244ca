// Stand-in for uGUI's Graphic and MaskableGraphic: the color and raycast flag of a UI element on
// its RectTransform. Nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        Color colorValue = Color.white;
        bool raycastTargetValue = true;

        public Color color { get { return colorValue; } set { colorValue = value; } }

        public bool raycastTarget { get { return raycastTargetValue; } set { raycastTargetValue = value; } }

        /// <summary>The element's RectTransform; an object copied without one gets one here.</summary>
        public RectTransform rectTransform
        {
            get { return transform as RectTransform ?? gameObject.AddComponent<RectTransform>(); }
        }
    }

    public abstract class MaskableGraphic : Graphic { }
}
