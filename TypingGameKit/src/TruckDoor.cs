/*
 * Ends the parking lot scene when the truck door is clicked, but only once isinteractable is set.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class TruckDoor : MonoBehaviour, Iinteractable
{
    public bool isinteractable;
    public ParkingLotGameManager parkingLotGameManager;

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        if (isinteractable) {
            InteractDoor();
        }
    }

    /// <summary>
    /// Can be called directly and doesn't check isinteractable.
    /// </summary>
    public void InteractDoor () {
        parkingLotGameManager.EndScene();
    }

    GameObject Iinteractable.gameObject {
        get { return gameObject; }
    }
}
