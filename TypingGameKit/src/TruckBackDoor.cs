/*
 * Toggles a truck tailgate between two fixed local angles with a 0.4 s eased rotation, playing its
 * sound each time.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class TruckBackDoor : MonoBehaviour, Iinteractable
{
    [HideInInspector]public bool doorOpen = false;

    public AudioSource tailgateAS;

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        InteractDoor();
    }

    public void InteractDoor () {
        if (!doorOpen) {
            transform.DOLocalRotateQuaternion(Quaternion.Euler(-202.096f, 0f, -90f),0.4f).SetEase(Ease.InOutSine);
            tailgateAS.Play();
        }
        else {
            transform.DOLocalRotateQuaternion(Quaternion.Euler(-90, 0f, -90),0.4f).SetEase(Ease.InOutSine);
            tailgateAS.Play();
        }

        // The flag flips at click time, not when the tween ends, so the next click targets the
        // other angle.
        doorOpen = !doorOpen;
    }

    GameObject Iinteractable.gameObject {
        get { return gameObject; }
    }
}
