/// <summary>
/// Class where each device input (touch or simulated) is wrapped
/// </summary>
using UnityEngine;

public class DeviceInput {
	public enum Phase {
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
		Inactive

	}
	public int fingerId;
	public Vector2 position;
	public Vector2 deltaPosition;
	/// <summary>
	/// Starts Inactive, so a new input never matches Moved and cannot drive the camera until its
	/// phase is set.
	/// </summary>
	public Phase phase = Phase.Inactive;
	
}
