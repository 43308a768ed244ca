/*
 * Adapts FixedText to an exSpriteFont. It maps the font's anchor to FixedText.ANCHOR and writes
 * text with an immediate mesh rebuild. Both overrides fetch the component again if the cached
 * reference is still null.
 */
using UnityEngine;

[RequireComponent(typeof(exSpriteFont))]
public class FixedSpriteFont : FixedText
{

	exSpriteFont cachedText;

	void Awake()
	{
		cachedText = GetComponent<exSpriteFont>();
	}

	protected override ANCHOR getAnchor()
	{
		if( cachedText == null )
		{
			cachedText = GetComponent<exSpriteFont>();
		}
		switch(cachedText.anchor)
		{
			case exSpriteBase.Anchor.UpperLeft:
				return FixedText.ANCHOR.UPPER_LEFT;
			case exSpriteBase.Anchor.UpperCenter:
				return FixedText.ANCHOR.UPPER_CENTER;
			case exSpriteBase.Anchor.UpperRight:
				return FixedText.ANCHOR.UPPER_RIGHT;
			case exSpriteBase.Anchor.MiddleLeft:
				return FixedText.ANCHOR.MIDDLE_LEFT;
			case exSpriteBase.Anchor.MiddleCenter:
				return FixedText.ANCHOR.MIDDLE_CENTER;
			case exSpriteBase.Anchor.MiddleRight:
				return FixedText.ANCHOR.MIDDLE_RIGHT;
			case exSpriteBase.Anchor.LowerLeft:
				return FixedText.ANCHOR.LOWER_LEFT;
			case exSpriteBase.Anchor.LowerCenter:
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
			cachedText = GetComponent<exSpriteFont>();
		}
		cachedText.text = text;
		// The mesh is rebuilt at once because FixedText reads the renderer bounds right after
		// writing text.
		cachedText.ForceUpdateMesh(cachedText.meshFilter.sharedMesh);
	}

}
