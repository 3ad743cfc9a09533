/*
 * Keeps one road-trip music player alive across scene loads and fades it out once the pizzeria
 * scene is active. Awake makes the first instance persistent and destroys later copies, and
 * Instance finds or creates one on demand. Start turns the pizzeria scene name into a build index.
 * Update then checks the active scene every frame. On the first match a coroutine waits, fades the
 * AudioSource to silence and then destroys the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

public class DontDestroyRoadTripMusic : MonoBehaviour
{
    private static DontDestroyRoadTripMusic instance;

    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private float fadeInPizzeriaAfterSeconds = 4;
    [SerializeField]
    private float audioFadeDuration = 4;

    bool fadeStarted = false;

    [SerializeField]
    private string pizzeriaSceneName = "Pizzeria";
    private int pizzeriaSceneBuildIndex;

    /// <summary>
    /// Lazy lookup that searches loaded objects first and creates a new GameObject only when none
    /// exists. Adding the component runs its Awake, which marks it persistent.
    /// </summary>
    public static DontDestroyRoadTripMusic Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<DontDestroyRoadTripMusic>();
                if (instance == null)
                {
                    GameObject singletonObject = new GameObject("DontDestroyRoadTripMusic");
                    instance = singletonObject.AddComponent<DontDestroyRoadTripMusic>();
                }
            }
            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void DestroyInstance()
    {
        if (instance != null)
        {
            Destroy(instance.gameObject);
            // Clearing the static field lets a later Instance call search or create again.
            instance = null;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        pizzeriaSceneBuildIndex = GetBuildIndexBySceneName(pizzeriaSceneName);
    }

    // Update is called once per frame
    void Update()
    {
        if (SceneManager.GetActiveScene().buildIndex == pizzeriaSceneBuildIndex && !fadeStarted)
        {
            StartCoroutine(FadeAudioAfterSeconds(fadeInPizzeriaAfterSeconds));
            // The flag is set in the same frame the coroutine starts, so the fade runs once rather
            // than every frame while the pizzeria scene is active.
            fadeStarted = true;
        }
    }

    private IEnumerator FadeAudioAfterSeconds(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        StartCoroutine(StartFade(audioSource, audioFadeDuration, 0));
        yield return new WaitForSeconds(audioFadeDuration);
        Destroy(gameObject);
    }

    public static IEnumerator StartFade(AudioSource audioSource, float duration, float targetVolume)
    {
        float currentTime = 0;
        float start = audioSource.volume;

        while (currentTime < duration)
        {
            // Linear fade: with a start volume of 1, a target of 0 and a duration of 4, the volume
            // is 0.5 after 2 seconds.
            audioSource.volume = Mathf.Lerp(start, targetVolume, currentTime / duration);
            currentTime += Time.deltaTime;
            yield return null;
        }
    }

    private int GetBuildIndexBySceneName(string name)
    {
        for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
        {
            if (Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(i)) == name)
            {
                return i;
            }
        }

        return -1; // If the scene is not found in the build settings
    }
}
