/*
 * Closing the informer reopens BoxReward's info popup with a forced refresh, then hides this
 * object.
 */
using UnityEngine;

public class LevelUpInformer : MonoBehaviour {
		
		public void CloseInformer()
		{
			BoxReward.instance.popUpInfo.Open(true);
			gameObject.SetActive(false);
		}
}
