/*
 * Coroutines that ramp an AudioSource's volume frame by frame after an optional delay, and so must
 * be run by a MonoBehaviour with StartCoroutine. One fades to any target and then fires a
 * callback; the other fades to silence, stops playback and puts the volume back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class FadeAudioSource
{
    public static IEnumerator StartFade(AudioSource audioSource, float duration, float targetVolume, float delay = 0f, System.Action onComplete = null)
    {
        yield return new WaitForSeconds(delay);

        float currentTime = 0;
        float start = audioSource.volume;

        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            // On the last frame currentTime/duration can go past 1, but Mathf.Lerp clamps t, so
            // the volume lands exactly on targetVolume.
            audioSource.volume = Mathf.Lerp(start, targetVolume, currentTime / duration);
            yield return null;
        }
        // The callback runs only once the loop ends; if the coroutine is stopped early it never
        // fires.
        onComplete?.Invoke();
        yield break;
    }

    public static IEnumerator FadeToZeroAndReset(AudioSource audioSource, float duration, float delay = 0f)
    {
        yield return new WaitForSeconds(delay);

        float currentTime = 0;
        float start = audioSource.volume;
        float volumeAtStart = audioSource.volume;
        while(currentTime < duration)
        {
            currentTime += Time.deltaTime;
            audioSource.volume = Mathf.Lerp(start, 0f, currentTime / duration);
            yield return null;
        }
        audioSource.Stop();
        // Restoring the pre-fade volume after Stop means the next Play is heard at the old level
        // rather than at zero.
        audioSource.volume = volumeAtStart;

        yield break;
    }
}
