/*
 * Disables the listed Behaviours when the current quality tier reaches deactivateOn. The test is
 * inclusive and compares the enum's underlying values: with higherThan it matches that tier and
 * every higher one, otherwise that tier and every lower one. The check runs in Awake and on each
 * onQualityChange event. It only ever disables, so the components stay off even if the tier later
 * moves out of range.
 */
using UnityEngine;

public class QualitySettingsDeactivateComponent : MonoBehaviour {
	public QualitySettingsConfigurator.Quality deactivateOn;
	public bool higherThan;
	public Behaviour[] componentsToDeactivate;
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

	private void ChangeQuality()
	{
		if(higherThan)
		{
			if(QualitySettingsConfigurator.Instance.currentQualitySetting >= deactivateOn)
			{
				foreach(Behaviour go in componentsToDeactivate)
				{
					// A null entry in componentsToDeactivate would throw here and stop the loop
					// part-way.
					go.enabled = false;
				}
			}
		}
		else
		{
			if(QualitySettingsConfigurator.Instance.currentQualitySetting <= deactivateOn)
			{
				foreach(Behaviour go in componentsToDeactivate)
				{
					go.enabled = false;
				}
			}
		}
		
	}
	
	void QualitySettingChanged()
	{
		ChangeQuality();
	}
}
