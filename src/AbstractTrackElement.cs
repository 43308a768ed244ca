using UnityEngine;

#if UNITY_EDITOR

using UnityEditor;


#endif


public abstract class AbstractTrackElement : MonoBehaviour
{

	#region API

	public abstract void Initialize();

	#endregion


	#region Unity API

	protected virtual void Start()
	{
		if(Application.isEditor)
		{		
			Initialize();
		}
	}

	#endregion

	#region General API

	public bool IsInUse()
	{
		return gameObject.activeSelf;
	}
	
	
	//in order to use the object Pooling
	public void Disable()
	{	
		if(!Application.isPlaying)
		{
			if(gameObject != null)
			GameObject.DestroyImmediate(this.gameObject);
		}
		else
		{
			ModulesManager.Instance.DisableObstacle(this);
			gameObject.SetActive(false);
		}
	}

	#endregion
}
