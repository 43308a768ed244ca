/*
 * Keeps a serializable float range and a current value that SetValue clamps into it. Helpers set
 * the value randomly or by a fraction of the range.
 */
using UnityEngine;

[System.Serializable]
public class MinMax
{
	public float min;
		
	public float max;

	[HideInInspector]
	public float currentValue;

	public MinMax()
	{
		currentValue = min;
	}

	public void SetValue(float _newValue)
	{
		currentValue = Mathf.Clamp(_newValue, min, max);
	}

	public float SetPercentage(float _percentage)
	{
		_percentage = Mathf.Clamp(_percentage, 0.0f, 1.0f);

		currentValue = min + _percentage * (max-min);	
		
		return currentValue;
	}

	public float GetPercentage()
	{
		// Divides by max rather than by the span, so with min 2, max 10 and value 6 it returns
		// 0.6, not 0.5.
		return currentValue / max;
	}

	public float SetWithRandomValue()
	{
		SetValue(Random.Range(min, max));

		return currentValue;
	}
	
	public int SetWithRandomValueInt()
	{
		SetValue(Random.Range((int)min, (int)max));
		
		return (int) currentValue;
	}

	public override string ToString ()
	{
		return string.Format ("[MinMax: Value={0}]", currentValue);
	}
}
