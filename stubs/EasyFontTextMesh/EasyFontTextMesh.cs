// Stand-in for the EasyFont text mesh plug-in: a component on an object that keeps the string it
// shows. Nothing is drawn.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
    [SerializeField] string textValue = "";

    public string Text
    {
        get { return textValue; }
        set { textValue = value; }
    }
}
