/*
 * Passes clicks on this object to the assigned CabinFridge through FridgeClicked, ignoring the
 * removedFromHand callback.
 */
using UnityEngine;

public class FridgeClickable : MonoBehaviour, Iinteractable
{
    [SerializeField]
    private CabinFridge cabinFridge;

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        cabinFridge.FridgeClicked();
    }

    GameObject Iinteractable.gameObject => this.gameObject;
}
