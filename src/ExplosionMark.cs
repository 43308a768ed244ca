/*
 * Each time this object is enabled, a decal is placed on the Floor layer up to 3 units below it,
 * with a random spin. If no floor is hit, the decal stays hidden.
 */
using UnityEngine;


public class ExplosionMark : MonoBehaviour
{
	public GameObject explosionMark;
	
	private void OnEnable()
	{
		explosionMark.SetActive(false);
		
		RaycastHit hitInfo = new RaycastHit();
		bool hit = Physics.Raycast(new Ray(transform.position, Vector3.down), out hitInfo, 3.0f, 1 << LayerMask.NameToLayer("Floor"));

		if (hit)
		{
			// It is lifted 0.05 units so it sits just above the floor surface.
			explosionMark.transform.position = hitInfo.point + Vector3.up * 0.05f;
			explosionMark.transform.eulerAngles = new Vector3(-90.0f, Random.Range(0, 350), 0.0f);
			explosionMark.SetActive(true);
		}

	}
	

}
