/*
 * Adapts FixedText to Unity's TextMesh. It maps TextAnchor values to FixedText.ANCHOR and writes
 * text straight to the TextMesh. Both overrides fetch the component again if the cached reference
 * is still null.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class FixedTextMesh : FixedText
{

	TextMesh cachedText;

	void Awake()
	{
		cachedText = GetComponent<TextMesh>();
	}

	protected override ANCHOR getAnchor()
	{
		if( cachedText == null )
		{
			cachedText = GetComponent<TextMesh>();
		}
		switch(cachedText.anchor)
		{
			case TextAnchor.UpperLeft:
				return FixedText.ANCHOR.UPPER_LEFT;
			case TextAnchor.UpperCenter:
				return FixedText.ANCHOR.UPPER_CENTER;
			case TextAnchor.UpperRight:
				return FixedText.ANCHOR.UPPER_RIGHT;
			case TextAnchor.MiddleLeft:
				return FixedText.ANCHOR.MIDDLE_LEFT;
			case TextAnchor.MiddleCenter:
				return FixedText.ANCHOR.MIDDLE_CENTER;
			case TextAnchor.MiddleRight:
				return FixedText.ANCHOR.MIDDLE_RIGHT;
			case TextAnchor.LowerLeft:
				return FixedText.ANCHOR.LOWER_LEFT;
			case TextAnchor.LowerCenter:
				return FixedText.ANCHOR.LOWER_CENTER;
			// LowerRight and any other anchor value end up here.
			default:
				return FixedText.ANCHOR.LOWER_RIGHT;
		}
	}

	protected override void setInternalText(string text)
	{
		if( cachedText == null )
		{
			cachedText = GetComponent<TextMesh>();
		}
		cachedText.text = text;
	}

}
