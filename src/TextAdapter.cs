/*
 * Base for text components that measures rendered text through the renderer's bounds and fits text
 * into a box. Subclasses supply text, scale and anchor access. FitTextInsideBounding resets the
 * scale and removes line breaks. If the text is too wide and multiline wrapping is allowed, it
 * rebreaks the words. It then shrinks the scale by the tighter of the width and height ratios. The
 * gizmo and anchor helper draw that measured box.
 */
using UnityEngine;

public abstract class TextAdapter : MonoBehaviour
{
    /// <summary>
    /// Renderer bounds are world-space and axis-aligned, so the size includes the object's scale
    /// and grows when it is rotated.
    /// </summary>
    public Vector3 GetTextSize()
    {
        return GetComponent<Renderer>().bounds.extents * 2;
    }

    public abstract void SetText(string _newText);

    public abstract string GetText();

    public abstract Vector2 GetTextScale();

    public abstract void SetTextScale(Vector2 _textScale);

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // The box is drawn at the anchor-corrected center with the object's rotation and unit
        // scale, so the measured size is used unchanged.
        Gizmos.matrix = Matrix4x4.TRS(GetCenterWithAnchotOffset(), transform.rotation, Vector3.one);
        Gizmos.DrawWireCube(Vector3.zero, GetTextSize());
    }

    /// <summary>
    /// Returns the final text, which may contain inserted line breaks, and leaves the component at
    /// its fitted scale.
    /// </summary>
    public string FitTextInsideBounding(float _originalScale, Vector2 _textBoundings, bool _multiLine)
    {
        float scaleFactor = 1;
        string finalText = string.Empty;        

        SetTextScale(new Vector2(_originalScale, _originalScale));

        Quaternion originalRotation = this.transform.rotation;

        // Rotation is zeroed during measurement because a rotated object's axis-aligned bounds
        // would report an inflated width and height. It is restored before returning.
        this.transform.rotation = Quaternion.identity;

        CleanNewLineChars();

        if (this.GetTextSize().x > _textBoundings.x)
        {
            // For example, a box width of 2 and a text width of 4 give a factor of 0.5.
            scaleFactor = _textBoundings.x / this.GetTextSize().x;
        }

        if (scaleFactor < 1)
        {
            if (_multiLine)
            {
                string newLinje = System.Environment.NewLine;
                string txt = this.GetText();
                string singleSpace = " ";

                if (txt.Contains(singleSpace))
                {
                    // Greedy wrapping measures the whole text built so far plus the next word, so
                    // the width tested is that of the widest line. When it overflows, the word
                    // starts a new line. A single long word is never split.
                    string[] texts = this.GetText().Split(singleSpace[0]);

                    foreach (string text in texts)
                    {
                        string sizeTest = (finalText + singleSpace + text).Trim();

                        Vector2 size = GetWordSize(sizeTest);

                        if (size.x > _textBoundings.x)
                        {
                            finalText = finalText + newLinje + text;
                        }
                        else
                        {
                            finalText = sizeTest;
                        }
                    }
                }
                else
                {
                    finalText = txt;
                }

                this.SetText(finalText);

                // The width is remeasured after rewrapping, and the factor is reset to 1 if the
                // wrapped text now fits.
                if (this.GetTextSize().x > _textBoundings.x)
                {
                    scaleFactor = _textBoundings.x / this.GetTextSize().x;
                }
                else
                {
                    scaleFactor = 1;
                }
            }
            else
            {
                finalText = this.GetText();
            }
        }
        else
        {
            finalText = this.GetText();
        }

        float scaleFactor2 = 1;

        if (this.GetTextSize().y > _textBoundings.y)
        {
            scaleFactor2 = _textBoundings.y / this.GetTextSize().y;
        }

        if (scaleFactor2 < 1 || scaleFactor < 1)
        {
            // The smaller ratio is applied to the current scale, so both width and height end
            // inside the box.
            float finalScaleFactor = Mathf.Min(scaleFactor, scaleFactor2);

            Vector2 currentScale = this.GetTextScale();

            Vector2 targetScale = currentScale * finalScaleFactor;

            this.SetTextScale(targetScale);
        }

        this.transform.rotation = originalRotation;

        return finalText;
    }

    private void CleanNewLineChars()
    {
        string newLine = System.Environment.NewLine;
        this.SetText(this.GetText().Replace(newLine, " "));
    }

    /// <summary>
    /// Measures a candidate string by temporarily setting it as the text and then restoring the
    /// previous text.
    /// </summary>
    Vector2 GetWordSize(string _word)
    {
        Vector2 size = Vector2.zero;

        string baseText = this.GetText();

        this.SetText(_word);

        size.x = this.GetTextSize().x;
        size.y = this.GetTextSize().y;

        this.SetText(baseText);

        return size;
    }

    public bool TextNotFitInsideBoundings(Vector2 _boundings)
    {
        // Allows an overflow of up to 1 world unit on each axis before the text counts as not
        // fitting.
        return (this.GetTextSize().x - _boundings.x) > 1 || (this.GetTextSize().y - _boundings.y) > 1;
    }

    /// <summary>
    /// Returns the center of the text box by shifting the pivot by half the size toward the side
    /// opposite the anchor. For example, LowerLeft moves it right and up. The offset is applied
    /// along world axes.
    /// </summary>
    public Vector3 GetCenterWithAnchotOffset()
    {
        Vector3 centerPosition = this.transform.position;

        Vector3 anchot = Vector3.zero;

        TextAnchor anchor = GetTextAnchor();

        Vector2 size = (Vector2)GetTextSize();

        float halfWidth = size.x / 2;
        float halfHeight = size.y / 2;

        switch (anchor)
        {
            case TextAnchor.LowerCenter:
                anchot = new Vector3(0, halfHeight, 0);
                break;
            case TextAnchor.LowerLeft:
                anchot = new Vector3(halfWidth, halfHeight, 0);
                break;
            case TextAnchor.LowerRight:
                anchot = new Vector3(-halfWidth, halfHeight, 0);
                break;
            case TextAnchor.MiddleCenter:
                anchot = new Vector3(0, 0, 0);
                break;
            case TextAnchor.MiddleLeft:
                anchot = new Vector3(halfWidth, 0, 0);
                break;
            case TextAnchor.MiddleRight:
                anchot = new Vector3(-halfWidth, 0, 0);
                break;
            case TextAnchor.UpperCenter:
                anchot = new Vector3(0, -halfHeight, 0);
                break;
            case TextAnchor.UpperLeft:
                anchot = new Vector3(halfWidth, -halfHeight, 0);
                break;
            case TextAnchor.UpperRight:
                anchot = new Vector3(-halfWidth, -halfHeight, 0);
                break;
        }

        return centerPosition + anchot;
    }

    protected abstract TextAnchor GetTextAnchor();
}
