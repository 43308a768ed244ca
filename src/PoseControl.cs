/*
 * Loads a starting pose onto the joints and reports the session to analytics. First run always
 * uses the first stored pose and later runs use a random one. Time is summed every frame and sent
 * when the object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PoseControl : MonoBehaviour
{
	public StorePositionBase positionDefault;

	public List<CC_Control> cc_Controls;

	[HideInInspector]
	public List<StorePositions> positionStore;
	[HideInInspector]
	public int index;

	double time;

	void Awake()
	{
		positionStore = positionDefault.storePositions;
	}

	void Start()
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Picture:Start");
		if (Blackboard.Instance.saveData.firsTimePoseEditor)
		{
			StoreUtils.LoadStorePos(positionDefault.storePositions[0], cc_Controls);
		}
		else
		{
			// With integers, Random.Range excludes the upper bound, so any stored pose can be
			// chosen and the index stays in range.
			int i = Random.Range(0, positionDefault.storePositions.Count);
			StoreUtils.LoadStorePos(positionDefault.storePositions[i], cc_Controls);
		}
	}

	void Update()
	{
		time += Time.deltaTime;
	}

	void OnDestroy(){
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Picture:End:" + time);
	}
}
