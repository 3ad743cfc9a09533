/*
 * Drives a scripted door break. A coroutine jolts the door five times with sound, then swings it
 * open and notifies the host end game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BreakDoor : MonoBehaviour
{
    public CabinGameManager cabinGameManager;
    public AudioSource doorSlamAS;
    public AudioClip[] doorSlamClips;
    public AudioSource doorBreakOpenAS;
    public Transform pivot;
    public OcclusionPortal occlusionPortal;

    /// <summary>
    /// Each slam picks a random clip and twitches the door to -2.48 degrees and back, about 0.1
    /// seconds in total.
    /// </summary>
    public void DoorSlam()
    {
        doorSlamAS.clip = doorSlamClips[Random.Range(0, doorSlamClips.Length)];
        doorSlamAS.Play();
        transform.DOLocalRotate(new Vector3(0, -2.48f, 0), 0.05f);
        transform.DOLocalRotate(new Vector3(0, 0, 0), 0.05f).SetDelay(0.05f);
    }

    /// <summary>
    /// Opening the occlusion portal stops occlusion culling from hiding what lies past the doorway.
    /// </summary>
    public void DoorSlamOpen()
    {
        pivot.DOLocalRotate(new Vector3(-90f, 0, 0), 0.3f);
        doorBreakOpenAS.Play();
        occlusionPortal.open = true;
    }

    /// <summary>
    /// Must run through StartCoroutine. It waits 1 second, then adds a random 1.6–2.5 seconds
    /// before each later step. The door opens 9 to 13.5 seconds after start, and the coroutine
    /// finishes half a second later.
    /// </summary>
    public IEnumerator Break()
    {
        yield return new WaitForSeconds(1f);
        DoorSlam();
        yield return new WaitForSeconds(Random.Range(1.6f, 2.5f));
        DoorSlam();
        yield return new WaitForSeconds(Random.Range(1.6f, 2.5f));
        DoorSlam();
        yield return new WaitForSeconds(Random.Range(1.6f, 2.5f));
        DoorSlam();
        yield return new WaitForSeconds(Random.Range(1.6f, 2.5f));
        DoorSlam();
        yield return new WaitForSeconds(Random.Range(1.6f, 2.5f));
        DoorSlamOpen();
        cabinGameManager.hostEndGame.AfterBreakingDoor();
        yield return new WaitForSeconds(0.5f);
    }
}
