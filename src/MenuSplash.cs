/*
 * Loads the saved game on wake, then loads the MainMenu scene after one second. Every frame it
 * shrinks all of its own child transforms to zero scale. While the fade flag is set, it eases each
 * splash renderer's color toward targetColor.
 */
using UnityEngine;

public class MenuSplash : MonoBehaviour
{
	private const float LOAD_GAME_WAITING_TIME = 5;

	public Renderer[] bravoSplashElements;
	public float fadeSpeed;
	public Color targetColor;

    void Awake()
	{
		Blackboard.Instance.LoadGame();

		if (!Blackboard.Instance.demoVersion)
		{
		}
	}

	// Use this for initialization
	void Start()
	{
		Invoke("StartBravoFadeOut", 2f);
		Invoke("ContinueLoadingGame", 1f);
	}

	void Awake1() {
		Transform[] objs = transform.GetComponentsInChildren<Transform>();
		for (int i = 0; i < objs.Length; i++)
		{


			Debug.Log("初始界面" + objs[i].name + i);
			objs[i].transform.localScale = Vector3.zero;


		}
	}

	// Update is called once per frame
	void Update()
	{
        Awake1();
        if (startBravoFadeOut)
		{
			foreach(Renderer tempRenderer in bravoSplashElements)
			{
				// The Lerp factor of deltaTime times fadeSpeed closes a fixed fraction of the
				// remaining gap each frame, so the color nears the target without ever exactly
				// reaching it.
				tempRenderer.material.color = Color.Lerp(tempRenderer.material.color, targetColor, Time.deltaTime * fadeSpeed);
			}
		}
	}

	bool startBravoFadeOut;
	void StartBravoFadeOut()
	{
		startBravoFadeOut = false;
	}

	void ContinueLoadingGame()
	{
        GoToMenu();
	}

	void GoToGame()
	{
		SceneLoader.LoadScene("Game",false,null);
	}

	void GoToMenu()
	{
		SceneLoader.LoadScene("MainMenu",false,null);
	}
}
