/*
 * Small maths helpers: the decimal part of a number, the full 0..360 angle from one direction to
 * another around an axis, and the side of a direction relative to another.
 */
using UnityEngine;

public static class BravoMaths
{
	/// <summary>
	/// The part after the decimal point, with the number's sign: 2.75 gives 0.75, -1.25 gives -0.25.
	/// </summary>
	public static float GetFloatDecimalPart(float _value)
	{
		return _value - (int)_value;
	}

	/// <summary>
	/// The angle in degrees, from 0 up to (not including) 360, by which _from turns around _axis to
	/// point along _to. With the axis Vector3.forward, from Vector3.right: up is 90, left 180,
	/// down 270.
	/// </summary>
	public static float ContAngle(Vector3 _from, Vector3 _to, Vector3 _axis)
	{
		float angle = Vector3.Angle(_from, _to);

		if (Vector3.Dot(Vector3.Cross(_from, _to), _axis) < 0f)
		{
			angle = 360f - angle;
		}

		if (angle >= 360f)
		{
			angle = 0f;
		}

		return angle;
	}

	/// <summary>
	/// On which side of _fwd _targetDir lies, seen along _up: 1 when turning _fwd toward _targetDir
	/// goes around _up the positive way, -1 the other way, 0 when they are parallel.
	/// </summary>
	public static float AngleDir(Vector3 _fwd, Vector3 _targetDir, Vector3 _up)
	{
		Vector3 perpendicular = Vector3.Cross(_fwd, _targetDir);
		float direction = Vector3.Dot(perpendicular, _up);

		if (direction > 0f)
		{
			return 1f;
		}
		else if (direction < 0f)
		{
			return -1f;
		}

		return 0f;
	}
}
