/*
 * Deactivates its own GameObject when the quality tier is at or above deactivateOn (higherThan) or
 * at or below it. The check runs in Awake and on every quality change. Deactivating fires
 * OnDisable, which unsubscribes, so a deactivated object no longer hears changes and is never
 * switched back on here.
 */
using UnityEngine;

public class QualitySettingsDeactivateObject : MonoBehaviour {
	
	public QualitySettingsConfigurator.Quality deactivateOn;
	public bool higherThan;
	private QualitySettingsConfigurator qualitySettingConfigurator;
	
	void Awake()
	{
		qualitySettingConfigurator = QualitySettingsConfigurator.Instance;
		ChangeQuality();
	}

	void OnEnable()
	{
		qualitySettingConfigurator.onQualityChange += QualitySettingChanged;
	}
	
	void OnDisable()
	{
		qualitySettingConfigurator.onQualityChange -= QualitySettingChanged;
	}

	void QualitySettingChanged()
	{
		ChangeQuality();
	}
	
	private void ChangeQuality()
	{
		if(higherThan)
		{
			if(QualitySettingsConfigurator.Instance.currentQualitySetting >= deactivateOn)
			{
				gameObject.SetActive( false );
			}
		}
		else
		{
			if(QualitySettingsConfigurator.Instance.currentQualitySetting <= deactivateOn)
			{
				gameObject.SetActive( false );
			}
		}
		
	}
}
