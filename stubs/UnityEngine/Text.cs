// Stand-in for Unity's non-UI text (TextMesh, GUIText, TextAnchor) and the immediate-mode GUI
// (GUI, GUILayout, GUISkin, GUIStyle) of the debug tools. State only: nothing is drawn, and a
// GUI button is "pressed" when the host names its label.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        string textValue = "";
        Color colorValue = Color.white;
        TextAnchor anchorValue = TextAnchor.UpperLeft;
        float characterSizeValue = 1f;

        public string text { get { return textValue; } set { textValue = value ?? ""; } }

        public Color color { get { return colorValue; } set { colorValue = value; } }

        public TextAnchor anchor { get { return anchorValue; } set { anchorValue = value; } }

        public float characterSize { get { return characterSizeValue; } set { characterSizeValue = value; } }
    }

    public sealed class GUIText : Behaviour
    {
        string textValue = "";

        public string text { get { return textValue; } set { textValue = value ?? ""; } }
    }

    public class GUIStyle
    {
        public GUIStyle() { }
    }

    public sealed class GUISkin : ScriptableObject
    {
        GUIStyle textAreaValue = new GUIStyle();

        public GUIStyle textArea { get { return textAreaValue; } set { textAreaValue = value; } }
    }

    public static class GUI
    {
        /// <summary>Set by the host: the next GUI or GUILayout button (or toggle) with this label
        /// reports one press, and the label is cleared.</summary>
        internal static string pressedLabel;

        internal static bool TakePress(string label)
        {
            if (pressedLabel == null || pressedLabel != label) return false;
            pressedLabel = null;
            return true;
        }

        public static Color color { get; set; } = Color.white;

        public static bool Button(Rect position, string text) { Draw("[" + text + "]"); return TakePress(text); }

        public static string TextArea(Rect position, string text) { Draw(text); return text; }

        public static string TextArea(Rect position, string text, GUIStyle style) { Draw(text); return text; }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }

        public static void EndScrollView() { }

        /// <summary>What the last OnGUI pass drew: each text area and label, each button as [label].</summary>
        internal static readonly System.Collections.Generic.List<string> drawn = new System.Collections.Generic.List<string>();

        internal static void Draw(string text) { drawn.Add(text); }
    }

    public static class GUILayout
    {
        public static bool Button(string text) { GUI.Draw("[" + text + "]"); return GUI.TakePress(text); }

        /// <summary>The value, flipped once when the host presses the toggle's label.</summary>
        public static bool Toggle(bool value, string text) { return GUI.TakePress(text) ? !value : value; }

        public static void Label(string text) { GUI.Draw(text); }

        public static void Label(Texture image) { }

        public static void Space(float pixels) { }

        public static void BeginHorizontal() { }

        public static void EndHorizontal() { }
    }
}
