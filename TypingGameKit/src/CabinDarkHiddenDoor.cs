/*
 * Replaces the base method, but only for calls made through this derived type.
 */
using DG.Tweening;
using UnityEngine;


public class CabinDarkHiddenDoor : CabinDoor
{
    public new void CloseDoorIncompleteHost()
    {
        if (hostWillClose)
        {
            IsOpen = false;
            // Swings the door to -35 degrees on Y rather than fully shut.
            transform.DOLocalRotate(new Vector3(0, -35f, 0), 0.5f);
        }
    }
}
