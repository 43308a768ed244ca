using UnityEngine;

/// <summary>
/// Used to load modules in the current scene. It requires a BoxCollider, standby for the colision of the player and then is used
/// to call GameDirector.LoadNextModule
/// </summary>
public class ModuleEnterTrigger : MonoBehaviour 
{
	private Module currentModule;
	private bool used;

	void Awake()
	{
		currentModule = transform.parent.GetComponent<Module>();

		if(currentModule == null)
		{
			Debug.LogError("The module: " + transform.parent.name + " must habe the script Module attached");
		}

	}
  
	void OnTriggerEnter(Collider _collider)
	{
		if(_collider.gameObject.CompareTag("Player") && ! used)
		{
			used = true;
			GameDirector.Instance.LoadNextModule(currentModule);		
		}
	}

	public void ForceTriggerEnter()
	{
		used = true;
		GameDirector.Instance.LoadNextModule(currentModule);
	}

	public void SetAsUsed()
	{
		used = true;
	}


	void OnDrawGizmos()
	{

		BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
		
		Gizmos.color = new Color(0, 1, 0, 0.3f);
		
		Gizmos.matrix = transform.localToWorldMatrix;
		
		Gizmos.DrawCube(boxCollider.center, boxCollider.size);
		
	}

	public void Reset()
	{
		used = false;
	}

}
