using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BravoMissionManager : MonoBehaviour
{
    #region delegates

    public delegate void MissionUnlockedHandler(BravoMission _mission);

    #endregion

    #region events

    public event MissionUnlockedHandler MissionUnlockedEvent;

    #endregion

    #region variables

    public bool debugMode = false;
    public bool allCompleted = false;
    public int missions = 0;
    public string quantityLocalizationTag = "[QUANTITY]";
    [HideInInspector]
    public string path; 
    [HideInInspector]
    public string missionsEditorPath;
    private static BravoMissionManager instance;
    public Dictionary<string, BravoMission> instantiatedMissions = new Dictionary<string, BravoMission>();
    [SerializeField]
    public List<string> missionsIds = new List<string>();
    private List<BravoMission> latestCompletedMissions = new List<BravoMission>();
    private readonly string FILE_NAME = "Missions";
    [HideInInspector]
    public int selectedMissionIndex = -1;

    #endregion

    #region properties

    public BravoMissionsDataModel SavedData { get; private set; }

    public static BravoMissionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(BravoMissionManager)) as BravoMissionManager;
                if (instance == null)
                {
                    var prefab = Resources.Load("BravoMissionManager");
                    if (prefab == null)
                        Debug.LogError("[ERROR] BravoMissionManager must exist in a Resources folder");
                    else
                        instance = (Instantiate(prefab) as GameObject).GetComponent<BravoMissionManager>();
                }
            }
            return instance;
        }
    }

    public string this[int i]
    {
        get { return missionsIds[i]; }
        private set { missionsIds[i] = value; }
    }

    #endregion

    #region inherited

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        var store = new DataStore<BravoMissionsDataModel>();
        SavedData = store.Retrieve(FILE_NAME);
        if (SavedData == null || SavedData.assignedMissions == null)
        {
            SavedData = new BravoMissionsDataModel();
            store.Store(SavedData, FILE_NAME);
        }

        if (missions > 0)
        {
            if (SavedData.assignedMissions == null || (SavedData.assignedMissions != null && SavedData.assignedMissions.Length != missions))
                SavedData.assignedMissions = new string[missions];
        }

        if (allCompleted)
        {
            if (!Debug.isDebugBuild)
                allCompleted = false;
        }


        Initialize();
        if (Debug.isDebugBuild && debugMode)
        {
            DebugMissionCount();
            DebugMissionRewardsQuantity();
        }
    }

    void OnDestroy()
    {
        instance = null;
        foreach (KeyValuePair<string,BravoMission> dependunt in instantiatedMissions)
        {
            dependunt.Value.missionDependencies.RemoveAll(item => item == null);
        }
    }

    void OnApplicationQuit()
    {
        if (SavedData == null)
        {
            Debug.LogError("[MISSIONS] SavedData can not be null");
            return;
        }
        var store = new DataStore<BravoMissionsDataModel>();
        store.Store(SavedData, FILE_NAME);
    }

    void OnApplicationPause(bool _paused)
    {
        if (!_paused)
            return;
        if (SavedData == null)
        {
            Debug.LogError("[MISSIONS] SavedData can not be null");
            return;
        }
        var store = new DataStore<BravoMissionsDataModel>();
        store.Store(SavedData, FILE_NAME);
    }

    #endregion

    #region public methods
    private void Initialize()
    {
        if (instantiatedMissions.Count == 0)
        {
            var missionsNotInstantiated = Resources.LoadAll(path);
            if (missionsNotInstantiated.Length == 0)
            {
                Debug.LogError("There are any missions deffined at path: " + path);
            }
            foreach (var item in missionsNotInstantiated)
            {
                BravoMission mission = item as BravoMission;
                InitializeMission(mission);
            }

            if (!HasAssignedMissions())
            {
                InitializeMissionsByFirstTime();
            }
            
        }
        if (SavedData.assignedMissions.Length > 0)
        {
            foreach (var item in SavedData.assignedMissions)
            {
                if (!string.IsNullOrEmpty(item))
                    Get(item).enabled = true;
            }
        }
    }

    public void InitializeOnPlayStart()
    {
        latestCompletedMissions.Clear();
        if (SavedData != null)
        {
            foreach (var item in SavedData.assignedMissions)
            {
                if (string.IsNullOrEmpty(item))
                    continue;
                BravoMission m = Get(item);
                if (!m.persistent)
                {
                    Reset(m.name);
                }
                if(!m.isAchievement){
                    m.CacheValuesBeforePlaying();
                }
            }
        }
    }

    public bool IncreaseValue(string _id, float _valueToAdd)
    {
        bool completedDifficulty = false;
        BravoMission m = Get(_id);
        if (m != null)
        {
            completedDifficulty = m.IncreaseValue(_valueToAdd);
        }
        return completedDifficulty;
    }

    public BravoMission Create(string _id, string _titleKey, string _descriptionKey, BravoMission.GLOBAL_DIFFICULTY _category, params float[] _targetQuantities)
    {
#if UNITY_EDITOR
        if (instantiatedMissions.ContainsKey(_id))
        {
            Debug.LogError("You are creating an achievement that already exists: " + _id + " delete it before");
            return null;
        }
        BravoMission mission = BravoMission._Constructor(_id, _titleKey, _descriptionKey, _category, _targetQuantities);
        missionsIds.Add(mission.missionUniqueId);
        if (Application.isPlaying)
        {
            InitializeMission(mission);
        }
        if (debugMode)
        {
            Debug.Log("Mission added: " + mission.ToString());
        }
        return mission;
#endif
        return null;
    }

    public BravoMission Get(string _id)
    {
        if (string.IsNullOrEmpty(_id))
        {
            Debug.LogError("[ERROR] You can not seach an achievement with null or empty string _id");
            return null;
        }

        if (Application.isPlaying)
        {
            if (instantiatedMissions.Count == 0)
            {
                Debug.LogError("[ERROR] You must call Initialize() method before this and you need at least one Achievement added before calling this method");
                return null;
            }
            if (!instantiatedMissions.ContainsKey(_id))
            {
                Debug.LogError("[ERROR] Achievement: " + _id + " not found in the collection of instantiated Missions");
                return null;
            }
            return instantiatedMissions[_id];
        }
        else
        {
            return Resources.Load(GetMissionResourcesPath(_id)) as BravoMission;
        }
    }

    public void Reset(string _mission)
    {
        var m = Get(_mission);
        if (!m.IsCompleted())
        {
            int difficulty = m.GetCurrentDifficulty();
            float quantity = 0;
            if (difficulty >= 1)
            {
                difficulty--;
                quantity = (m.accumulable ? 0 : m.GetAccumulatedQuantity(difficulty)) + m.GetTargetQuantity(difficulty);
            }
            m.SetCurrentQuantity(quantity);
        }
    }


    public List<BravoMission> GetListByCategory(BravoMission.GLOBAL_DIFFICULTY _category, params string[] _missionsToIgnore)
    {
        var list = new List<BravoMission>();
        foreach (var item in instantiatedMissions)
        {
            var m = item.Value;
            bool ignore = false;
            if (_missionsToIgnore != null && _missionsToIgnore.Length > 0)
            {
                for (int i = 0; i < _missionsToIgnore.Length; i++)
                {
                    if (_missionsToIgnore[i] == item.Key)
                    {
                        ignore = true;
                        break;
                    }
                }
            }
            if (m.category <= _category && !ignore)
                list.Add(m);
        }
        return list;
    }

    public List<BravoMission> GetRandomListByCategory(BravoMission.GLOBAL_DIFFICULTY _category, params string[] _missionsToIgnore)
    {
        var randomized = GetListByCategory(_category, _missionsToIgnore);
        var rnd = new System.Random();
        int n = randomized.Count;
        // Knuth shuffle algorithm
        while (n > 1)
        {
            n--;
            int k = rnd.Next(n + 1);
            var value = randomized[k];
            randomized[k] = randomized[n];
            randomized[n] = value;
        }
        return randomized;
    }

    public bool IsSomeMissionCompleted()
    {
        return latestCompletedMissions.Count > 0;
    }


    public void ForceClearCompletedMissions()
    {
        latestCompletedMissions.Clear();
    }

    public BravoMission[] GetLatestCompletedMissions()
    {
        return latestCompletedMissions.ToArray();
    }

    public bool MissionWasCompletedInLastGame(BravoMission _mission)
    {
        return latestCompletedMissions.Contains(_mission);
    }

    #endregion

    #region private methods

    private void InitializeMissionsByFirstTime()
    {
        var randMissions = GetRandomListByCategory(BravoMission.GLOBAL_DIFFICULTY.BASIC);
        if (randMissions.Count == 0)
        {
            Debug.LogError("No missions found for first time Initialization. Check if you have enough missions with a global difficulty: BASIC");
            return;
        }
        for (int i = 0; i < missions && i < randMissions.Count; i++)
        {
            AssignMission(randMissions[i], i);
        }
        var store = new DataStore<BravoMissionsDataModel>();
        store.Store(SavedData, FILE_NAME);
    }

    public bool HasAssignedMissions()
    {
        bool hasAssignedMissions = false;
        if (SavedData.assignedMissions != null)
        {
            for (int i = 0; i < SavedData.assignedMissions.Length; i++)
            {
                if (!string.IsNullOrEmpty(SavedData.assignedMissions[i]))
                {
                    hasAssignedMissions = true;
                    break;
                }
            }
        }
        return hasAssignedMissions;
    }

    public BravoMission GetAssignedMissions(int _index)
    {
        if (_index >= SavedData.assignedMissions.Length)
        {
            Debug.LogError("[ERROR] _index must be < than: " + SavedData.assignedMissions.Length + " to get that mission");
            return null;
        }
        return Get(SavedData.assignedMissions[_index]);
    }

    public BravoMission GetNewAssignedMission(BravoMission.GLOBAL_DIFFICULTY _maxCategory, int _indexToReplace)
    {
        BravoMission targetMission = null;
        string[] missionsToIgnore = new string[] { };
        List<BravoMission> randomMissions = GetRandomListByCategory(_maxCategory, GetNotAssignableMissions());
        int minWeigth = int.MaxValue;
        for (int i = 0; i < randomMissions.Count; i++)
        {
            var item = randomMissions[i];
            int slot = Array.IndexOf(SavedData.assignedMissions, item.missionUniqueId);
            if ((slot == -1 || slot == _indexToReplace) && GetMissionWeight(item.missionUniqueId) < minWeigth)
            {
                minWeigth = GetMissionWeight(item.missionUniqueId);
                targetMission = item;
            }
        }
        AssignMission(targetMission, _indexToReplace);
        return targetMission;
    }

    /// <summary>
    /// Defines a weight based on quantity of times an mission is assigned
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    private int GetMissionWeight(string _id)
    {
        return SavedData.missions[_id].timesAssigned;
    }

    private void AssignMission(BravoMission _mission, int _index)
    {
        SavedData.assignedMissions[_index] = _mission.missionUniqueId;
        _mission.enabled = true;
        UpdateMissionHistory(_mission.missionUniqueId);
    }

    private string[] GetNotAssignableMissions()
    {
        var notAssignableMissions = new List<string>();
        foreach (var item in instantiatedMissions)
        {
            if (item.Value.isAchievement)
            {
                notAssignableMissions.Add(item.Key);
            }
            else if(!item.Value.AreDependenciesCompleted())
            {
                notAssignableMissions.Add(item.Key);
            }
        }
        return notAssignableMissions.ToArray();
    }
    
    private void InitializeMission(BravoMission _mission)
    {

        if (!SavedData.missions.ContainsKey(_mission.missionUniqueId))
        {
            _mission.UpdateSavedValue(0);
        }

        _mission._Initialize(SavedData.missions[_mission.missionUniqueId]);
        _mission.MissionUnlockedEvent += MissionCompletedHandler;
        instantiatedMissions.Add(_mission.missionUniqueId, _mission);
    }

    private void UpdateMissionHistory(string _id)
    {
        SavedData.missions[_id].timesAssigned++;
    }

    private void MissionCompletedHandler(BravoMission _mission)
    {
        if (!latestCompletedMissions.Contains(_mission))
        {
            latestCompletedMissions.Add(_mission);
        }
        if (MissionUnlockedEvent != null)
        {
            MissionUnlockedEvent(_mission);
        }
    }

    public string GetMissionCompletePath(string _id)
    {
        if (!Directory.Exists(missionsEditorPath))
        {
            Directory.CreateDirectory(missionsEditorPath);
        }
        string path = missionsEditorPath + _id + ".asset";
        return path;
    }

    public string GetMissionResourcesPath(string _id)
    {
        string path = "Missions/" + _id;
        return path;
    }

    private void DebugMissionCount()
    {
        int number = 0;
        foreach (var item in instantiatedMissions)
        {
            number += item.Value.GetMaxDifficulty();
        }
        Debug.Log("[DEBUG] Number of missions:  " + number);
    }

    private void DebugMissionRewardsQuantity()
    {
        Dictionary<string, int> result = new Dictionary<string, int>();
        foreach (var item in instantiatedMissions)
        {
            for (int i = 0; i < item.Value.GetMaxDifficulty() - 1; i++)
            {
                string type = item.Value.GetRewardAt(i).type.ToString();
                if (!result.ContainsKey(type))
                    result.Add(type, 0);
                result[type] += item.Value.GetRewardAt(i).quantity;
            }

        }
        foreach (var item in result)
        {
            Debug.Log(item.Key + "  " + item.Value);
        }
    }

    #endregion
}
