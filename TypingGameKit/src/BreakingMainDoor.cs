/*
 * Plays a door-hit clip or a door-break sound when called.
 */
using UnityEngine;

public class BreakingMainDoor : MonoBehaviour
{
    public AudioSource doorHit;
    public AudioClip[] doorHitClips;
    public AudioSource doorBreak;

    public void PlayDoorHit()
    {
        // Range(0, 2) picks index 0 or 1, so only the first two clips are used.
        doorHit.clip = doorHitClips[Random.Range(0, 2)];
        doorHit.Play();
    }
    public void PlayDoorBreak()
    {
        
        doorBreak.Play();
    }
}
