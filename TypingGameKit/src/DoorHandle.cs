/*
 * Holds the impact and on-floor AudioSources for a door handle, with methods to play each and to
 * silence both by setting their volume to zero.
 */
using UnityEngine;

public class DoorHandle : MonoBehaviour
{
    public AudioSource hitImpact;
    public AudioSource handleOnFloor;
    

    public void PlayHitImpact()
    {
        hitImpact.Play();
    }
    
    public void PlayHandleOnFloor()
    {
        handleOnFloor.Play();
    }

    public void MuteDoorHandleAudio()
    {
        hitImpact.volume = 0f;
        handleOnFloor.volume = 0f;
    }
}
