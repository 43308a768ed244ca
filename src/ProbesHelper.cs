/*
 * Places this object each frame at the player's position plus the horizontal offset between the
 * current module and its matching entry in modules. Entries are matched by moduleId. With no
 * current module the position is left unchanged.
 */
using UnityEngine;

public class ProbesHelper : MonoBehaviour
{
	Transform myTransform;
	Transform playerTransform;
	public Transform[] modules;

	// Use this for initialization
	void Start()
	{
		// An object tagged Player must exist when Start runs.
		playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
		myTransform = transform;
    }
	
    // Update is called once per frame
	void Update()
	{
		Vector3 offset = Vector3.zero;

		Module module = GameDirector.Instance.currentModule;

		if (module != null)
		{
			//Select the module in the transfom list
			foreach (Transform element in modules)
			{
				// Every entry needs a Module component; if none matches, the offset stays zero.
				if (element.GetComponent<Module>().moduleId == module.moduleId)
				{
					offset = module.gameObject.transform.position;				
					offset = element.position - offset;	

					// Drops the vertical difference, so (5, 2, 3) becomes (5, 0, 3).
					offset.Scale(new Vector3(1, 0, 1));
					break;
				}
			}

			//Apply movement relative to our one
			switch(GameMode.Instance.GetGameDirection())
			{
				case GameMode.GAME_DIRECTION.Right:
				{
					myTransform.position = playerTransform.position + offset;
					break;
				}
				case GameMode.GAME_DIRECTION.Left:
				{
					myTransform.position = -playerTransform.position + offset;
					break;
				}
				case GameMode.GAME_DIRECTION.Forward:
				{
					myTransform.position = new Vector3(-playerTransform.position.z, 
													playerTransform.position.y, 
													-playerTransform.position.x) + offset;
					break;
				}
				case GameMode.GAME_DIRECTION.Back:
				{
					myTransform.position = new Vector3(playerTransform.position.z, 
													playerTransform.position.y, 
													playerTransform.position.x) + offset;
					break;
				}
			}
			
			myTransform.position = playerTransform.position + offset;
		}
	}
}
