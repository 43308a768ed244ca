// Stand-in for the ex2D toolkit's GUI border asset (the nine-slice borders of a stretched sprite):
// an asset known by its name; the border sizes are art and are not kept.
using UnityEngine;

public class exGUIBorder : ScriptableObject
{
}
