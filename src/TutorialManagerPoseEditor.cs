/*
 * Removes the tutorial object at start unless the save data flags the player's first visit to the
 * pose editor.
 */
using UnityEngine;

public class TutorialManagerPoseEditor : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		if(!Blackboard.Instance.saveData.firsTimePoseEditor)
			Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
