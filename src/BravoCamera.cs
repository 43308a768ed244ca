/*
 * Base of the game's follow cameras: keeps how smoothly the camera follows, which the game changes
 * for a moment (a revive snaps the camera with a high value) and then restores. The lower the value,
 * the more the camera lags; subclasses use it as the rate of their follow interpolation.
 */
using UnityEngine;

public class BravoCamera : MonoBehaviour
{
	public float smooth = 8f;
}
