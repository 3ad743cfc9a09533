/*
 * Coroutine that moves an exposed AudioMixer parameter from its current value to a target over a
 * duration, setting a new value each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class FadeMixerGroup : MonoBehaviour
{
    public static IEnumerator StartFade(AudioMixer audioMixer,string exposedParam, float duration, float targetVolume)
    {
        //Get current time
        float currentTime = 0;
        //Get current volume 
        audioMixer.GetFloat(exposedParam, out float currentVol);
        
        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            // The start value is read once before the loop, so the ramp stays linear from it; t
            // reaching or passing 1 lands exactly on targetVolume.
            var newVol = Mathf.Lerp(currentVol, targetVolume, currentTime / duration);
            audioMixer.SetFloat(exposedParam, newVol);
            yield return null;
        }
    }
}
