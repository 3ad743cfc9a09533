/*
 * Switches to the ATM camera when the ATM is clicked, ignoring clicks while that camera is already
 * active.
 */
using System;
using UnityEngine;

public class ATMTrigger : MonoBehaviour, Iinteractable
{
    [SerializeField] private ATMCamera atmCamera;

    public void Clicked(Action removedFromHand) {
        if (atmCamera.CameraIsActive) { return; }

        atmCamera.SwitchToAtmCamera();
    }

    GameObject Iinteractable.gameObject => base.gameObject;
}
