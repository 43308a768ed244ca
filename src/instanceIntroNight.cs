using UnityEngine;

public class instanceIntroNight : MonoBehaviour {

	public GameObject[] introPrefabs;
	public USTimelineContainer container;

	/// <summary>
	/// Each intro prefab is instantiated as a child of this object. The timeline container is then
	/// aimed at the object tagged CC_ControlPoint, if one exists.
	/// </summary>
	void Awake () 
	{
		foreach (GameObject prefab in introPrefabs)
		{
			GameObject instance = Instantiate(prefab) as GameObject;
			instance.transform.parent = transform;
		}
		
		GameObject controlPointObj = GameObject.FindGameObjectWithTag("CC_ControlPoint");
		if (controlPointObj != null)
		{
			// If no object has that tag, the container keeps its previous AffectedObject.
			container.AffectedObject = controlPointObj.transform;
		}
	}
	

}
