/*
 * Tracks one mission's progress through a series of difficulty levels, each with its own target,
 * reward and skip cost. A single running total, currentQuantity, drives everything:
 * GetCurrentDifficulty derives the level from it, and the quantity, progress and completion
 * getters read it relative to that level. IncreaseValue and SetCurrentQuantity move the total.
 * When a level's target is reached the mission fires MissionUnlockedEvent and, if that level has a
 * reward, locks until ApplyReward pays it out. State is restored with _Initialize and written back
 * into BravoMissionManager's SavedData under missionUniqueId.
 */
using UnityEngine;
using System.Collections.Generic;

/*! @brief Utility class to manage diferents informations in the game. This class is used to decide when is completed according to __difficulty__ and __level__.
 */
public class BravoMission : ScriptableObject
{
    #region MEMBERS

    /// <summary>
    /// Key into the manager's saved missions dictionary, so it must be unique and stay the same
    /// between saves.
    /// </summary>
    public string missionUniqueId = "";
    public string titleKey = "";
    public string descriptionKey = "";

    /// <summary>
    /// One target per difficulty level; its length is the level count returned by GetMaxDifficulty
    /// and the size the reward and skip-cost arrays are kept at.
    /// </summary>
    public float[] targetQuantities;
    public Reward[] rewards;
    public int[] skipCost;

    /// <summary>
    /// When true each level's target is compared with the whole running total; when false a level
    /// only counts what exceeds the sum of the earlier levels' targets.
    /// </summary>
    public bool accumulable = false;
    /// <summary>
    /// When false the total is saved only on the call that unlocks a level.
    /// </summary>
    public bool persistent = true;

    public bool enabled = true;

    [SerializeField]
    public List<BravoMission> missionDependencies = new List<BravoMission>();

    public GLOBAL_DIFFICULTY category;

    /** @enum GLOBAL_DIFFICULTY
	 * @brief Set the depth of mission. Can be editted in the inspector.
	 */
    public enum GLOBAL_DIFFICULTY
    {
        BASIC,
        NORMAL,
        ADVANCED
    }

    public delegate void MissionUnlockedHandler(BravoMission _mission);

    public event MissionUnlockedHandler MissionUnlockedEvent;

    private float cachedProgress;

    public bool isAchievement = false;

    /// <summary>
    /// Level whose reward is waiting to be claimed, or -1 when none is; while it is set,
    /// IncreaseValue refuses new progress.
    /// </summary>
    private int lockedDifficulty = -1;
    /// <summary>
    /// Running total across all levels; per-level quantities are derived from it.
    /// </summary>
    private float currentQuantity = 0;

    private string customTextValue = "";

    #endregion

    #region CONSTRUCTORS

    /*! @fn BravoMission()
	 * @brief Constructor with params.
     * @param [in] targetQuantities The quantities types. The number of mission difficulties too.
     * @param [in] titleKey The title to be localized
     * @param [in] descriptionKey The description to be localized
     * @param [in] category The category of the mission
	 * @return BravoMission
	 */
    public static BravoMission _Constructor(string _id, string _titleKey, string _descriptionKey, GLOBAL_DIFFICULTY _category, params float[] _targetQuantities)
    {
        // ScriptableObject instances must come from CreateInstance rather than new.
        BravoMission _bravoMission = ScriptableObject.CreateInstance<BravoMission>();
        _bravoMission.missionUniqueId = _id;
        _bravoMission.titleKey = _titleKey;
        _bravoMission.descriptionKey = _descriptionKey;
        _bravoMission.targetQuantities = _targetQuantities;
        // Reward and skip-cost arrays match the number of targets; reward entries start null, so
        // LockMission will not lock a level until a reward is assigned.
        _bravoMission.rewards = new Reward[_targetQuantities.Length];
        _bravoMission.skipCost = new int[_targetQuantities.Length];
        _bravoMission.category = _category;

        // A fresh MissionData gives the starting total and lock state in place of loaded values.
        _bravoMission._Initialize(new BravoMissionsDataModel.MissionData ());

		return _bravoMission;
    }
    #endregion

