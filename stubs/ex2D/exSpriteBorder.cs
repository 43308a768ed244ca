// Stand-in for the ex2D toolkit's border sprite: a sprite stretched to width x height by a GUI
// border (nine-slice), with a tint color, showing an atlas element (atlas and index).
using UnityEngine;

public class exSpriteBorder : exSpriteBase
{
    [SerializeField] Color colorValue = Color.white;
    [SerializeField] float widthValue = 100f;
    [SerializeField] float heightValue = 100f;
    [SerializeField] exGUIBorder guiBorderValue;
    [SerializeField] exAtlas atlasValue;
    [SerializeField] int indexValue = -1;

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

    /// <summary>Shows element index of the atlas stretched by the border; the size stays.</summary>
    public void SetBorder(exGUIBorder border, exAtlas atlas, int index)
    {
        guiBorderValue = border;
        atlasValue = atlas;
        indexValue = index;
    }

    internal override Vector2 BoxSize() { return new Vector2(widthValue, heightValue); }
}
