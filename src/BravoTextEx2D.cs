/*
 * Implements BravoText's text, size, scale and colour hooks on the exSpriteFont on this
 * GameObject. Every hook gets the font through GetTextComponent, which looks it up once and caches
 * it. Text and scale setters call ForceUpdateMesh on the mesh filter's shared mesh so the change
 * is rebuilt at once. Size and offset both come from CalculateSize.
 */
using UnityEngine;
using DigitalVault.Utilities;

[RequireComponent(typeof(exSpriteFont))]
[AddComponentMenu("Bravo/Text/BravoText For ex2D")]
public class BravoTextEx2D : BravoText
{
	private exSpriteFont ex2dTextComponent;

	protected override void SetTextWithoutUpdateScale(string _newText)
	{
		GetTextComponent().text = _newText;
		GetTextComponent().ForceUpdateMesh(GetTextComponent().meshFilter.sharedMesh);
	}

	public override string GetText()
	{
		string textInside = GetTextComponent().text;
		return textInside;
	}

	protected override Vector2 GetSize()
	{
		float halfWidth;
		float halfDepth;
		float offsetX;
		float offsetY;
		float[] outTop;
		float[] outBottom;
		exSpriteFont textMesh = GetTextComponent();
		
		textMesh.CalculateSize(out outTop, out outBottom, out halfWidth, out halfDepth, out offsetX, out offsetY);
		// CalculateSize returns half extents, so they are doubled. For example, halfWidth 1.5 and
		// halfDepth 0.4 give (3, 0.8).
		Vector2 text2dSize = new Vector2(halfWidth*2, halfDepth*2);
		return text2dSize;
	}

	protected override Vector2 GetOffset()
	{
		float halfWidth;
		float halfDepth;
		float offsetX;
		float offsetY;
		float[] outTop;
		float[] outBottom;
		GetTextComponent().CalculateSize(out outTop, out outBottom, out halfWidth, out halfDepth, out offsetX, out offsetY);
		Vector2 text2dOffset = new Vector2(offsetX, offsetY);
		return text2dOffset;
	}

	protected override void SetScale(float _xscale, float _yscale)
	{
		GetTextComponent().scale = new Vector2(_xscale, _yscale);
		GetTextComponent().ForceUpdateMesh(GetTextComponent().meshFilter.sharedMesh);
	}

	public override Vector2 GetScale()
	{
		return GetTextComponent().scale;
	}

	protected override void ResetScale()
	{
		// Unlike SetScale, this does not call ForceUpdateMesh.
		GetTextComponent().scale = Vector2.one;
	}

	public override void SetMultiLine(bool _isMultiline)
	{
		multiline = _isMultiline;
		GetTextComponent().useMultiline = _isMultiline;
		//there is a problem when this method has been called, it modify the scale x
		if(_isMultiline)
		{
			// Turning multiline on sets the scale to the base class's maxScale; turning it off
			// leaves the scale as it is.
			GetTextComponent().scale = maxScale;
		}
	}

	public exSpriteFont GetTextComponent()
	{
		// The lazy lookup lets the hooks work even when they are called before this component has
		// set its own field.
		if(ex2dTextComponent == null)
		{
			ex2dTextComponent = GetComponent<exSpriteFont>();
		}
		return ex2dTextComponent;
	}

	protected override void ApplyColor()
	{
		// A colour with zero alpha is ignored, so the font keeps its current top and bottom
		// colours.
		if(textColor.a != 0)
		{
			GetTextComponent().topColor = textColor;
			GetTextComponent().botColor = textColor;
		}
	}
}
