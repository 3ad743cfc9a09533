using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Disclaimer : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(LoadMM());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator LoadMM()
    {
        // The disclaimer stays for one second before the main menu starts loading.
        yield return new WaitForSeconds(1);
        LoadSceneAsync("MainMenu");
    }

    public void LoadSceneAsync(string sceneName)
    {
        StartCoroutine(_LoadSceneAsync(sceneName));
    }

    private IEnumerator _LoadSceneAsync(string sceneName)
    {
        Debug.Log("Starting to load scene: " + sceneName);

        // Begin loading the scene asynchronously
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName);
        // With activation off, progress stops at 0.9 and isDone stays false. The 0.9 check below
        // is what lets the loop end.
        asyncLoad.allowSceneActivation = false; // Prevent scene from activating automatically

        // Wait until the scene is fully loaded
        while (!asyncLoad.isDone)
        {
            Debug.Log("Loading progress: " + asyncLoad.progress * 100 + "%");
            if (asyncLoad.progress >= 0.9f)
            {
                Debug.Log("Scene loading complete. Activating scene...");
                // Activate the scene when it is 90% loaded
                asyncLoad.allowSceneActivation = true;
            }
            yield return null; // Wait until the next frame
        }

        Debug.Log("Scene fully loaded and activated.");
    }
}
