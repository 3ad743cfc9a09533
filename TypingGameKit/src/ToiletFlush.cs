/*
 * Plays the flush sound on click. Clicks during playback are ignored, so the sound never restarts
 * partway through.
 */
using UnityEngine;

public class ToiletFlush : MonoBehaviour, Iinteractable
{
    [SerializeField]
    private AudioSource flushAs;
    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        if (!flushAs.isPlaying)
        {
            flushAs.Play();
        }
    }

    GameObject Iinteractable.gameObject => gameObject;
}
