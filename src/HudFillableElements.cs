/*
 * Shows a row of charge sprites, re-coloring and re-texturing each one as filled or empty with a
 * short ping-pong scale tween. Initialize sets the maximum and current counts and must run before
 * UpdateCharges. UpdateCharges touches only the sprites between the old and new count, then stores
 * the new count.
 */
using UnityEngine;

public class HudFillableElements : MonoBehaviour {

	public exSprite[] charges;
	public Color enabledColor; 
	public Color disabledColor; 
	public Color notAvailibleColor;
	public bool showNotAvailibles;
	public Texture2D textureIfEmpty;
	public Texture2D textureIfFilled;
	
	private int availibleCharges;
	private int maxCharges;
	
	private TweenConfig enableTweenConfig = new TweenConfig().scale(Vector3.one*1.2f, false);
	private TweenConfig disableTweenConfig = new TweenConfig().scale(Vector3.one*0.8f, false);
	

	void Awake()
	{
		// Two ping-pong iterations make each tween grow or shrink and then return once. The
		// effects reset scale to one first, so a restarted tween begins from rest.
		enableTweenConfig.loopType = LoopType.PingPong;
		enableTweenConfig.setIterations(2);

		disableTweenConfig.loopType = LoopType.PingPong;
		disableTweenConfig.setIterations(2);
	}

	public void Initialize(int _maxCharges, int _charges)
	{
		availibleCharges = _charges;
		maxCharges = _maxCharges;
		
		for(int i = _maxCharges; i<charges.Length; i++)
		{
			if(!showNotAvailibles)
				charges[i].gameObject.SetActive(false);
			else
				charges[i].color = notAvailibleColor;
		}
			
		for(int i = 0; i < maxCharges; i++)
		{
			if(i<_charges)
				EnableEffect(charges[i]);
			else
				DisableEffect(charges[i]);
		}
	}
	
	//Actualizar la cantidad de cargas, _quantity puede ser positivo o negativo
	public void UpdateCharges(int _quantity)
	{
		// A change that would go above the maximum or below zero is dropped rather than clamped.
		// For example, 3 of 5 plus 3 does nothing.
		if(availibleCharges+_quantity > maxCharges || availibleCharges+_quantity < 0)
			return;

		if(_quantity > 0)
		{
			for(int i = availibleCharges; i<availibleCharges+_quantity; i++)
			{
				EnableEffect(charges[i]);
			}
		}
		else if (_quantity < 0)
		{
			// Walks down from the last filled index. With 4 filled and a change of -2, it empties
			// indices 3 and 2, leaving 2.
			for(int i = availibleCharges-1; i>availibleCharges-1+_quantity; i--)
			{
				DisableEffect(charges[i]);
			}
		}
		
		availibleCharges += _quantity;
	}

	private void EnableEffect(exSprite _charge)
	{
		if(textureIfEmpty != null)
		{
			_charge.SetSprite(_charge.atlas, _charge.atlas.GetIndexByName(textureIfFilled.name));
		}

		_charge.color = enabledColor; 
		_charge.transform.localScale = Vector3.one;
		Go.to(_charge.transform, 0.2f, enableTweenConfig);
	}
	
	private void DisableEffect(exSprite _charge)
	{
		if(textureIfEmpty != null)
		{
			_charge.SetSprite(_charge.atlas, _charge.atlas.GetIndexByName(textureIfEmpty.name));
		}
		
		_charge.color = disabledColor; 
		_charge.transform.localScale = Vector3.one;
		Go.to(_charge.transform, 0.2f, disableTweenConfig);
	}



}
