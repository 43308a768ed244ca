/*
 * Loads scenes for the game. Before a load it tells Blackboard's listeners that a scene is going to
 * be loaded; after it, when the new scene has a SceneTransition (the loading screen), it plays that
 * transition's Enter and Exit, and only then raises OnSceneLoaded and calls the caller's callback.
 * The work runs in a coroutine on an object kept across loads.
 */
using System.Collections;
using UnityEngine;

public static class SceneLoader
{
    public static event SceneTransition.TransitionEventHandler OnSceneLoaded;

    private static SceneLoaderRunner runner;

    private class SceneLoaderRunner : MonoBehaviour
    {
    }

    public static void LoadScene(string _sceneName, bool _async = false, SceneTransition.TransitionEventHandler _onLoaded = null)
    {
        if (runner == null)
        {
            runner = new GameObject("SceneLoader").AddComponent<SceneLoaderRunner>();
            Object.DontDestroyOnLoad(runner.gameObject);
        }
        runner.StartCoroutine(Load(_sceneName, _async, _onLoaded));
    }

    private static IEnumerator Load(string _sceneName, bool _async, SceneTransition.TransitionEventHandler _onLoaded)
    {
        Blackboard.Instance.StartingLoadingScene();

        if (_async)
        {
            yield return Application.LoadLevelAsync(_sceneName);
        }
        else
        {
            Application.LoadLevel(_sceneName);
            // The scene is replaced at the end of this frame; its objects start on the next one.
            yield return null;
        }

        SceneTransition transition = Object.FindObjectOfType<SceneTransition>();
        if (transition != null)
        {
            bool finished = false;
            transition.StartCoroutine(transition.Enter(() => finished = true));
            while (!finished)
                yield return null;

            finished = false;
            transition.StartCoroutine(transition.Exit(() => finished = true));
            while (!finished)
                yield return null;
        }

        if (OnSceneLoaded != null)
            OnSceneLoaded();
        if (_onLoaded != null)
            _onLoaded();
    }
}
