using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Carries the music of the road trip into the next scene: the AsyncAudio object is kept across the
/// load while its clip plays, the pizzeria is loaded once that audio has done its part, and the
/// object is removed when its clip ends.
/// </summary>
public static class SceneController
{
    public static async Task PlayAsyncAudio(AudioClip clip, float fadeInDuration, float targetVolume)
    {
        AsyncAudio asyncAudio = AsyncAudio.GetInstance();
        // Only a root object can be kept across loads.
        Object.DontDestroyOnLoad(asyncAudio.transform.root.gameObject);
        await asyncAudio.PlayAudioAdditive(clip, fadeInDuration, targetVolume);
    }

    /// <summary>
    /// Sent by AsyncAudio a few seconds after its own camera took over from the road trip.
    /// </summary>
    public static void CompletedAudioAfterRoadTrip()
    {
        PlayerPrefs.SetString("NextScene", SceneNameKeys.PIZZERIA_SCENE);
        SceneManager.LoadSceneAsync("LoadingScreen");
    }

    /// <summary>
    /// Sent by AsyncAudio when its clip has stopped; the kept object is not needed any more.
    /// </summary>
    public static void EndAsyncAudio()
    {
        Object.Destroy(AsyncAudio.GetInstance().transform.root.gameObject);
    }
}
