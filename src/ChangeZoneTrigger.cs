/*
 * A trigger volume inside a module: when a Player-tagged collider enters, it asks ModulesManager
 * to switch to newZone, passing its parent Module, the world position of _nextModulePosition, and
 * gameDirection.
 */
using UnityEngine;

public class ChangeZoneTrigger : MonoBehaviour
{
	public ModulesManager.ZONE newZone;
	public Transform _nextModulePosition;
    public Vector3 gameDirection;

	private Module module;
	
	void Awake()
	{
		// Needs a Module on the direct parent; without one an error is logged and ChangeZone later
		// receives null.
		module = transform.parent.GetComponent<Module>();
		
		if( module == null )
		{
			Debug.LogError("Change zone trigger must have a parent with Module script attached" );
		}
	}

	// Only trigger when collides with player
	void OnTriggerEnter( Collider _collider )
	{
		if (_collider.gameObject.CompareTag("Player"))
		{
			ModulesManager.Instance.ChangeZone(newZone, module, _nextModulePosition.position, gameDirection);			
		}
	}
}
