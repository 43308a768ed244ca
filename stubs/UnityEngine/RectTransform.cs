// Stand-in for Unity's RectTransform (the Transform of a UI element) and RectTransformUtility:
// anchors and pivot at the parent's center, so the anchored position is the local x and y.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        Vector2 sizeDeltaValue = new Vector2(100f, 100f);

        /// <summary>The pivot's offset from the parent's center: the local position's x and y.</summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>The size; a root screen-space canvas is as big as the screen.</summary>
        public Vector2 sizeDelta
        {
            get
            {
                Canvas canvas = gameObject.GetComponent<Canvas>();
                if (canvas != null && canvas.CoversScreen) return new Vector2(Screen.width, Screen.height);
                return sizeDeltaValue;
            }
            set { sizeDeltaValue = value; }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>A world point on the screen as the camera sees it; without a camera, its x and y.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 p = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }
    }
}
