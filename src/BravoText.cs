/*
 * Base behaviour for a text element whose subclasses do the rendering: they set and read the raw
 * text, report its size, offset and scale, and apply colour. Text written through the public
 * SetText overloads goes through the abstract setter. UpdateScale then fits it into the dimensions
 * box, either by scaling a single line or by word-wrapping several. When localizable is set, the
 * authored text becomes a key that is translated on Awake and translated again on each language
 * change while the component is enabled.
 */
using UnityEngine;

public abstract class BravoText : MonoBehaviour
{
    public bool keepAspectRatio = true;
    public Vector2 maxScale = Vector2.one;
    public Color textColor = Color.white;

    public bool localizable;
    public bool fixedText;
    public bool multiline;

    /// <summary>
    /// When set, UpdateScale fits once in play mode and then skips until a multiline SetText clears
    /// boundsCalculated.
    /// </summary>
    public bool freezeBounds;

    /// <summary>
    /// Target box in local units before transform scaling; a zero on either axis turns off all
    /// fitting in UpdateScale.
    /// </summary>
    public Vector2 dimensions;
    public Transform anchor;

    private string originalText;
    private string[] tags;
    private string[] values;

    private bool boundsCalculated = false;

    /// <summary>
    /// A non-empty value makes IsInTestMode return true; Awake clears it to null.
    /// </summary>
    [HideInInspector]
    public string noManipulableText = null;

    public virtual void Awake()
    {
        noManipulableText = null;
        // The authored text is kept as the key, and SetKey then replaces the shown text with its
        // translation.
        originalText = GetText();

        if (localizable)
            SetKey(GetText()); // This apply translation

        SetMultiLine(multiline);
    }

    protected abstract void SetTextWithoutUpdateScale(string _newText);
    public abstract string GetText();
    protected abstract Vector2 GetSize();
    protected abstract Vector2 GetOffset();
    public abstract void SetMultiLine(bool _isMultiline);

    protected abstract void SetScale(float _xscale, float _yscale);
    public abstract Vector2 GetScale();
    protected abstract void ResetScale();

    protected abstract void ApplyColor();

    private void Start()
    {
        UpdateScale();
        ApplyColor();
    }

    private void OnEnable()
    {
        // Subscribing only while enabled keeps disabled texts from being translated again;
        // OnDisable removes the same handler.
        if (localizable)
            LocalizationManager.getInstance().onLanguageChanged += this.OnLanguageChanged;

        UpdateScale();
    }

    private void OnDisable()
    {
        if (localizable)
            LocalizationManager.getInstance().onLanguageChanged -= this.OnLanguageChanged;    
    }

    public void SetText(string _newText)
    {
        SetTextWithoutUpdateScale(_newText);
        CommonActions();
    }

    public void SetText(int _int)
    {
        SetTextWithoutUpdateScale(_int.ToString());
        CommonActions();
    }

    public void SetText(int _int, int max)
    {
        SetTextWithoutUpdateScale(_int.ToString() + " / " + max.ToString());
        CommonActions();
    }

    public void SetText(float _float)
    {
        SetTextWithoutUpdateScale(_float.ToString());
        CommonActions();
    }

    private void CommonActions()
    {
        // Clearing the flag lets UpdateScale wrap the new multiline text again even when
        // freezeBounds is set.
        if (multiline)
            boundsCalculated = false;
        
        UpdateScale();
    }

    public void OnLanguageChanged()
    {
        // A key set with tags and values is translated again with the same substitutions;
        // otherwise the plain key is looked up.
        if (tags == null)
            TranslateText();
        else
            TranslateText(tags, values);
    }

    void TranslateText()
    {
        // Without a loaded language the shown text stays as it is and only a warning is logged.
        if (LocalizationManager.getInstance().hasLanguageLoaded())
            SetText( LocalizationManager.getInstance().GetText(originalText) );
        else
            Debug.LogWarning("LocalizableFixedText.hasLanguageLoaded(): text '" + originalText + "' couldn't be find. Localization manager has no Language loaded");
    }

    void TranslateText(string[] _tags, string[] _values)
    {
        if (LocalizationManager.getInstance().hasLanguageLoaded())
            SetText( LocalizationManager.getInstance().GetText(originalText, _tags, _values) );
        else
            Debug.LogWarning("LocalizableFixedText.hasLanguageLoaded(): text '" + originalText + "' couldn't be find. Localization manager has no Language loaded");
    }

    public void SetKey(string _newKey)
    {
        this.originalText = _newKey;
        TranslateText();
    }

    public void SetKey(string _newKey, string[] _tags, string[] _values)
    {
        this.originalText = _newKey;
        this.tags = _tags;
        this.values = _values;

        TranslateText( _tags, _values );
    }

    public string GetKey()
    {
        return this.originalText;
    }

    public void ToggleFixedText(bool _isFixed)
    {
        this.fixedText = _isFixed;

        // Takes the current rendered size as the fitting box when either axis is still zero, so
        // UpdateScale has nonzero dimensions to work with.
        if(dimensions.x==0 || dimensions.y==0)
        {
            this.dimensions = GetSize();
        }
    }

