// Stand-in for the ex2D toolkit's border sprite: a sprite stretched to width x height by a GUI
// border (nine-slice), with a tint color, showing an atlas element (atlas and index).
using UnityEngine;

public class exSpriteBorder : exAtlasSpriteBase
{
    [SerializeField] exGUIBorder guiBorderValue;

    /// <summary>Shows element index of the atlas stretched by the border; the size stays.</summary>
    public void SetBorder(exGUIBorder border, exAtlas atlas, int index)
    {
        guiBorderValue = border;
        atlasValue = atlas;
        indexValue = index;
    }
}
