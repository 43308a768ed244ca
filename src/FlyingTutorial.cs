/*
 * Each frame, moves a UI marker to the robot's screen position and colours each activated trigger
 * zone green. Once every trigger in the list reports activated, the tutorial object deactivates
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyingTutorial : MonoBehaviour
{
	public GameObject triggererTutorial;
	public Transform robot;
	public Camera targetCamera;
	public RectTransform canvasRect;
	public List<TriggerZoneFlyingTutorial> triggers = new List<TriggerZoneFlyingTutorial>();

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
		PositionAnalyzer();
		UpdateTrigersState();
	}

	public void PositionAnalyzer()
	{
		// Screen points start at the bottom-left. Subtracting half the canvas size gives an offset
		// from the canvas centre, which fits a centre-anchored marker. For example, on a 1920x1080
		// canvas, a robot at screen point (960, 540) maps to (0, 0).
		Vector3 _sPos = targetCamera.WorldToScreenPoint(robot.position);
		RectTransform _rectTrans = triggererTutorial.GetComponent<RectTransform>();
		_rectTrans.GetComponent<RectTransform>().anchoredPosition = new Vector2((_sPos.x - canvasRect.sizeDelta.x * 0.5f), (_sPos.y - canvasRect.sizeDelta.y * 0.5f));
	}

	public void UpdateTrigersState()
	{
	
		for (int i = 0; i < triggers.Count; i++)
		{
			if (triggers[i].GetComponent<UnityEngine.UI.Image>() && triggers[i].activated)
			{
				triggers[i].GetComponent<UnityEngine.UI.Image>().color = Color.green;
			}
		}

		// An empty list gives 0 >= 0, so the tutorial turns off on the first frame.
		if (triggers.FindAll(x=> x.activated).Count >= triggers.Count)
		{
			gameObject.SetActive(false);
		}
	
	}
}
