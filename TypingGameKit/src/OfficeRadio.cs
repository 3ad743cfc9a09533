/*
 * Makes a clickable radio that toggles on each click. Turning it on moves the button, plays an on
 * sound, and one second later starts a randomly chosen track. Turning it off cancels that pending
 * start, stops the track and plays an off sound.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider))]
public class OfficeRadio : MonoBehaviour, Iinteractable
{
    GameObject Iinteractable.gameObject => this.gameObject;

    public bool radioEnabled;

    [SerializeField] private AudioSource radioAudioSource;
    [SerializeField] private AudioSource radioButtonAudioSource;
    [Tooltip("These effects will be played before the track, in Ascending Order")]
    [SerializeField] private AudioAndVolume radioOnSFX;
    [SerializeField] private AudioAndVolume radioOffSFX;

    [Header("Button")]
    [SerializeField] private Transform playButton;
    [SerializeField] private Vector3 localOnPosition;
    [SerializeField] private Vector3 localOffPosition;

    [Header("Tracks")]
    [SerializeField] private AudioAndVolume[] tracks;

    [Header("Events")]
    public UnityEvent OnRadioEnable;
    public UnityEvent OnRadioDisable;

    /// <summary>
    /// radioEnabled flips after the call, so EnableRadio and DisableRadio run while the old value
    /// is still set. The removedFromHand callback is not used.
    /// </summary>
    public void Clicked(System.Action removedFromHand)
    {
        if (radioEnabled == false)
        {
            EnableRadio();
        }
        else
        {
            DisableRadio();
        }
        radioEnabled = !radioEnabled;
    }

    void EnableRadio()
    {
        playButton.localPosition = localOnPosition;
        PlayAudio(radioButtonAudioSource, radioOnSFX.audioClip, radioOnSFX.volume);
        // Invoked by name so DisableRadio can cancel it with CancelInvoke.
        Invoke("PlayRandomTrack", 1.0f);
    }

    void DisableRadio()
    {
        AudioAndVolume radioAudio = radioOffSFX;
        playButton.localPosition = localOffPosition;
        // Turning the radio off within the first second stops the track from ever starting.
        CancelInvoke("PlayRandomTrack");
        radioAudioSource.Stop();
        PlayAudio(radioButtonAudioSource, radioAudio.audioClip, radioAudio.volume);
    }

    void PlayRandomTrack()
    {
        // Every track has an equal chance, so the same one may play twice in a row.
        int randomTrack = Random.Range(0, tracks.Length);
        PlayAudio(radioAudioSource, tracks[randomTrack].audioClip, tracks[randomTrack].volume);
    }

    void PlayAudio(AudioSource audioSource, AudioClip audioClip, float volume)
    {
        audioSource.clip = audioClip;
        audioSource.volume = volume;
        audioSource.Play();
    }
}
