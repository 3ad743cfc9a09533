/*
 * Clicking the truck door moves the player into the truck through the game manager, but only in
 * the Normal player state.
 */
using System;
using UnityEngine;

public class CabinTruckDoor : MonoBehaviour, Iinteractable
{
	GameObject Iinteractable.gameObject
	{
		get
		{
			return base.gameObject;
		}
	}

	void Iinteractable.Clicked(Action removedFromHand)
	{
		this.InteractDoor();
	}

	public void InteractDoor()
	{
		if (this.cabinGameManager.currentPlayerState == CabinGameManager.PlayerState.Normal)
		{
			// With the car in the parking lot and the cooler not yet picked up, a subtitle is
			// shown instead and the player stays where they are.
			if (this.cabinGameManager.carIsInParkingLot && !this.cabinGameManager.mikeCabin.pickedUpCooler)
			{
				SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "MikeMiniCooler"), 5f);
				return;
			}
			this.cabinGameManager.MoveToTruck();
		}
	}

	public CabinGameManager cabinGameManager;
}
