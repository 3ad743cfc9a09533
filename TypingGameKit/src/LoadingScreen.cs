using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The LoadingScreen scene's loader: every scene change stores its target under "NextScene" and
/// loads this scene, which loads that target asynchronously and activates it once it is ready.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(LoadNextScene());
    }

    IEnumerator LoadNextScene()
    {
        // Without a stored target the game goes back to the main menu.
        string sceneName = PlayerPrefs.GetString("NextScene", SceneNameKeys.MAIN_MENU_SCENE);
        Debug.Log("Loading screen: loading scene " + sceneName);

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName);
        // Activation waits until the load reports 0.9, the point where Unity holds a scene that may
        // not activate yet.
        asyncLoad.allowSceneActivation = false;

        while (!asyncLoad.isDone)
        {
            if (asyncLoad.progress >= 0.9f)
            {
                asyncLoad.allowSceneActivation = true;
            }
            yield return null;
        }
    }
}
