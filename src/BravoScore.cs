/*
 * Tracks one score, identified by an enum value, as a running Value that AddOrSubstractValue
 * changes and reports to subscribers. The score is compared with the original value and points
 * given at construction. Subclasses supply the rules that turn a value into points and medals. The
 * optional multiplier scales current points only; OriginalPoints is never multiplied.
 */
using System;

public abstract class BravoScore<E> where E : struct, IConvertible, IComparable, IFormattable
{		
	public enum MeasureTypeEnum
	{
		TIME,
		DISTANCE,
		UNIT,
		NONE
	}

	public enum MedalTypes
	{
		GOLD,
		SILVER,
		BRONZE,
		NONE
	}

	public delegate void ScoreChangeHandler(BravoScore<E> _bravoScore);

	private ScoreChangeHandler listeners;

	public event ScoreChangeHandler OnScoreChange
	{
		add
		{
			listeners += value;
		}
		remove
		{
			listeners -= value;
		}
	}

	/// <summary>
	/// The five-argument constructor runs first with 0 points, then this body replaces
	/// OriginalPoints with the points the subclass computes from the original value.
	/// </summary>
	public BravoScore(E _type, MeasureTypeEnum _measureType, float _originalValue, bool _highestIsBetter) : this(_type, _measureType, _originalValue, 0, _highestIsBetter)
	{
		OriginalPoints = CalculateScorePoints(_originalValue);
	}

	public BravoScore(E _type, MeasureTypeEnum _measureType, float _originalValue, int _originalPoints, bool _highestIsBetter)
	{
		// The generic constraints allow any struct, such as int, so this runtime check is what
		// enforces an enum type.
		if (!typeof(E).IsEnum)
		{
			throw new ArgumentException("E must be an enumerated type");
		}
		
		ScoreType = _type;
		MeasureType = _measureType;
		OriginalValue = _originalValue;
		OriginalPoints = _originalPoints;
		
		Value = 0f;
		Multiplier = 1;
		HighestIsBetter = _highestIsBetter;
		// GetMedal is abstract and runs here before any subclass constructor body, so subclass
		// fields it reads still hold defaults; HighestIsBetter is already set.
		OriginalMedal = GetMedal(OriginalValue);
	}

	public E ScoreType { get; private set; }
	public MeasureTypeEnum MeasureType { get; private set; }
	public float Value { get; private set; }
	public float OriginalValue { get; private set; }
	public int OriginalPoints { get; private set; }
	public int Multiplier { get; private set; }
	public bool HighestIsBetter { get; private set; }
	public MedalTypes OriginalMedal { get; private set; }

	public void SetMultiplier(int _multiplier)
	{
		if(_multiplier <= 0)
		{ 
			UnityEngine.Debug.LogError("Multiplier can not be <= 0");
			return;
		}
		
		Multiplier = _multiplier;
	}

	public bool IsNewRecord(bool _affectMultiplier = false)
	{
		bool isNewRecord = false;
		
		int oldPoints = OriginalPoints;
		int currentPoints = GetPoints(_affectMultiplier);
		
		// Strictly greater, so equal points are not a record. Example: original 100, current 50
		// points, multiplier 3 with _affectMultiplier true gives 150 > 100.
		isNewRecord = currentPoints > oldPoints;
		
		return isNewRecord;
	}

	public void AddOrSubstractValue(float _quantity)
	{
		Value += _quantity;
		
		// The delegate is null when nobody has subscribed.
		if(listeners != null)
		{
			listeners(this);
		}
	}

	public int GetPoints(bool _affectMultiplier) 
	{
		int value = CalculateScorePoints(Value);
		if (_affectMultiplier)
		{
			value *= Multiplier;
		}
		return value;
	}

	protected abstract int CalculateScorePoints(float _value);
	public abstract MedalTypes GetMedal(float _value);
	
	public override string ToString()
	{
		return string.Format("[BravoScore: ScoreType={0}, Value={1}, Points={2}, Multiplier=x{3}]", ScoreType, Value, CalculateScorePoints(Value), Multiplier);
	}

	/// <summary>
	/// The enum name serves as the key under which BravoScoreSystem stores this score.
	/// </summary>
	public string GetKey()
	{
		return ScoreType.ToString();
	}

	public MedalTypes GetCurrentMedal()
	{
		return GetMedal(Value);
	}
}
