/*
 * Holds the settings that LoadServerData stores and reloads through DataStore, each with a default
 * that applies until other values are stored. The public fields carry the values that JsonFx
 * serializes. Each property mirrors one field and is marked JsonIgnore, so the value is not
 * written a second time. Private helpers read a property name by reflection and convert strings to
 * numbers and booleans.
 */
using UnityEngine;
using System.Reflection;
using System;

using JsonFx.Json;

public class ServerDataSave
{
	public int versionNumber = 1;
	public bool useServerData = true;
	public int v2AppId = 0;

    public string migrationSkinReward = String.Empty;
    public int migrationHardReward = 10;

	public int batteryCellsCoinsMultiplier = 1;
	public int powerCoresCoinsMultiplier = 1;
	public float powerCoresProbabilityMultiplier = 1;
    
    public float energyLossModifier = 1;
    public float intersitialOpenTime = 3f;

	public bool enableAds = false;
    public bool enableAndroidAds = false;
    public bool showMigration = false;
    public bool forceMigration = false;

    public float energyLossOnObstacleHitMin = 3;
    public float energyLossOnObstacleHitMax = 8;
	public float serverObstacleHitDifficultyMultiplier = 2;

	public float serverExperienceMuliplier = 1;

	public bool tapJoyEnabled = false;

	public float chartBoostAdsWeight = 1;



	
	/// <summary>
	/// The setters are private, so outside code can only read through these properties; the fields
	/// themselves stay public and writable.
	/// </summary>
	[JsonIgnore]
	public int VersionNumberProperty { get { return versionNumber; } private set { versionNumber = value; } }
	[JsonIgnore]
	public bool UseServerDataProperty { get { return useServerData; } private set { useServerData = value; } }
	[JsonIgnore]
	public bool EnableAdsProperty { get { return enableAds; } private set { enableAds = value; } }
    [JsonIgnore]
    public bool EnableAndroidAdsProperty { get { return enableAndroidAds; } private set { enableAndroidAds = value; } }
	[JsonIgnore]
	public int BatteryCellsCoinsMultiplierProperty { get { return batteryCellsCoinsMultiplier; } private set { batteryCellsCoinsMultiplier = value; } }
	[JsonIgnore]
	public int PowerCoresCoinsMultiplierProperty { get { return powerCoresCoinsMultiplier; } private set { powerCoresCoinsMultiplier = value; } }
	[JsonIgnore]
	public float PowerCoresProbabilityMultiplierProperty { get { return powerCoresProbabilityMultiplier; } private set { powerCoresProbabilityMultiplier = value; } }
	[JsonIgnore]
	public float EnergyLossModifierProperty { get { return energyLossModifier; } private set { energyLossModifier = value; } }
    [JsonIgnore]
    public float IntersitialOpenTimeProperty { get { return intersitialOpenTime; } private set { intersitialOpenTime = value; } }
    [JsonIgnore]
	public float EnergyLossOnObstacleHitMinProperty { get { return energyLossOnObstacleHitMin; } private set { energyLossOnObstacleHitMin = value; } }
	[JsonIgnore]
	public float EnergyLossOnObstacleHitMaxProperty { get { return energyLossOnObstacleHitMax; } private set { energyLossOnObstacleHitMax = value; } }
	[JsonIgnore]
	public float ServerObstacleHitDifficultyMultiplierProperty { get { return serverObstacleHitDifficultyMultiplier; } private set { serverObstacleHitDifficultyMultiplier = value; } }
	[JsonIgnore]
	public float ServerExperienceMuliplierProperty { get { return serverExperienceMuliplier; } private set { serverExperienceMuliplier = value; } }
	[JsonIgnore]
	public bool TapJoyEnabledProperty { get { return tapJoyEnabled; } private set { tapJoyEnabled = value; } }
	[JsonIgnore]
	public float ChartboostAdsWeightProperty { get { return chartBoostAdsWeight; } private set { chartBoostAdsWeight = value; } }



	/// <summary>
	/// Returns the name of the first public property that reflection reports for the static type T,
	/// without reading the item argument. A type with no public properties makes the index throw
	/// IndexOutOfRangeException.
	/// </summary>
	string GetName<T>(T item) where T : class
    {
        System.Type itemType = typeof(T);
        PropertyInfo[] pis = itemType.GetProperties();
        return pis[0].Name;
    }

    /// <summary>
    /// float.Parse uses the current culture, so the decimal separator in the string must match it.
    /// Malformed text throws FormatException, and null throws ArgumentNullException.
    /// </summary>
    private float StringToFloat(string _stringToConvert)
    {
        return float.Parse(_stringToConvert);
    }

    /// <summary>
    /// Throws FormatException on non-integer text and OverflowException outside the int range, for
    /// example on 3000000000.
    /// </summary>
    private int StringToInt(string _stringToConvert)
    {
        return int.Parse(_stringToConvert);
    }

    /// <summary>
    /// bool.Parse accepts True or False in any letter case, with surrounding white space allowed;
    /// any other text throws FormatException.
    /// </summary>
    private bool StringToBool(string _stringToConvert)
    {
        return bool.Parse(_stringToConvert);
    }
}
