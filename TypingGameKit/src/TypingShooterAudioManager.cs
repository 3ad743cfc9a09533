/*
 * Plays one looping music clip per game state through a single AudioSource, replacing whatever is
 * playing. A missing clip logs a warning and leaves the current music running.
 */
using UnityEngine;

public class TypingShooterAudioManager : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip menuStateClip;
    public AudioClip playStateClip;
    public AudioClip gameOverClip;

    // Awake, so the audio source is set before the states manager's Start plays the menu music.
    void Awake()
    {
       
        if (audioSource == null)
        {
            // Falls back to an AudioSource on the same object when none is assigned.
            audioSource = GetComponent<AudioSource>();
        }

      
        // Loop is set once here, so every state clip repeats until another clip replaces it.
        audioSource.loop = true;
    }

    public void PlayMenuStateSound()
    {
        if (menuStateClip != null)
        {
            audioSource.clip = menuStateClip;
            audioSource.Play();
        }
        else
        {
            Debug.LogWarning("Menu state clip is missing!");
        }
    }

    public void PlayPlayStateSound()
    {
        if (playStateClip != null)
        {
            audioSource.clip = playStateClip;
            audioSource.Play();
        }
        else
        {
            Debug.LogWarning("Play state clip is missing!");
        }
    }

    public void PlayGameOverSound()
    {
        if (gameOverClip != null)
        {
            audioSource.clip = gameOverClip;
            audioSource.Play();
        }
        else
        {
            Debug.LogWarning("Game over clip is missing!");
        }
    }

    
}
