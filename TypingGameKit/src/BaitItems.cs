/*
 * Registers the object as interactable, though clicking it does nothing.
 */
using UnityEngine;

public class BaitItems : MonoBehaviour, Iinteractable
{
    void Iinteractable.Clicked(System.Action removedFromHand)
    {
    }

    GameObject Iinteractable.gameObject => base.gameObject;
}