    #region METHODS


    #region Editors Utils

    /*! @fn ResizeArrays(int _size)
	 * @brief Resizes targetQuantities rewards ArrayÂ´s and removes extra elements.
     * @param [in] _size number of elements (dificulities).
	 * @return void
	 */
    public void ResizeArrays(int _size)
    {
        // create an old references
        float[] _tempTargetQuantities = new float[targetQuantities.Length];
        // Copies are taken first because the fields are replaced below. Existing entries are kept
        // up to the new size; growing from 3 to 5 keeps the first three targets and costs, leaves
        // the two new ones at 0 and gives the two new reward slots fresh Reward objects.
        targetQuantities.CopyTo(_tempTargetQuantities, 0);

        Reward[] _tempRewards = new Reward[rewards.Length];
        rewards.CopyTo(_tempRewards, 0);

        // resize the array
        targetQuantities = new float[_size];
        rewards = new Reward[_size];

        // update target quantities array
        for (int i = 0; i < Mathf.Min(_tempTargetQuantities.Length, _size); i++)
        {
            targetQuantities[i] = _tempTargetQuantities[i];
        }

        // set new value if the array its smaller than the new size so its need to create a new element. It can still have null values
        for (int i = 0; i < _size; i++)
        {
            // Slots past the old length get a new Reward; earlier slots keep the old reference,
            // which may be null.
            if (i > _tempRewards.Length - 1)
                rewards[i] = new Reward();
            else
                rewards[i] = _tempRewards[i];
        }

        _tempTargetQuantities = null;
        _tempRewards = null;



        // Skip costs are copied the same way, and new slots stay 0.
        float[] _tempSkipCost = new float[skipCost.Length];
        skipCost.CopyTo(_tempSkipCost, 0);

        skipCost = new int[_size];

        for (int i = 0; i < Mathf.Min(_tempSkipCost.Length, _size); i++)
        {

            skipCost[i] = (int)_tempSkipCost[i];
            Debug.Log ("current cost:" + skipCost[i]);
        }

        _tempSkipCost = null;

        _tempTargetQuantities = null;
        _tempRewards = null;


    }
    #endregion


    #region LOGIC

    /// <summary>
    /// Restores the total and the locked level from saved data; a lockedLevel of -1 means no reward
    /// is pending.
    /// </summary>
    public void _Initialize(BravoMissionsDataModel.MissionData _missionData)
    {
        currentQuantity = _missionData.currentValue;
        lockedDifficulty = _missionData.lockedLevel;
    }

    /*! @fn IncreaseValue(float value)
	 * @brief Sets current value of the mission when the quantity passes the targetQuantity the mission looks completed until the player reward at home screen.
     * @param [in] _value that will increment the current value
	 * @return bool true if the value was increased and false if the player tried increase value when the mission was locked or completed.
	 */
    public bool IncreaseValue(float _value)
    {
        // A completed, disabled or locked mission, or a non-positive amount, leaves the total
        // unchanged and returns false.
        if (IsCompleted())
            return false;

        if (!IsEnabled())
            return false;

        if (IsLocked())
            return false;

		if (_value <= 0)
			return false;

        SetCurrentQuantity(currentQuantity + _value);

        return true;
    }

    /*! @fn SetCurrentQuantity(float _quantity)
	 * @brief Sets current value of the mission when the quantity passes the targetQuantity the mission looks completed until the player reward at home screen.
     * @param [in] _quantity the new current value
	 * @return void
	 */
    public void SetCurrentQuantity(float _quantity)
    {
        // The level is read before the total changes, so the check below asks whether the level
        // being worked on has just been reached.
        int prevDifficulty = GetCurrentDifficulty();
        currentQuantity = _quantity;

        // Only the saved value is floored at zero; currentQuantity keeps the value as given.
        if (_quantity < 0)
            _quantity = 0;

        bool unlockedEvent = false;
        if (GetCurrentQuantity(prevDifficulty) >= GetTargetQuantity(prevDifficulty))
        {
            // Reaching the last level's target unlocks and locks nothing; the mission then simply
            // reads as completed.
            if (prevDifficulty != GetMaxDifficulty() - 1)
            {
				if (BravoMissionManager.Instance.debugMode)
				{
                Debug.Log("<color=green>---------Mission unlocked!: " + missionUniqueId + " Quantity: " + currentQuantity + " Next Level: " + GetCurrentDifficulty() + " Max Level: " + GetMaxDifficulty() + "</color>");

				}
				if (MissionUnlockedEvent != null)
                    MissionUnlockedEvent(this);

                unlockedEvent = true;

                // May call back into SetCurrentQuantity with the total that completes the level;
                // that total is then the one saved below.
                LockMission(prevDifficulty);
                _quantity = currentQuantity;
            }
        }

        if(persistent || unlockedEvent)
            UpdateSavedValue(_quantity);
    }

