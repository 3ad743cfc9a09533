/*
 * Plays a clip on the attached AudioSource with a fade and tells SceneController when playback
 * stops. Separately, StartScene turns on a camera and reports the road-trip audio as done after
 * five seconds. Awake hides that camera and makes the most recently awakened instance the one
 * GetInstance returns. Update acts only after PlayAudioAdditive has set trackObjective.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AsyncAudio : MonoBehaviour
{
    private static AsyncAudio mInstance;

    private AudioClip clipToPlay;
    public AudioSource source;
    public bool trackObjective;

    [SerializeField] private GameObject thisCamera;
    public static AsyncAudio GetInstance()
    {
        return mInstance;
    }

    void Awake()
    {
        thisCamera.SetActive(false);
        mInstance = this;
        source = GetComponent<AudioSource>();
    }

    public void StartScene() {
        StartCoroutine(StartSceneIn(5f));
    }

    private IEnumerator StartSceneIn(float time) {
        thisCamera.SetActive(true);
        yield return new WaitForSeconds(time);
        SceneController.CompletedAudioAfterRoadTrip();
    }

    public async Task PlayAudioAdditive(AudioClip clipToSet, float duration, float targetVolume) {
        source.volume = 0;
        source.clip = clipToPlay = clipToSet;
        source.Play();
        StartCoroutine(FadeAudioSource.StartFade(source, duration, targetVolume, 0f, null));
        trackObjective = true;
    }

    private void Update() {
        if (!source.isPlaying && trackObjective) {
            SceneController.EndAsyncAudio();
            // This removes only this component, not its GameObject, and clearing trackObjective
            // means EndAsyncAudio is reported once per clip.
            Destroy(this);
            trackObjective = false;
        }
    }
}
