/*
 * On enable, keeps the object active only when enable equals Blackboard's demoVersion.
 */
using UnityEngine;

public class ToggleInDemo : MonoBehaviour 
{
	public bool enable;

	void OnEnable()
	{
		if (Blackboard.Instance.demoVersion)
		{
			gameObject.SetActive(enable);
		}
		else
		{
			gameObject.SetActive(!enable);
		}
	}
}