    /// <summary>
    /// Duplicates are ignored; every dependency gates IsEnabled.
    /// </summary>
    public void AddDependence(BravoMission _dependence)
    {
        if (!missionDependencies.Contains(_dependence))
            missionDependencies.Add(_dependence);
    }

    public void SetCustomTextValue(string _textValue)
    {
        customTextValue = _textValue;
    }

    /*! @fn the mission is considered complete when GetCurrentQuantity()>=currentQuantity and IsEnabled()==true. The last difficulty of the mission does not have any reward. So the user will be able to edit the current quantity whenever he wants, however the mission will never be marked as completed.
	 * @brief When mission is locked GetCurrentQuantity return max value so its complete.
	 * @return boolean if mission are completed.
	 */
    public bool IsCompleted()
    {
        // Reaching a level's target moves the current level up, so this turns false again until
        // the next target is met; at the last level it stays true because GetCurrentDifficulty
        // never goes past it. The manager's allCompleted flag forces true regardless.
        return (GetCurrentQuantity() >= targetQuantities[GetCurrentDifficulty()] && IsEnabled()) || BravoMissionManager.Instance.allCompleted;
    }

    public bool IsCompleted(int _difficulty)
    {
        _difficulty = ClampDifficulty(_difficulty);

        return (GetCurrentQuantity(_difficulty) >= targetQuantities[_difficulty] && IsEnabled()) || BravoMissionManager.Instance.allCompleted;
    }

    public bool IsCompletedInLastGame()
    {
        return BravoMissionManager.Instance.MissionWasCompletedInLastGame(this);
    }


    /// <summary>
    /// An empty list or null entries count as satisfied; the first dependency not complete at
    /// _level ends the loop with false.
    /// </summary>
    public bool AreDependenciesCompleted(int _level = 0)
    {
        bool _areMissionDependenciesCompleted = true;

        foreach (BravoMission _mission in missionDependencies)
        {
            if (_mission == null)
                continue;

            if (!_mission.IsCompleted(_level))
            {
                _areMissionDependenciesCompleted = false;
                break;
            }
        }

        return _areMissionDependenciesCompleted;
    }

    public bool IsEnabled()
    {
        bool _enabled = enabled;

        // Dependencies are always checked at their first level.
        _enabled &= AreDependenciesCompleted(0);


        return _enabled;
    }


    private void LockMission(int _difficulty)
    {
        // Only missions that are not achievements and have a reward for the level get locked;
        // others carry on at once with lockedDifficulty -1.
        if (!isAchievement && GetRewardAt(_difficulty) != null)
        {
            lockedDifficulty = _difficulty;
			// Writes the lock straight into saved data, once UpdateSavedValue has made the entry
			// for missionUniqueId if there was none yet.
			UpdateSavedValue(currentQuantity);
			BravoMissionManager.Instance.SavedData.missions[missionUniqueId].lockedLevel = lockedDifficulty;
            // The total that completes the level: its own target when accumulable, else the sum of
            // the targets up to and including it.
            SetCurrentQuantity((accumulable ? 0 : GetAccumulatedQuantity(_difficulty)) + GetTargetQuantity(_difficulty));
        }
        else // is an achievement or non existing reward
        {
            lockedDifficulty = -1;
        }
    }

