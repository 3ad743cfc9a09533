/*
 * Moves each listed audio source to its inside or outside volume, either fading over half a second
 * through FadeAudioSource or setting the outside volume at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class IndoorAudioHandler : MonoBehaviour
{
    public List<AudioData> audioDataList;

    public void SetVolumeInRoom()
    { foreach (AudioData data in audioDataList) { SetVolume(data.audioSource, data.insideVolume); } }
    
    public void SetVolumeOutsideRoom()
    { foreach (AudioData data in audioDataList) {  SetVolume(data.audioSource, data.outsideVolume); } }
    
    /// <summary>
    /// Sets volumes directly with no coroutine, so the change takes effect in the same frame.
    /// </summary>
    public void SetVolumeInstantOutsideRoom()
    {
        foreach (AudioData data in audioDataList)
        { data.audioSource.volume = data.outsideVolume; }
    }

    private void SetVolume(AudioSource audioSource, float volume)
    { StartCoroutine(FadeAudioSource.StartFade(audioSource, 0.5f, volume)); }

}
