/*
 * On the first Player entry only, tells TutorialManager to call methodName after delay seconds;
 * used blocks every later entry.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
	public string methodName;
	public float delay;
	bool used;

	void OnTriggerEnter(Collider _collier)
	{
		if(_collier.CompareTag("Player") && !used)
		{
			used = true;
			TutorialManager.Instance.Invoke( methodName, delay );
		}
	}
}
