/*
 * Sets a TV audio source to preset inside-room or outside-room volumes, either by a fade through
 * FadeAudioSource or instantly.
 */
using UnityEngine;

public class TvVolumeController : MonoBehaviour
{
    public float insideRoomVolume;
    public float outsideRoomVolume;
    public AudioSource audioSource;

    public void SetVolumeInRoom()
    {
        this.SetVolume(insideRoomVolume);
    }
    public void SetVolumeOutsideRoom()
    {
        this.SetVolume(outsideRoomVolume);
    }

    public void SetVolumeInstantOutsideRoom()
    {
        audioSource.volume = outsideRoomVolume;
    }

    public void SetVolume(float volume)
    {
        // Cancels any fade still running so only the newest target applies. On an inactive object
        // no coroutine can start, so the volume is left as it is.
        StopAllCoroutines();
        
        if(gameObject.activeInHierarchy)
        {
            StartCoroutine(FadeAudioSource.StartFade(audioSource, 2f, volume, 0f));
        }
    }
}