    /*! @fn IsLocked()
	 * @brief When mission is locked should not set current values until the user reward at home screen.
	 * @return boolean if mission is locked.
	 */
    private bool IsLocked()
    {
        return lockedDifficulty != -1;
    }

    public float GetProgress()
    {
        // Unclamped ratio for the current level; non-accumulable targets {10, 20, 30} with a total
        // of 25 give level 1, quantity 25 - 10 = 15 and progress 0.75.
        return GetCurrentQuantity() / targetQuantities[GetCurrentDifficulty()];
    }

    public float GetProgress(int _difficulty)
    {
        _difficulty = ClampDifficulty(_difficulty);

        // Clamped to 0..1, so levels already passed read 1 and later levels read 0.
        return Mathf.Clamp01(GetCurrentQuantity(_difficulty) / targetQuantities[_difficulty]);
    }

    public float GetProgressBeforePlaying()
    {
        return cachedProgress;
    }

    public float GetOverallProgress()
    {
        // Mean of the clamped per-level progress; in the example above it is (1 + 0.75 + 0) / 3,
        // about 0.58.
        float _value = 0;
        for (int i = 0; i < GetMaxDifficulty(); i++)
        {
            _value += GetProgress(i);
        }

        return _value / GetMaxDifficulty();
    }

	public float GetAccumulatedQuantity(int _difficulty)
	{
		_difficulty = ClampDifficulty (_difficulty);

		// Sum of the targets before _difficulty; for {10, 20, 30} and level 2 this is 30, the
		// amount a non-accumulable mission must pass before level 2 starts counting.
		float _accumulatedQuantity = 0;

		for (int i = 0; i < _difficulty; i++)
		{
			_accumulatedQuantity += targetQuantities [i];
		}

		return _accumulatedQuantity;
	}

    public float GetCurrentQuantity()
    {
        return GetCurrentQuantity(GetCurrentDifficulty());
    }

	private float GetCurrentQuantity(int _difficulty)
	{
		float _value = 0;

		if (accumulable)
		{
			_value =  currentQuantity;
		}
		else
		{
			float _accumulated = GetAccumulatedQuantity (_difficulty);
			_value = currentQuantity - _accumulated;
		}

		return _value;
	}

	/// <summary>
	/// Without an argument this returns the raw running total, not a sum of targets.
	/// </summary>
	public float GetAccumulatedQuantity()
	{
		return currentQuantity;
	}

    public float GetTargetQuantity()
    {
        return targetQuantities[GetCurrentDifficulty()];
    }

    public float GetTargetQuantity(int _difficulty)
    {
        _difficulty = ClampDifficulty(_difficulty);

        return targetQuantities[_difficulty];
    }

    public Reward GetReward()
    {
        // The reward paid is for the level just finished, one below the current one; at level 0 an
        // error is logged and the level 0 reward is returned.
        int _difficulty = GetCurrentDifficulty();

        // Avoid give negative reward, when players complete their mission the level pass to next difficulty but if the current level its the last one
        // we need take to the last reward at a default index.
        if (_difficulty == 0)
        {
            Debug.LogError("[ERROR] You can not obtain reward for an mission that is in difficulty = 0. At least must be 1 for the mission: " + missionUniqueId);
        }
        else if (_difficulty != GetMaxDifficulty())
        {
            _difficulty = _difficulty - 1;
        }

        return GetRewardAt(_difficulty);
    }

	public BravoMission.Reward GetRewardAt(int _index)
    {
        _index = Mathf.Clamp(_index, 0, GetMaxDifficulty());

        return rewards[_index];
    }

    public void ApplyReward()
    {
        // Pays the pending level's reward through its type, then clears the lock, in saved data
        // too, so progress can resume; with no lock, -1 is clamped to reward 0.
        GetRewardAt(lockedDifficulty).type.GiveReward(this);
        lockedDifficulty = -1;
        BravoMissionManager.Instance.SavedData.missions[missionUniqueId].lockedLevel = lockedDifficulty;
    }

    /*! @fn GetSkipCost()
	 * @return float
	 */
    public float GetSkipCost()
    {
        // Cost to skip the level now being worked on.
        int _difficulty = GetCurrentDifficulty();
        return GetSkipCostAt(_difficulty);
    }

