/*
 * Applies a graphics preset for the current quality tier held by the QualitySettingsConfigurator
 * singleton. Each preset sets Unity's quality level and the global shader LOD cap, turns the
 * bloom, colour-grading and sun-shaft components on this GameObject on or off, and switches fog
 * off. Awake logs device details in debug builds, caches the singleton and applies the preset
 * once. OnEnable and OnDisable then subscribe to and unsubscribe from onQualityChange, so later
 * tier changes apply the preset again.
 */
using UnityEngine;

public class QualityAutoConfig : MonoBehaviour {
	
	private QualitySettingsConfigurator qualitySettingConfigurator;
	
	void Awake()
	{
		if( Debug.isDebugBuild )
		{
			Debug.Log("deviceName: " + SystemInfo.deviceName);
			Debug.Log("deviceModel: " + SystemInfo.deviceModel);
			Debug.Log("graphicsDeviceName: " + SystemInfo.graphicsDeviceName);
			Debug.Log("graphicsDeviceID " + SystemInfo.graphicsDeviceID);
			Debug.Log("graphicsMemorySize " + SystemInfo.graphicsMemorySize);
			Debug.Log("graphicsPixelFillrate " + SystemInfo.graphicsPixelFillrate);
			Debug.Log("graphicsShaderLevel " + SystemInfo.graphicsShaderLevel);
			Debug.Log("graphicsDeviceVendorID " + SystemInfo.graphicsDeviceVendorID);
			Debug.Log("graphicsDeviceVendor " + SystemInfo.graphicsDeviceVendor);
		}

		// Unity runs Awake before OnEnable on the same component, so this cache is filled before
		// OnEnable subscribes through it.
		qualitySettingConfigurator = QualitySettingsConfigurator.Instance;
		ChangeQuality();
	}
	
	void OnEnable()
	{
		qualitySettingConfigurator.onQualityChange += QualitySettingChanged;
	}
	
	void OnDisable()
	{
		// Unsubscribing keeps the long-lived singleton from calling into a disabled or destroyed
		// component.
		qualitySettingConfigurator.onQualityChange -= QualitySettingChanged;
	}
	
	void QualitySettingChanged()
	{
		ChangeQuality();
	}
	
	//Change enabled state
	private void ChangeQuality()
	{
		// Any of these may be absent from the GameObject; EnablePostProcess skips the missing
		// ones.
		MobileBloom bloom = GetComponent<MobileBloom>();
		Color3Grading color3Grading = GetComponent<Color3Grading>();
		SunShafts sunShafts = GetComponent<SunShafts>();

		QualitySettingsConfigurator.Quality currentQualitySetting = QualitySettingsConfigurator.Instance.currentQualitySetting;

		Debug.Log( "FPSQualityAutoSetting ChangeQuality to " + currentQualitySetting.ToString() );

		// Fog ends up off for every tier. An enum value that matches no case reaches default and
		// leaves every setting as it was.
		switch( currentQualitySetting )
		{
			case QualitySettingsConfigurator.Quality.Low:
				QualitySettings.SetQualityLevel( 2 );
				// Shader.globalMaximumLOD drops SubShaders whose LOD is above the cap, so 400
				// filters out heavier ones, while int.MaxValue removes the limit.
				Shader.globalMaximumLOD = 400;
				EnablePostProcess( bloom, false );
				EnablePostProcess( color3Grading, false );
				EnablePostProcess( sunShafts, false );
				RenderSettings.fog = false;
				break;
			case QualitySettingsConfigurator.Quality.AndroidHigh:
				QualitySettings.SetQualityLevel( 3 );
				Shader.globalMaximumLOD = int.MaxValue;
				EnablePostProcess( bloom, true );
				EnablePostProcess( color3Grading, true );
				EnablePostProcess( sunShafts, false );
				RenderSettings.fog = false;
				break;
			case QualitySettingsConfigurator.Quality.Medium:
				QualitySettings.SetQualityLevel( 2 );
				Shader.globalMaximumLOD = 400;
				EnablePostProcess( bloom, false );
				EnablePostProcess( color3Grading, true );
				EnablePostProcess( sunShafts, false );
				// This comes after SetQualityLevel because applying a level overwrites
				// antiAliasing with that level's own value. Only Medium forces it to 0.
				QualitySettings.antiAliasing = 0;
				RenderSettings.fog = false;
				break;
			case QualitySettingsConfigurator.Quality.High:
				QualitySettings.SetQualityLevel( 3 );
				Shader.globalMaximumLOD = int.MaxValue;
				EnablePostProcess( bloom, false );
				EnablePostProcess( color3Grading, false );
				EnablePostProcess( sunShafts, false );
				RenderSettings.fog = false;
				break;
			case QualitySettingsConfigurator.Quality.Extreme:
				QualitySettings.SetQualityLevel( 3 );
				Shader.globalMaximumLOD = int.MaxValue;
				EnablePostProcess( bloom, true );
				EnablePostProcess( color3Grading, true );
				EnablePostProcess( sunShafts, false );
				RenderSettings.fog = false;
				break;
			case QualitySettingsConfigurator.Quality.Ultra:
				QualitySettings.SetQualityLevel( 4 );
				Shader.globalMaximumLOD = int.MaxValue;
				EnablePostProcess( bloom, true );
				EnablePostProcess( color3Grading, true );
				EnablePostProcess( sunShafts, true );
				RenderSettings.fog = false;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// The parameter is MonoBehaviour so any of the three effect types fits, and a null reference
	/// means the component was not found.
	/// </summary>
	private void EnablePostProcess( MonoBehaviour postProcess, bool enable )
	{
		if ( postProcess != null )
		{
			postProcess.enabled = enable;
		}
	}
}
