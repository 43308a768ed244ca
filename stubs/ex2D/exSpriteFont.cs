// Stand-in for the ex2D toolkit's bitmap-font text: a string drawn at its anchor with top and bottom
// colors, a scale and optional line breaks. No font is loaded: each character takes a fixed box.
using System.Collections.Generic;
using UnityEngine;

public class exSpriteFont : exSpriteBase
{
    // The box of one character with no font data, in pixels.
    const float CharWidth = 16f;
    const float LineHeight = 32f;

    [SerializeField] string textValue = "";
    [SerializeField] Color topColorValue = Color.white;
    [SerializeField] Color botColorValue = Color.white;
    [SerializeField] bool useMultilineValue;

    public string text
    {
        get { return textValue; }
        set { textValue = value ?? ""; UpdateBounds(); }
    }

    public Color topColor
    {
        get { return topColorValue; }
        set { topColorValue = value; }
    }

    public Color botColor
    {
        get { return botColorValue; }
        set { botColorValue = value; }
    }

    /// <summary>When false, line breaks in the text are ignored and it is drawn on one line.</summary>
    public bool useMultiline
    {
        get { return useMultilineValue; }
        set { useMultilineValue = value; UpdateBounds(); }
    }

    /// <summary>The lines as they are drawn.</summary>
    List<string> Lines()
    {
        string t = (textValue ?? "").Replace("\r", "");
        List<string> lines = new List<string>();
        if (useMultilineValue) lines.AddRange(t.Split('\n'));
        else lines.Add(t.Replace("\n", ""));
        return lines;
    }

    /// <summary>
    /// The size of the drawn text, scale included. lineTops and lineBottoms give each line's top and
    /// bottom, measured down from the top of the text; halfWidth and halfHeight are half the text's
    /// box; offsetX and offsetY place the anchor from the box's center, x to the right and y down
    /// (a LowerLeft anchor gives -halfWidth, +halfHeight).
    /// </summary>
    public void CalculateSize(out float[] lineTops, out float[] lineBottoms, out float halfWidth, out float halfHeight,
                              out float offsetX, out float offsetY)
    {
        List<string> lines = Lines();
        lineTops = new float[lines.Count];
        lineBottoms = new float[lines.Count];
        float widest = 0f;
        for (int i = 0; i < lines.Count; i++)
        {
            widest = Mathf.Max(widest, lines[i].Length * CharWidth * scale.x);
            lineTops[i] = i * LineHeight * scale.y;
            lineBottoms[i] = (i + 1) * LineHeight * scale.y;
        }
        halfWidth = widest * 0.5f;
        halfHeight = lines.Count * LineHeight * scale.y * 0.5f;
        Vector2 center = ex2D.exBox.Center(new Vector2(halfWidth * 2f, halfHeight * 2f), anchor);
        offsetX = -center.x;
        offsetY = center.y;
    }

    internal override Vector2 BoxSize()
    {
        float[] tops, bottoms;
        float halfWidth, halfHeight, offsetX, offsetY;
        CalculateSize(out tops, out bottoms, out halfWidth, out halfHeight, out offsetX, out offsetY);
        return new Vector2(halfWidth * 2f, halfHeight * 2f);
    }
}
