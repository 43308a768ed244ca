// Stand-in for the ex2D toolkit's sprite: a box of width x height with a tint color that shows an
// atlas element (atlas and index) or the texture of its material.
using UnityEngine;

public class exSprite : exSpriteBase
{
    [SerializeField] Color colorValue = Color.white;
    [SerializeField] float widthValue = 100f;
    [SerializeField] float heightValue = 100f;
    [SerializeField] exAtlas atlasValue;
    [SerializeField] int indexValue = -1;

    public string textureGUID;

    public Color color
    {
        get { return colorValue; }
        set { colorValue = value; }
    }

    public float width
    {
        get { return widthValue; }
        set { widthValue = value; UpdateBounds(); }
    }

    public float height
    {
        get { return heightValue; }
        set { heightValue = value; UpdateBounds(); }
    }

    public exAtlas atlas { get { return atlasValue; } }

    public int index { get { return indexValue; } }

    /// <summary>True when the sprite shows an element of its atlas (an atlas and an index inside it).</summary>
    public bool useAtlas { get { return atlasValue != null && atlasValue.ElementAt(indexValue) != null; } }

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

    internal override Vector2 BoxSize() { return new Vector2(widthValue, heightValue); }
}
