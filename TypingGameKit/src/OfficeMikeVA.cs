/*
 * Plays voice clips through one audio source, which Awake sets to neither loop nor play on load;
 * StopSpeaking stops whatever is playing on it.
 */
using UnityEngine;

public class OfficeMikeVA : MonoBehaviour
{
    [SerializeField] private AudioSource mikeVAAudioSource;

    private void Awake()
    {
        mikeVAAudioSource.loop = false;
        mikeVAAudioSource.playOnAwake = false;
    }

    public void StartSpeaking(AudioClip voiceClip) => mikeVAAudioSource.PlayOneShot(voiceClip);

    public void StopSpeaking() => mikeVAAudioSource.Stop();
}
