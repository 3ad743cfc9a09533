/*
 * Moves the player into the fishing seat when clicked, but only while the cabin state is Normal
 * and the player is not talking.
 */
using UnityEngine;

public class FishingSitDown : MonoBehaviour, Iinteractable
{
    public CabinGameManager cabinGameManager;
    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        if (cabinGameManager.currentPlayerState == CabinGameManager.PlayerState.Normal && !cabinGameManager.playerTalking)
        {
            (cabinGameManager.playerController as CabinPlayerController).MoveToFishingSitting();

        }
    }

    GameObject Iinteractable.gameObject => this.gameObject;
}
