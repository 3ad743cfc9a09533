/*
 * Passes clicks on this object to ToiletManager.ToiletClicked, which decides whether the player
 * can sit.
 */
using UnityEngine;

public class ToiletClick : MonoBehaviour, Iinteractable
{
    [SerializeField]
    private ToiletManager toiletManager;
    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        toiletManager.ToiletClicked();
    }

    GameObject Iinteractable.gameObject => gameObject;
}
