using PixelCrushers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the yellow intro texts, then leaves the scene through the loading screen.
/// </summary>
public class EpilogueUIManager : MonoBehaviour
{
    [SerializeField]
    YellowIntroManager yellowIntroManager;
    [SerializeField]
    string sceneToLoadAfterIntroIsDone;

    public void StartEpilogue()
    {
        yellowIntroManager.gameObject.SetActive(true);
        yellowIntroManager.enabled = true;
        // NextScene is passed as the callback, so the scene change starts only after the yellow
        // texts finish.
        StartCoroutine(yellowIntroManager.StartDisplayingYellowTexts(() => NextScene()));
    }

    public void NextScene()
    {
        StartCoroutine(_NextScene());

    }

    /// <summary>
    /// Fixed timing: 3 seconds with the texts still shown, hide them, 3 more seconds on an empty
    /// screen, then load. That is 6 seconds in all.
    /// </summary>
    IEnumerator _NextScene()
    {
        yield return new WaitForSeconds(3f);
        yellowIntroManager.gameObject.SetActive(false);
        yield return new WaitForSeconds(3f);

        LoadSceneAsync(sceneToLoadAfterIntroIsDone);
    }

    public void LoadSceneAsync(string sceneName)
    {
        // Routes through the loading-screen path; _LoadSceneAsync, which loads the target
        // directly, is not called from here.
        StartCoroutine(LoadThroughLoadingScreen(sceneName));

    }


    IEnumerator _LoadSceneAsync(string sceneName)
    {
        Debug.Log("Starting to load scene: " + sceneName);
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName);

        // Do not allow the scene to be activated until Allow Scene Activation is enabled
        asyncLoad.allowSceneActivation = false;

        // Loop until the scene is fully loaded
        while (!asyncLoad.isDone)
        {
            // Display the load progress
            Debug.Log("Loading progress: " + (asyncLoad.progress * 100f) + "%");

            // Check if the scene has loaded enough to be displayed (90% is typical)
            if (asyncLoad.progress >= 0.9f)
            {
                Debug.Log("Scene loading complete. Activating scene...");
                // Allow the scene to be activated
                asyncLoad.allowSceneActivation = true;
            }

            // Yield here to wait until the next frame
            yield return null;
        }

        // Scene should now be fully loaded and activated
        Debug.Log("Scene fully loaded and activated.");
    }

    IEnumerator LoadThroughLoadingScreen(string sceneName)
    {
        // The loading screen reads the real target from PlayerPrefs under the key "NextScene", so
        // this must be written before it loads.
        PlayerPrefs.SetString("NextScene", sceneName);

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("LoadingScreen");

        // Loop until the scene is fully loaded
        while (!asyncLoad.isDone)
        {
            // Yield here until the scene is fully loaded
            yield return null;
        }
    }
}
