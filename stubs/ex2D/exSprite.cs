// Stand-in for the ex2D toolkit's sprite: a box of width x height with a tint color that shows an
// atlas element (atlas and index) or the texture of its material.
using UnityEngine;

public class exSprite : exAtlasSpriteBase
{
    public string textureGUID;

    /// <summary>
    /// Shows element index of the atlas. With resize, the sprite takes the element's size times its
    /// scale, when the element has a size.
    /// </summary>
    public void SetSprite(exAtlas atlas, int index, bool resize = true)
    {
        atlasValue = atlas;
        indexValue = index;
        exAtlas.Element element = atlas != null ? atlas.ElementAt(index) : null;
        if (resize && element != null && element.width > 0f && element.height > 0f)
        {
            widthValue = element.width * scale.x;
            heightValue = element.height * scale.y;
        }
        UpdateBounds();
    }
}
