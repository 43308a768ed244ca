/*
 * The device's touches as DeviceInputs, read once a frame from UnityEngine.Input. Touches always
 * has MAX_TOUCHES entries; those past TouchCount are Inactive.
 */
using UnityEngine;

public static class InputHandler
{
	public const int MAX_TOUCHES = 10;

	private static DeviceInput[] touches = CreateTouches();
	private static int touchCount;
	private static int lastFrame = -1;

	public static int TouchCount
	{
		get
		{
			Refresh();
			return touchCount;
		}
	}

	public static DeviceInput[] Touches
	{
		get
		{
			Refresh();
			return touches;
		}
	}

	private static DeviceInput[] CreateTouches()
	{
		DeviceInput[] created = new DeviceInput[MAX_TOUCHES];
		for (int i = 0; i < created.Length; i++)
		{
			created[i] = new DeviceInput();
		}
		return created;
	}

	/// <summary>
	/// Reads the input once per frame; later reads in the same frame see the same touches.
	/// </summary>
	private static void Refresh()
	{
		if (lastFrame == Time.frameCount)
		{
			return;
		}
		lastFrame = Time.frameCount;

		touchCount = 0;

		Touch[] deviceTouches = Input.touches;
		for (int i = 0; i < deviceTouches.Length && touchCount < MAX_TOUCHES; i++)
		{
			DeviceInput input = touches[touchCount];
			input.fingerId = deviceTouches[i].fingerId;
			input.position = deviceTouches[i].position;
			input.deltaPosition = deviceTouches[i].deltaPosition;
			input.phase = ToPhase(deviceTouches[i].phase);
			touchCount++;
		}

		for (int i = touchCount; i < touches.Length; i++)
		{
			touches[i].deltaPosition = Vector2.zero;
			touches[i].phase = DeviceInput.Phase.Inactive;
		}
	}

	private static DeviceInput.Phase ToPhase(TouchPhase _phase)
	{
		switch (_phase)
		{
			case TouchPhase.Began:
				return DeviceInput.Phase.Began;
			case TouchPhase.Moved:
				return DeviceInput.Phase.Moved;
			case TouchPhase.Stationary:
				return DeviceInput.Phase.Stationary;
			case TouchPhase.Ended:
				return DeviceInput.Phase.Ended;
			default:
				return DeviceInput.Phase.Canceled;
		}
	}
}
