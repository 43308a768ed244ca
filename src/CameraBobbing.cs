/*
 * Bobs its object up and down while bobbing is on: the camera while the robot runs, or a police car
 * once it has pulled up. The sway is added on top of wherever other scripts put the object, each
 * frame replacing the previous frame's sway, and is taken away when bobbing stops or the component
 * is disabled.
 */
using UnityEngine;

public class CameraBobbing : MonoBehaviour
{
	public bool bobbing = true;
	/// <summary>
	/// Height of the sway, in units, above and below the rest position.
	/// </summary>
	public float amplitude = 0.03f;
	/// <summary>
	/// Full swings per second.
	/// </summary>
	public float frequency = 2f;

	private Vector3 appliedOffset = Vector3.zero;
	private float phase;

	void LateUpdate()
	{
		Vector3 offset = Vector3.zero;

		if (bobbing)
		{
			phase += Time.deltaTime * frequency * 2f * Mathf.PI;
			if (phase > 2f * Mathf.PI)
			{
				phase -= 2f * Mathf.PI;
			}
			offset = Vector3.up * (Mathf.Sin(phase) * amplitude);
		}
		else
		{
			phase = 0f;
		}

		transform.localPosition += offset - appliedOffset;
		appliedOffset = offset;
	}

	void OnDisable()
	{
		transform.localPosition -= appliedOffset;
		appliedOffset = Vector3.zero;
		phase = 0f;
	}
}
