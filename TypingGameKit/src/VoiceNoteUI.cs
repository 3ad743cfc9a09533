/*
 * Plays one voice clip with a play/pause pair, a scrub slider and an mm:ss clock. Play and pause
 * swap which button is visible and play a click sound. Update follows the audio position onto the
 * slider and rewinds to zero once the clip ends. Each play starts a five-second check that raises
 * an event if the audio is still playing.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class VoiceNoteUI : MonoBehaviour
{
    [SerializeField] private Slider voiceNoteSlider;
    [SerializeField] private Text voiceNoteTimeText;
    [SerializeField] private GameObject playButton;
    [SerializeField] private GameObject pauseButton;
    [SerializeField] private AudioSource voiceNoteAudioSource;

    /// <summary>
    /// Raised once for each PlayVoiceNote call whose audio is still playing five seconds later.
    /// Playing more than once can therefore raise it more than once.
    /// </summary>
    public event Action OnPlayedVoiceNoteTill5Seconds;

    [SerializeField] private AudioSource PlayPauseAudioSource;
    [SerializeField] private AudioClip playPauseSFX;
    [SerializeField] private float playPauseSFXVolume = 0.7f;

    // Start is called before the first frame update
    void Start()
    {
        // The slider's range is the clip length in seconds, so slider value and AudioSource.time
        // share units. The clip must be assigned before Start.
        voiceNoteSlider.maxValue = voiceNoteAudioSource.clip.length;
    }

    private void OnDisable()
    {
        voiceNoteSlider.value = 0;
        voiceNoteAudioSource.time = 0f;
        // Rewinds and pauses so the note starts from zero when shown again. The pause also plays
        // the click sound.
        PauseVoiceNote();
    }

    // Update is called once per frame
    void Update()
    {
        if (voiceNoteAudioSource.isPlaying)
        {
            voiceNoteSlider.value = voiceNoteAudioSource.time;
        }

        // Fires only when playback has stopped with the position at or past the clip's end. It
        // then resets the slider, position and buttons.
        if (!voiceNoteAudioSource.isPlaying && voiceNoteAudioSource.time >= voiceNoteAudioSource.clip.length)
        {
            voiceNoteSlider.value = 0f;
            voiceNoteAudioSource.time = 0f;
            voiceNoteTimeText.text = "00:00";
            PauseVoiceNote();
        }

        // This runs every frame and overwrites the text set above; a rewound position formats to
        // 00:00 as well.
        voiceNoteTimeText.text = FormatTime(voiceNoteAudioSource.time);
    }

    public void OnSliderValueChanged()
    {
        // While paused, dragging moves only the slider. Play resumes from the old position and
        // Update then snaps the slider back.
        if (!voiceNoteAudioSource.isPlaying)
            return;

        voiceNoteAudioSource.time = voiceNoteSlider.value;
    }

    public void PlayVoiceNote()
    {
        PlayPauseAudioSource.PlayOneShot(playPauseSFX, playPauseSFXVolume);
        
        // A position equal to the clip length is rewound first, so play restarts instead of
        // sitting at the end.
        if (Mathf.Approximately(voiceNoteAudioSource.time, voiceNoteAudioSource.clip.length))
        {
            voiceNoteSlider.value = 0f;
            voiceNoteAudioSource.time = 0f;
        }

        pauseButton.SetActive(true);
        playButton.SetActive(false);

        voiceNoteAudioSource.Play();
        StartCoroutine(NotifyIfStillPlayingAfterFiveSeconds());
    }

    public void PauseVoiceNote()
    {
        PlayPauseAudioSource.PlayOneShot(playPauseSFX, playPauseSFXVolume);

        playButton.SetActive(true);
        pauseButton.SetActive(false);

        voiceNoteAudioSource.Pause();
    }

    private string FormatTime(float time)
    {
        // For example, 125.7 s gives 2 minutes and 5 seconds, shown as 02:05.
        int minutes = Mathf.FloorToInt(time / 60f);
        int seconds = Mathf.FloorToInt(time % 60f);
        return string.Format("{0:00}:{1:00}", minutes, seconds);
    }

    IEnumerator NotifyIfStillPlayingAfterFiveSeconds()
    {
        yield return new WaitForSeconds(5);
        if (voiceNoteAudioSource.isPlaying)
        {
            OnPlayedVoiceNoteTill5Seconds?.Invoke();
        }
    }
}
