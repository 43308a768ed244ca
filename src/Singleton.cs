/*
 * Base for managers that live once in the game. Instance returns the one instance: the one already
 * in the scene if there is one, otherwise a new object carrying it, kept across scene loads. A new
 * instance gets its Awake at once and its Start before the next frame's first Update, as any
 * component added at run time.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			// A destroyed instance compares equal to null, so a lost one is found or made again.
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));

				if (instance == null)
				{
					GameObject singletonObject = new GameObject(typeof(T).Name);
					instance = singletonObject.AddComponent<T>();
					DontDestroyOnLoad(singletonObject);
				}
			}

			return instance;
		}
	}
}
