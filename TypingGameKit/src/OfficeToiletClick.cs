/*
 * Passes clicks from the interaction system to the toilet manager's ToiletClicked, and ignores the
 * removedFromHand callback.
 */
using UnityEngine;

public class OfficeToiletClick : MonoBehaviour, Iinteractable
{
    [SerializeField] private OfficeToiletManager toiletManager;

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        toiletManager.ToiletClicked();
    }
}
