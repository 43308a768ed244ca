/*
 * Spawns cloud sprites around this object and, once it is attached to a player, keeps them rising,
 * fading and recycling near the player. Awake creates cloudsNumber inactive children from random
 * clouds prefabs. Enable shows them and AttachToPlayer turns on the Update logic. Disable tweens
 * GeneralOpacity to zero, and DisableEnded then hides everything.
 */
using UnityEngine;
using ex2D;

public class CloudInfiniteGenerator : MonoBehaviour {
	public exSprite[] clouds;
	public int cloudsNumber;		
	public float maxDistance;
	public float speed;	
	public Transform baseCloud;

	private int minJitter = 3;
	private int maxJitter = 6;	
	
	private float cloudOpacity = 1f;

	Transform[] instantiatedClouds;

	private Transform myTransform;

	public float GeneralOpacity{
				
		get{return cloudOpacity;}
		set
		{
			foreach(Transform cloud in instantiatedClouds)
			{
				exSprite cloudSprite = cloud.GetComponent<exSprite>();
				Color c = cloudSprite.color;
				cloudSprite.color = new Color(c.r,c.g,c.b,value);
	     	}
			cloudOpacity = value;
		}
  
	}
	void Awake()
	{
		instantiatedClouds = new Transform[cloudsNumber];
		myTransform = transform;

		for(int i = 0; i < cloudsNumber; i++)
		{
			Transform prefabSprite =  clouds[Random.Range(0,clouds.Length)].transform;
			Vector3 position = (transform.position + Random.insideUnitSphere * Random.Range(minJitter, maxJitter));
			
			// The world height is made non-negative and scaled to 40%, and then cloud i is lifted
			// i units along up, so cloud 3 starts 3 units above its jittered spot.
			position = new Vector3(position.x,Mathf.Abs(position.y) * 0.4f, position.z);
			
			position = position + myTransform.up * i;
			Vector3 auxRot = prefabSprite.transform.eulerAngles;
			Vector3 rotation = new Vector3(auxRot.x,Random.Range(0f,360f),prefabSprite.transform.eulerAngles.z);	
			Transform instance = Object.Instantiate(prefabSprite, position, Quaternion.Euler(rotation)) as Transform;
			instantiatedClouds[i] = instance;
			instance.parent = transform;
			instance.gameObject.SetActive(false);
		}

		if(baseCloud != null)
		{
			baseCloud.gameObject.SetActive(false);
		}
	}
	
	public void Enable(Vector3 _position)
	{
		foreach(Transform cloud in instantiatedClouds)
		{
			cloud.gameObject.SetActive(true);
		}
		
		if(baseCloud != null)
		{
			baseCloud.gameObject.SetActive(true);
		}
		
		myTransform.position = _position;
		GeneralOpacity = 0.15f;
	}
	
	public void Disable()
	{
		if(initialized)
		{
			GeneralOpacity = 0.15f;
			// Opacity is reset to 0.15 so the 0.3-second fade starts from a known value. Clearing
			// initialized stops Update following at once. A zero previousPosition makes the next
			// attach skip its first follow step.
			Go.to(this, 0.3f, new TweenConfig().floatProp("GeneralOpacity",0.00f,false).onComplete(DisableEnded));
			initialized = false;
			previousPosition = Vector3.zero;
		}
	}

	void DisableEnded(AbstractTween _tween)
	{
		foreach(Transform cloud in instantiatedClouds)
		{
			cloud.gameObject.SetActive(false);
		}
		
		if(baseCloud != null)
		{
			baseCloud.gameObject.SetActive(false);
		}
	}

	bool initialized = false;

	Transform playerTransform;

	public void AttachToPlayer(Transform _playerTransform)
	{
		initialized = true;
		playerTransform = _playerTransform;
		myTransform.position = _playerTransform.position + _playerTransform.forward * (maxDistance -2);
	}

	Vector3 previousPosition;

	void Update()
	{
		if(initialized)
		{
			if(previousPosition != Vector3.zero)
			{
				// Shifts x and z by the player's movement since last frame and sets y to the
				// player's height. With position (10,5,0), previous (0,2,0) and player (1,3,0),
				// the result is (11,3,0).
				myTransform.position += new Vector3(0f, (previousPosition - myTransform.position).y, 0f) + (playerTransform.position - previousPosition);
			}

			foreach(Transform cloud in instantiatedClouds)
			{
				Vector3 loc = cloud.localPosition;
				float distance = loc.y;

				// A cloud whose local height passes maxDistance goes back to height 0 with a new
				// random horizontal offset and yaw.
				if (distance > maxDistance)
				{
				
					Vector3 position = UnityEngine.Random.insideUnitSphere * Random.Range(minJitter, maxJitter);
					Vector3 finalPos = new Vector3(position.x,0,position.z);
					Vector3 rot = cloud.eulerAngles;
					Vector3 randomRot = new Vector3(rot.x, Random.Range(0f,360f), cloud.eulerAngles.z);
					cloud.rotation = Quaternion.Euler(randomRot);
					cloud.localPosition = finalPos;
				}
				else
				{
					exSprite cloudSprite = cloud.GetComponent<exSprite>();
					Color c = cloudSprite.color;
					// Alpha rises over the lower half of the range and falls over the upper half,
					// capped at 0.15. With maxDistance 10, height 1 gives 0.1, heights 5 and 8
					// give 0.15, and height 9 gives 0.1.
					if(distance<= maxDistance/2)
						cloudSprite.color = new Color(c.r,c.g,c.b,Mathf.Clamp(distance/maxDistance,0,0.15f));
					else
						cloudSprite.color = new Color(c.r,c.g,c.b,Mathf.Clamp(1-distance/maxDistance,0,0.15f));
					cloud.Translate(myTransform.up * Time.deltaTime * speed, Space.World);
				}
			}

			previousPosition = playerTransform.position;
		}
	}
}
