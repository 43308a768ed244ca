// Stand-in for the ex2D toolkit's clipping component, which hides the parts of child sprites outside
// its rectangle. Nothing is drawn headless, so it keeps nothing.
using UnityEngine;

public class exClipping : MonoBehaviour
{
}
