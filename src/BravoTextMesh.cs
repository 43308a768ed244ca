/*
 * Adapts a Unity TextMesh to the BravoText base class by supplying the text, size, anchor offset,
 * scale and color that the base class works with. The TextMesh is looked up once and cached. The
 * color read in Awake is the one ApplyColor later writes back. Size comes from the renderer's
 * world-space bounds, and the offset is derived from that size and the mesh's anchor.
 */
using UnityEngine;

public class BravoTextMesh : BravoText
{

    private TextMesh textComponent = null;
	
	public BravoTextMesh()
	{
	}

    public override void Awake ()
    {
        base.Awake();

        // Seeds textColor from the TextMesh, so a later ApplyColor keeps the color set on the mesh
        // until textColor is changed.
        textColor = GetTextComponent().color;
    }
    
    protected override void SetTextWithoutUpdateScale(string _newText)
    {
        GetTextComponent().text = _newText;

    }

    public override string GetText()
    {
        return GetTextComponent().text;
    }

    /// <summary>
    /// Size is the width and height of the renderer's axis-aligned world bounds, so it already
    /// includes the transform's scale, and any rotation enlarges the box.
    /// </summary>
    protected override Vector2 GetSize() // aabb
    {
        MeshRenderer myMeshRenderer = GetComponent<MeshRenderer>();

        Bounds textBounds = myMeshRenderer.GetComponent<Renderer>().bounds;
        Vector2 size = new Vector2(textBounds.max.x - textBounds.min.x, textBounds.max.y - textBounds.min.y);
        return size;
    }

    /// <summary>
    /// Each anchor maps to half the size with a sign per axis: left gives -x/2, right +x/2, lower
    /// +y/2, upper -y/2 and center 0. For example, LowerLeft with size (4, 2) yields (-2, 1).
    /// </summary>
    protected override Vector2 GetOffset()
    {
        Vector2 offset = Vector2.zero;
        TextAnchor anchor = GetTextComponent().anchor;
        Vector2 size = GetSize();

        switch ( anchor )
        {
            case TextAnchor.LowerCenter:
                offset = new Vector2(0, size.y / 2.0f);
                break;
            case TextAnchor.LowerLeft:
                offset = new Vector2(-size.x/2.0f, size.y/2.0f);
                break;
            case TextAnchor.LowerRight:
                offset = new Vector2(size.x/2.0f, size.y/2.0f);
                break;
            case TextAnchor.MiddleCenter:
                offset = new Vector2(0, 0);
                break;
            case TextAnchor.MiddleLeft:
                offset = new Vector2(-size.x/2.0f, 0);
                break;
            case TextAnchor.MiddleRight:
                offset = new Vector2(size.x/2.0f, 0);
                break;
            case TextAnchor.UpperCenter:
                offset = new Vector2(0, -size.y/2.0f);
                break;
            case TextAnchor.UpperLeft:
                offset = new Vector2(-size.x/2.0f, -size.y/2.0f);
                break;
            case TextAnchor.UpperRight:
                offset = new Vector2(size.x/2.0f, -size.y/2.0f);
                break;
        }

        return offset;
    }

    public override void SetMultiLine(bool _isMultiline)
    {
        multiline = _isMultiline;
    }

    protected override void SetScale(float _xscale, float _yscale)
    {
        transform.localScale = new Vector3(_xscale, _yscale, transform.localScale.z);
    }

    public override Vector2 GetScale()
    {
        Vector3 scale = transform.localScale;
        return new Vector2(scale.x, transform.localScale.y);
    }

    protected override void ResetScale()
    {
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// The first call caches the TextMesh, and later calls reuse it; GetComponent returns null if
    /// the GameObject has none.
    /// </summary>
    public TextMesh GetTextComponent()
    {
        if (textComponent == null)
        {
            textComponent = GetComponent<TextMesh>();
        }
        return textComponent;


    }

    /// <summary>
    /// The color is written only in play mode and only when its alpha is nonzero, so a fully
    /// transparent textColor leaves the mesh color as it was.
    /// </summary>
    protected override void ApplyColor()
    {
        if (Application.isPlaying)
        {
            if (textColor.a != 0.0f)
            {
                GetTextComponent().color = textColor;
            }
        }        
    }
}