    public Vector3 GetLocalCenter()
    {
        Vector2 offset = GetOffset(); 

        float centerX = 0;
        float centerY = 0;

        float xSign = Mathf.Sign(offset.x);
        float ySign = Mathf.Sign(offset.y);

        float width = dimensions.x;
        float height = dimensions.y;

        // An offset inside half the box snaps to the box edge; otherwise the offset itself is
        // used, negated on x but not on y. Example: width 10 with offset.x 2 gives centerX -5,
        // offset.x 7 gives -7, and offset.x 0 gives 0.
        if ( Mathf.Abs(offset.x) < width/2 && offset.x != 0 )
            centerX = (width / 2) * xSign * -1;
        else
            centerX = offset.x * -1;

        if ( Mathf.Abs(offset.y) < height/2 && offset.y != 0 )
            centerY = (height / 2) * ySign;
        else
            centerY = offset.y;

        return Vector3.zero + Vector3.right * centerX + Vector3.up * centerY;
    }

    private float GetWordLength(string _word)
    {
        float auxLength = 0;

        string origText = GetText(); 

        // Measures by briefly swapping in the word through the non-scaling setter, which avoids
        // re-entering UpdateScale, then restores the previous text.
        SetTextWithoutUpdateScale(_word);
        auxLength = GetSize().x;

        SetTextWithoutUpdateScale(origText); 

        return auxLength;
    }

    public void UpdateScale()
    {
        if (freezeBounds && boundsCalculated && Application.isPlaying)
            return;
                
        boundsCalculated = true;

        if ( dimensions.x != 0f && dimensions.y !=0f && transform.localScale != Vector3.zero )
        {
            if ( fixedText && !multiline )
            {
                // Scale is reset first so that GetSize reports the unscaled text size the ratios
                // below are computed from.
                ResetScale(); 

                // Get the current component size
                Vector2 compSize = GetSize();

                float scaleX = 1f;
                float scaleY = 1f;

                // Calculate the proper scale
                float width = dimensions.x * transform.localScale.x;
                float height = dimensions.y * transform.localScale.y;

                // Example: dimensions (10,2) at localScale 1 with a text size of (20,1) gives
                // scaleX 0.5 and scaleY 2. With keepAspectRatio both become 0.5, and each is then
                // clamped to maxScale.
                scaleX = width / compSize.x;
                scaleY = height / compSize.y;

                if ( keepAspectRatio && scaleX != scaleY )
                    scaleY = scaleX = System.Math.Min(scaleX, scaleY);

                scaleX = Mathf.Clamp(scaleX, 0, maxScale.x);
                scaleY = Mathf.Clamp(scaleY, 0, maxScale.y);

                SetScale(scaleX, scaleY);
            }
            else if ( fixedText && multiline)
            {
                string auxText = string.Empty;

                string[] words= null;
                string wordSeparator = null;

                auxText = GetText().Replace(System.Environment.NewLine, " ");
                words = auxText.Split(' ');
                wordSeparator = " ";

                string wrappedText = string.Empty;
                string textbuffer = string.Empty;

                if ( words.Length > 0 )
                {
                    foreach ( string word in words )
                    {
                        // Greedy wrap: the current line is measured with the next word appended.
                        // If that is wider than dimensions.x, the buffer is flushed as a finished
                        // line and the word starts the next one.
                        float auxLength = GetWordLength(textbuffer + wordSeparator + word);

                        if (auxLength > dimensions.x)
                        {
                            wrappedText += textbuffer + '\n';
                            textbuffer = word;
                        }
                        else if (string.IsNullOrEmpty(textbuffer))
                        {
                            textbuffer = word;
                        }
                        else
                        {
                            textbuffer += wordSeparator + word;
                        }
                    }

                    if (!string.IsNullOrEmpty(textbuffer))
                        wrappedText += textbuffer;

                    // A first word that overflows on its own flushes an empty buffer, which leaves
                    // a leading newline that this trim removes.
                    wrappedText = wrappedText.Trim( "\n".ToCharArray() );

                    SetTextWithoutUpdateScale( wrappedText );
                }
                else
                {
                    SetTextWithoutUpdateScale( GetText() );
                }

                // Reassign the height to the size of the wrapped text
                if( dimensions.x != 0)
                {
                    // The box height follows the wrapped text so that later centring and anchoring
                    // use the real height.
                    Vector2 size = GetSize();
                    if (size.y!=0)
                        this.dimensions = new Vector2(dimensions.x, GetSize().y);
                }
            }

            // Apply the anchor.position if it exists
            if( anchor != null)
                anchor.position = new Vector3(transform.position.x + ((-1) * GetOffset().x) + (GetSize().x / 2), transform.position.y + GetOffset().y, transform.position.z);
        }
    }

    public void SetColor(Color _color)
    {
        textColor = _color;

        // Outside play mode only the field is stored; Start applies it once the game runs.
        if( Application.isPlaying )
            ApplyColor();
    }

    public Color GetColor()
    {
        return textColor;    
    }

    public void AppendText(string _textToAppend)
    {
        SetText(GetText() + _textToAppend);
    }

    public bool IsInTestMode()
    {
        return !string.IsNullOrEmpty(noManipulableText);
    }
}
