/*
 * Reorients a module once it is enabled. Near a zone change it faces ModulesManager's special
 * final orientation; otherwise it gets a random yaw unless the tutorial shows. In hardcore mode,
 * Update keeps it spinning.
 */
using UnityEngine;

public class FlyModule : Module 
{


	public override void EnableModule(Module _previousModule, Vector3 _attachPosition, CORNER_TYPE _corner, bool _generateObstacles, Preset _noRandomPreset)
	{
		base.EnableModule(_previousModule, _attachPosition, _corner, _generateObstacles, _noRandomPreset);

		// With currentValue 10, the final orientation applies once totalModulesToChangeZone
		// reaches 9.
		if(GameDirector.totalModulesToChangeZone >= GameDirector.Instance.modulesToChangeZone.currentValue - 1)
		{
			Debug.LogWarning("RESTORE FORWARD DIRECTION: " + ModulesManager.specialFinalModuleOrientation + " Module: " + name + " " + GameDirector.totalModulesToChangeZone);
			transform.forward = ModulesManager.specialFinalModuleOrientation;
		}
		else if(! Blackboard.Instance.showTutorial)
		{
			transform.Rotate(new Vector3(0,Random.Range(0.0f, 360.0f),0));
		}
	}

	void Update()
	{
		if(GameDirector.Instance.lastModule != null 
			&& GameDirector.Instance.lastModule.transitionZone != ModulesManager.ZONE.ROOFS 
			&& GameMode.Instance.HardcoreMode && GameDirector.totalModulesToChangeZone > 0)
		{
			// At timeScale 1 this turns 1.5 degrees per frame, so at 60 frames per second it turns
			// 90 degrees per second.
			transform.Rotate(Vector3.up * 1.5f * Time.timeScale);
		}
	}
}
