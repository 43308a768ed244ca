/*
 * Holds the game's quality level in a lazily created singleton that is kept across scene loads,
 * and persists the level in PlayerPrefs. Awake picks High for listed devices, listed GPUs or low
 * graphics memory, and Ultra otherwise. A saved setting then overrides that choice. ChangeQuality
 * and SetQuality update the level, notify onQualityChange subscribers and save.
 */
using UnityEngine;

public class QualitySettingsConfigurator : MonoBehaviour 
{
	public enum Quality
	{
		/// <summary>
		/// Numeric values differ from the declaration order: AndroidHigh is 2, between Medium 1 and
		/// High 3, and ChangeQuality steps by these numbers.
		/// </summary>
		Low = 0,
		AndroidHigh = 2,
		Medium = 1,
		High = 3,
		Extreme = 4,
		Ultra = 5
	}

	public delegate void QualityChange();

	[HideInInspector]
	public Quality currentQualitySetting;  	

	private static QualitySettingsConfigurator instance;
	
	public static QualitySettingsConfigurator Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject o = new GameObject();
				instance = o.AddComponent<QualitySettingsConfigurator>();
				DontDestroyOnLoad(o);
			}
			if(instance == null)
			{
				Debug.LogError("You must create a GameObject with QualitySettingsConfigurator script attached to the scene");
			}
			return instance;
		}
	}


	private QualityChange qualityChangeHandlers;

	public event QualityChange onQualityChange{
		add { qualityChangeHandlers += value; }
		remove { qualityChangeHandlers -= value; }
	}

	public static void Initialize()
	{
		instance = Instance;
	}

	void Awake() 
	{
		if((SystemInfo.graphicsDeviceName.Contains ("PowerVR SGX")) || (SystemInfo.deviceName.Contains ("MTK6589")) ||
		   (SystemInfo.deviceName.Contains ("MediaTek")) || (SystemInfo.deviceName.Contains ("Foxnovo")) || 
		   (SystemInfo.graphicsDeviceName.Contains("Mali-400 MP")))
		{
			currentQualitySetting = Quality.High; 
		}
		else
		{
			currentQualitySetting = Quality.Ultra; 
		}

		// Low graphics memory forces High, whatever the device check above chose.
		if(SystemInfo.graphicsMemorySize < 214)
		{
			currentQualitySetting = Quality.High; 
		}
	
		Debug.Log("graphics CurrentQuality " + currentQualitySetting.ToString());
	
		// Loading after detection lets a saved choice win over the detected level.
		LoadQualitySettings();
	}

	Quality DetectQuality()
	{
		Quality q = Quality.Ultra;

		q = Quality.Ultra;
		
		SaveQualitySettings(q);
	
		return q;
	}
	
	public void SetResolutionByQuality(bool _isMenu)
	{
	}
	
	public void ChangeQuality(bool _increase)
	{
	    if(_increase) 
		{
			// Steps by the numeric value, clamped to Ultra and Low. From Medium (1), increasing
			// gives AndroidHigh (2), and from Low, decreasing stays at Low.
			currentQualitySetting = currentQualitySetting+1;

			if(currentQualitySetting > Quality.Ultra)
			{
				currentQualitySetting = Quality.Ultra;
			}
		}
	    else 
		{
			currentQualitySetting = currentQualitySetting -1;
			
			if(currentQualitySetting == (Quality)(-1))
			{
				currentQualitySetting = Quality.Low;
			}
	    }

		// Handlers receive no arguments, and the new level is already in currentQualitySetting
		// when they run.
		if(qualityChangeHandlers != null)
		{
			qualityChangeHandlers();
		}
	
		SaveQualitySettings(currentQualitySetting);
	}

	public void SetQuality(Quality _q)
	{
		currentQualitySetting = _q;
		if(qualityChangeHandlers != null)
		{
			qualityChangeHandlers();
		}
		SaveQualitySettings(currentQualitySetting);
	}

	public bool isIpad()
	{
		return false;
	}

	public bool UseHdTextures()
	{
		bool result = false;

		if(Application.isEditor)
		{
			result = false;
		}

		return result;
	}

	void SaveQualitySettings(Quality _qualite)
	{
		// The level is stored by name. HasSetUpQuality marks that a value exists, since GetInt
		// returns 0 for a missing key.
		PlayerPrefs.SetString("QualitySettings", _qualite.ToString());
		PlayerPrefs.SetInt("HasSetUpQuality", 1);
		Debug.Log("Changed quality to: " + _qualite);
	}
	
	void LoadQualitySettings()
	{
		if (PlayerPrefs.GetInt("HasSetUpQuality") == 0)
		{
			//No previous settings saved
			return;
		}
		
		//Look for all values in _Quality. If the one with the same string as the one saved in PlayerPrefs is found, activate that _Quality setting.
		string saveString = PlayerPrefs.GetString("QualitySettings");
		// Matches the saved name against each enum value, so an unknown name leaves the detected
		// level unchanged.
		foreach (int i in System.Enum.GetValues(typeof(Quality)))
		{
			if (((Quality)i).ToString() == saveString)
			{	
				currentQualitySetting = (Quality)i;
				return;
			}
		}
	}	
}
