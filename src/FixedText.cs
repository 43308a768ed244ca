/*
 * Base for fitting text into the drawableZone box; subclasses supply the anchor and how text is
 * written. setText stores the text, writes it and calls updateScale. When drawableZone.x is zero
 * the text is written unchanged. With a resize flag set, the unscaled bounds are measured and
 * localScale shrinks so the text fits. Otherwise the text is word-wrapped at spaces, measuring
 * each candidate line. Measuring rewrites the displayed text and briefly detaches and resets the
 * transform.
 */
using UnityEngine;
using System;

public abstract class FixedText : MonoBehaviour
{
	public bool keepAspectRatio = true; //if this variable is true then will keep the aspect ratio of the actual text. 
	public bool resizeTextWidth;
	public bool resizeTextHeight;
	public Vector2 drawableZone;
	public string text;

	protected abstract ANCHOR getAnchor();

	protected abstract void setInternalText(string text);

	public void setText(string _text)
	{
		text = _text;
		setInternalText(_text);
		updateScale();
	}
	
	/// <summary>
	/// Writes the given text to the component as a side effect. The result is the renderer's bounds
	/// width with an identity transform, in world units.
	/// </summary>
	protected float getWordLenghtInPixels(string text)
	{
		setInternalText(text);
		
		Vector3 dimensions = getLocalBounding();
		float wordLenghtInPixels = dimensions.x;
		
		return wordLenghtInPixels;
	}
	
	protected Vector3 getLocalBounding()
	{
		Quaternion oldRotation = transform.localRotation;
		Vector3 oldPosition = transform.localPosition;
		Vector3 oldScale = transform.localScale;
		Transform oldParent = transform.parent;
		// Detaching and resetting the transform keeps parent scale, rotation and position out of
		// the measured bounds.
		transform.parent = null;
		transform.rotation = Quaternion.identity;
		transform.position = Vector3.zero;
		transform.localScale = Vector3.one;
		Vector3 dimensions = GetComponent<Renderer>().bounds.size;
		// The parent is restored first so the saved local values apply relative to it again.
		transform.parent = oldParent;
		transform.localRotation = oldRotation;
		transform.localPosition = oldPosition;
		transform.localScale = oldScale;
		return dimensions;
	}

	void OnDrawGizmosSelected()
	{
		if(drawableZone.x != 0)
		{
			Vector3 maxDrawableZone = new Vector3(drawableZone.x, drawableZone.y, 0);
			
			Vector3 drawableOffset = Vector3.zero;
			
			ANCHOR anchor = getAnchor();
			switch(anchor)
			{
			case ANCHOR.UPPER_RIGHT:
			case ANCHOR.MIDDLE_RIGHT:
			case ANCHOR.LOWER_RIGHT:
				// Offsets are fractions of the zone size. A right anchor puts the box centre half
				// a width to the left.
				drawableOffset.x = -0.5f;
				break;
			case ANCHOR.UPPER_LEFT:
			case ANCHOR.MIDDLE_LEFT:
			case ANCHOR.LOWER_LEFT:
				drawableOffset.x = 0.5f;
				break;
			}
			if(anchor == ANCHOR.UPPER_RIGHT || anchor == ANCHOR.UPPER_CENTER || anchor == ANCHOR.UPPER_LEFT)
			{
				drawableOffset.y = -0.5f;
			}else if(anchor == ANCHOR.LOWER_RIGHT || anchor == ANCHOR.LOWER_CENTER || anchor == ANCHOR.LOWER_LEFT)
			{
				drawableOffset.y += 0.5f;
			}
			if( resizeTextWidth || resizeTextHeight )
			{
				transform.localScale = Vector3.one;
			}else
			{
				// When wrapping, height is unbounded, so the gizmo box is drawn very tall.
				maxDrawableZone.y = 100000f;
			}
			Gizmos.color = Color.red;
			Gizmos.matrix = GetComponent<Renderer>().localToWorldMatrix;
			// For example, a zone of (4, 2) with UPPER_LEFT gives offset (0.5, -0.5) and centre
			// (2, -1), so the box extends right and down from the anchor.
			Gizmos.DrawWireCube(Vector3.Scale(maxDrawableZone, drawableOffset), maxDrawableZone);
			Gizmos.matrix = Matrix4x4.identity;
			
			// The layout is also refreshed whenever the object is selected in the editor.
			updateScale();
		}
	}

	public enum ANCHOR
	{
		UPPER_LEFT,
			UPPER_CENTER,
			UPPER_RIGHT,
			MIDDLE_LEFT,
			MIDDLE_CENTER,
			MIDDLE_RIGHT,
			LOWER_LEFT,
			LOWER_CENTER,
			LOWER_RIGHT
	}
	
	public void updateScale()
	{
		if( drawableZone.x != 0 )
		{
			if( resizeTextWidth || resizeTextHeight )
			{
				setInternalText(text);
				Vector3 dimensions = getLocalBounding();
				// A factor of 1 means no change. A factor is only computed when the text exceeds
				// the zone, so text is shrunk and never enlarged.
				float fontWidth = 1f;
				float fontHeight = 1f;
				if(dimensions.x > drawableZone.x && resizeTextWidth)
				{
					if( dimensions.x != 0 )
					{
						// For example, a zone width of 4 and text width of 5 give 0.8.
						fontWidth = drawableZone.x/dimensions.x;
					}
				}
				if(dimensions.y > drawableZone.y && resizeTextHeight)
				{
					if( dimensions.y != 0 )
					{
						fontHeight = drawableZone.y/dimensions.y;
					}
				}
				if(keepAspectRatio && fontWidth != fontHeight)
				{
					// Uses the smaller factor on both axes; 0.8 and 1 both become 0.8.
					fontHeight = fontWidth = Math.Min(fontWidth, fontHeight);
				}
				transform.localScale = new Vector3(fontWidth, fontHeight, 0f);
			}else
			{
				// Only spaces split words; newlines already in the text are not treated as breaks.
				string[] wordsOriginal = text.Split(new char[]{' '});
				string output = string.Empty;
				string line = string.Empty;
				foreach(string currentWord in wordsOriginal)
				{
					// Each test measures the current line plus the next word, with a leading space
					// when the line is still empty.
					float wordLenghtInPixels = getWordLenghtInPixels(line+" "+currentWord);
					
					//Check if there is space for this word
					if(wordLenghtInPixels > drawableZone.x)
					{
						//If not skip line					
						output += line + "\n";
						line = currentWord;
					}else
					{
						//If yes write the word next to the others
						if(line == string.Empty)
						{
							line = currentWord;
						}else
						{
							line += " " + currentWord;
						}
					}
				}
				if(line != string.Empty)
				{
					// Every emitted line, including the last, ends with a newline.
					output += line + "\n";
				}
				setInternalText(output);
			}			
		}else
		{
			setInternalText(text);	
		}
	}

}
