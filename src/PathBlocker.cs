/*
 * When the player enters, this either unblocks every path or passes RunBotController.BlockPath a
 * path vector together with the unblockPath flag.
 */
using UnityEngine;

//Blocks a path so the player can not guess which path to follow
public class PathBlocker : MonoBehaviour {

	public GameMode.RUNNING_PATHS pathPosition;
	public bool singlePath;
	public bool unblockPath;
	public bool unblockAll;

	private void OnTriggerEnter(Collider _collider)
	{
		if(_collider.CompareTag("Player"))
		{
			if(unblockAll)
			{
				_collider.GetComponent<RunBotController>().UnblockAllPaths();
			}
			else
			{
				// With singlePath the vector stays (1,1,1). Otherwise Left gives (0,0,1) and any
				// other position gives (1,0,0).
				Vector3 blockedPaths = Vector3.one;
				if(!singlePath)
				{
					if(pathPosition == GameMode.RUNNING_PATHS.Left)
					{
						blockedPaths = new Vector3(0f, 0f, 1f);
					}
					else
					{
						blockedPaths = new Vector3(1f, 0f, 0f);
					}
				}
				_collider.GetComponent<RunBotController>().BlockPath(blockedPaths, unblockPath);
			}
		}
	}
}
