/*
 * Two-option toggle backed by Blackboard.Instance.hardcodeDifficultyEnabled: true colours
 * option1's background with enableColor, false colours option2's. Awake applies the stored value,
 * and each touch down on the MeshButton flips the flag and swaps the colours.
 */
using UnityEngine;

public class ToggleDifficultyButton : MonoBehaviour {

	MeshButton button;
	public exSpriteBorder option1Background;
	public exSpriteBorder option2Background;
	public Color enableColor;
	public Color disabledColor;
	bool option1Enabled;

	void Awake()
	{
		// Touches only the backgrounds and the Blackboard, so it can run before button is fetched.
		// OnEnable, which follows Awake, needs button to be set.
		SetToggleState(Blackboard.Instance.hardcodeDifficultyEnabled);
		button = GetComponent<MeshButton>();
	}

	void OnEnable()
	{
		button.onTouchDown += ToggleClicked;
	}
	
	void OnDisable()
	{
		button.onTouchDown -= ToggleClicked;
	}

	/// <summary>
	/// Subscribed only while enabled. It writes the new state back to the Blackboard.
	/// </summary>
	private void ToggleClicked (InputManager.TouchCollision _collisionInfo)
	{
		if (option1Enabled)
		{
			option1Enabled = false;
			option1Background.color = disabledColor;
			option2Background.color = enableColor;
			Blackboard.Instance.hardcodeDifficultyEnabled = false;
		}
		else
		{
			option1Enabled = true;
			option1Background.color = enableColor;
			option2Background.color = disabledColor;
			Blackboard.Instance.hardcodeDifficultyEnabled = true;
		}
	}

	private void SetToggleState (bool _option1Enabled)
	{
		if (_option1Enabled)
		{
			option1Enabled = true;
			option1Background.color = enableColor;
			option2Background.color = disabledColor;
			Blackboard.Instance.hardcodeDifficultyEnabled = true;
		}
		else
		{
			option1Enabled = false;
			option1Background.color = disabledColor;
			option2Background.color = enableColor;
			Blackboard.Instance.hardcodeDifficultyEnabled = false;
		}
	}
}