    /*! @fn GetSkipCostAt(int _index)
	 * @param [in] int _index
	 * @return float
	 */
    public float GetSkipCostAt(int _index)
    {
        _index = Mathf.Clamp(_index, 0, GetMaxDifficulty());

        return skipCost[_index];
    }

    public int GetMaxDifficulty()
    {
        return targetQuantities.Length;
    }

    public int GetCurrentDifficulty()
    {
        int _difficulty = 0;
        _difficulty = 0;

        // The level is the first whose target is not yet met. Non-accumulable {10, 20, 30} with a
        // total of 70 passes 70 ≥ 10, 60 ≥ 20 and 40 ≥ 30, so the loop ends at 3 and is clamped to
        // 2, the last level. Accumulable with a total of 25 compares 25 with each target directly
        // and stops at 2.
        for (; _difficulty < GetMaxDifficulty(); _difficulty++)
        {
            if (!accumulable)
            {
                if (currentQuantity - GetAccumulatedQuantity(_difficulty) < targetQuantities[_difficulty])
                    break;

            }
            else
            {
                if (currentQuantity < targetQuantities[_difficulty])
                    break;
            }
        }

        _difficulty = Mathf.Clamp(_difficulty, 0, GetMaxDifficulty() - 1);

        return _difficulty;
    }

    private int ClampDifficulty(int _difficulty)
    {
        _difficulty = Mathf.Clamp(_difficulty, 0, GetMaxDifficulty() - 1);

        return _difficulty;
    }


    public string GetDescription(string _localisedDescription)
    {
        return GetDescription(_localisedDescription, GetCurrentDifficulty());
    }

    public string GetDescription(string _localisedDescription, int _difficulty)
    {
        _difficulty = ClampDifficulty(_difficulty);

        float _targetQty = GetTargetQuantity(_difficulty);
        // Negative targets are shown as 0.
        if (_targetQty <= 0)
            _targetQty = 0;

        string _quantityString = _targetQty.ToString();

        // Text set through SetCustomTextValue replaces the number.
        if (!string.IsNullOrEmpty(customTextValue))
        {
            _quantityString = customTextValue;
        }

        // The manager's quantity tag in the localized text is replaced; text without the tag comes
        // back unchanged.
        if (_localisedDescription.Contains(BravoMissionManager.Instance.quantityLocalizationTag))
        {
            _localisedDescription = _localisedDescription.Replace(BravoMissionManager.Instance.quantityLocalizationTag, _quantityString);
        }

        return _localisedDescription;
    }
    #endregion

    #region UTILS

    /*! @fn ToString()
	 * @brief Use it for debugging.
	 * @return Formatted string with class info.
	 */
    public override string ToString()
    {
        return string.Format("[BravoMission] {0} Title: {1} Desc: {2} Difficulty: {3} Target: {4} {5}%", missionUniqueId, titleKey, descriptionKey, GetCurrentDifficulty(), GetTargetQuantity(), (GetProgress() * 100));
    }

    public string GetFormattedProgress(int _level = 0)
    {
        return string.Format("{0}%", GetProgress(_level) * 100);
    }

    [System.Serializable]
    public class Reward
    {
		public int quantity = 0;
		public BravoAbstractReward type = null;
    }
    #endregion

    #region INTERNAL

	public void CacheValuesBeforePlaying()
    {
        // Stores the current progress so GetProgressBeforePlaying can be compared with it after a
        // round.
        cachedProgress = GetProgress();
    }

	public void UpdateSavedValue(float _newValue)
	{
		BravoMissionsDataModel _data = BravoMissionManager.Instance.SavedData;

		// Nothing is saved before the manager holds data; the first save of a mission creates its
		// entry.
		if (_data == null)
			return;

		if (!_data.missions.ContainsKey(missionUniqueId))
		{
			_data.missions.Add (missionUniqueId, new BravoMissionsDataModel.MissionData());
		}

		_data.missions[missionUniqueId].currentValue = _newValue;
	}

	#endregion
	#endregion

}
