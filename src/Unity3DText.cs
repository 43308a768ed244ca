/*
 * Text adapter backed by a TextMesh on the same object. It caches the component and maps text,
 * anchor and scale onto it, with characterSize standing for both scale axes.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class Unity3DText : TextAdapter
{
    private TextMesh myText;

    /// <summary>
    /// Looks the TextMesh up once and reuses it afterward. RequireComponent keeps one on the
    /// object.
    /// </summary>
    TextMesh GetTextComponent()
    {
        if (this.myText == null)
        {
            this.myText = this.GetComponent<TextMesh>();
        }

        return this.myText;
    }

    public override void SetText(string _newText)
    {
        this.GetTextComponent().text = _newText;
    }

    public override string GetText()
    {
        return this.GetTextComponent().text;
    }

    public override Vector2 GetTextScale()
    {
        return new Vector2(this.GetTextComponent().characterSize, this.GetTextComponent().characterSize);
    }

    /// <summary>
    /// Only the x component is used, because characterSize is a single value. This is why the
    /// fitter's uniform scaling keeps both axes equal.
    /// </summary>
    public override void SetTextScale(Vector2 _textScale)
    {
        this.GetTextComponent().characterSize = _textScale.x;
    }

    protected override TextAnchor GetTextAnchor()
    {
        return this.GetTextComponent().anchor;
    }
}
