/*
 * Displays an upgrade's charges as a row of sprites. Initialize either hides the slots beyond the
 * unlocked maximum or marks them locked with their required rank. It then paints the first
 * _charges unlocked slots filled and the rest empty. UpdateCharges adds or removes charges from
 * the top of the filled run, rejecting changes that would leave 0..maxCharges. EnableEffect and
 * DisableEffect swap texture and color.
 */
using UnityEngine;

public class RefillFillableElements : MonoBehaviour
{


	public exSprite[] charges;
	public BravoText[] requiredRankTexts;
	public Color enabledColor;
	public Color disabledColor;
	public Color notAvailibleColor;
	public bool showNotAvailibles;
	public Texture2D textureIfEmpty;
	public Texture2D textureIfFilled;

	private int availibleCharges;
	private int maxCharges;
	private RunbotSaveGame.ROBOT_UPGRADES upgradeType;

	private TweenConfig enableTweenConfig = new TweenConfig().scale (Vector3.one * 1.2f);
	private TweenConfig disableTweenConfig = new TweenConfig().scale (Vector3.one * .8f);

	void Awake ()
	{
		enableTweenConfig.loopType = LoopType.PingPong;
		enableTweenConfig.setIterations (2);
		disableTweenConfig.loopType = LoopType.PingPong;
		disableTweenConfig.setIterations (2);
	}

	public void Initialize (int _maxCharges, int _charges, RunbotSaveGame.ROBOT_UPGRADES _upgradeType)
	{
		availibleCharges = _charges;
		maxCharges = _maxCharges;

		// Locked slots run from _maxCharges up to the sprite count; requiredRankTexts must be at
		// least as long, and the level queried is the slot index plus one.
		for (int i = _maxCharges; i < charges.Length; i++) {
			if (!showNotAvailibles) {
				charges [i].gameObject.SetActive (false);
			} else {
				charges [i].color = notAvailibleColor;
				int rankRequired = Blackboard.Instance.GetComponent<RobotUpgradesDefinition> ().GetAttributeInfo (_upgradeType, (i + 1)).rankRequired;
				requiredRankTexts [i].SetText ("RK " + rankRequired);
			}
		}


		for (int i = 0; i < maxCharges; i++) {
			if (i < _charges) {
				EnableEffect (charges [i]);
			} else {
				DisableEffect (charges [i]);
			}

			// Rank labels are hidden only for unlocked slots.
			requiredRankTexts [i].gameObject.SetActive (false);
		}


	}

	public void UpdateCharges (int _quantity)
	{
		// Out-of-range changes are dropped whole: with 2 of 3 filled, +2 is ignored rather than
		// clamped.
		if (availibleCharges + _quantity > maxCharges || availibleCharges + _quantity < 0) {
			return;
		}
		if (_quantity > 0) {
			for (int i = availibleCharges; i < availibleCharges + _quantity; i++) {
				
				EnableEffect (charges [i]);
			}
		} else if (_quantity < 0) {
			// Removal walks down from the highest filled slot: with 3 charges and -2, slots 2 and
			// 1 are emptied and slot 0 stays filled.
			for (int i = availibleCharges - 1; i > availibleCharges - 1 + (_quantity); i--) {
				DisableEffect (charges [i]);
			}
		}

		availibleCharges += _quantity;
	}

	/// <summary>
	/// With an atlas the sprite is looked up by the texture's name; without one the renderer's
	/// material texture is replaced. The color is set either way, even with no texture configured.
	/// </summary>
	private void EnableEffect (exSprite _charge)
	{
		if (textureIfFilled != null) {
			if (_charge.atlas != null) {
				_charge.SetSprite (_charge.atlas, _charge.atlas.GetIndexByName (textureIfFilled.name));
			} else {
				_charge.GetComponent<Renderer> ().material.mainTexture = textureIfFilled;
			}
		}
		_charge.color = enabledColor;
	}

	private void DisableEffect (exSprite _charge)
	{
		if (textureIfEmpty != null) {
			if (_charge.atlas != null) {
				_charge.SetSprite (_charge.atlas, _charge.atlas.GetIndexByName (textureIfEmpty.name));
			} else {
				_charge.GetComponent<Renderer> ().material.mainTexture = textureIfEmpty;
			}
		}
		_charge.color = disabledColor;
	}
}
