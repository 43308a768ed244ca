// Stand-in for uGUI's Text: the string a label shows.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        string textValue = "";

        public string text { get { return textValue; } set { textValue = value ?? ""; } }
    }
}
