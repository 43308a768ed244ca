/*
 * Prepares skins on the object tagged Player. Awake reloads the asset bundle when none is loaded
 * and then initializes SkinsManager on the player. Start reloads the material elements after that
 * setup.
 */
using UnityEngine;

public class SkinPoseController : MonoBehaviour
{

	// Use this for initialization
	void Awake()
	{
		if (SkinsManager.Instance.GetAssetBundle() == null)
		{
			SkinsManager.Instance.ReloadAssetBundle();
		}
		SkinsManager.Instance.Initialize(GameObject.FindWithTag("Player").transform, false);
	}

	void Start()
	{
		SkinsManager.Instance.ReloadCompleteMaterialCategoryElement();
	}

	// Update is called once per frame
	void Update()
	{

	}
}
