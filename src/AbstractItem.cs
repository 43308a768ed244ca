/*
 * Base for items that set themselves up for a named module and hide only when the same module asks
 * them to; outside play mode, Disable destroys the object instead.
 */
using UnityEngine;

public abstract class AbstractItem : MonoBehaviour {

	protected string currentModule;

	virtual public void Disable (string _moule) {

		if (Application.isPlaying) {

			if (_moule == currentModule) {
				gameObject.SetActive (false);		
			}
		} else {		
			DestroyImmediate (gameObject);		
		}

	}

	public abstract void Initialize (string _currentModule);
}
