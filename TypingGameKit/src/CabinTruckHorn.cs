/*
 * Clickable through Iinteractable; the click handler does nothing.
 */
using System;
using UnityEngine;

public class CabinTruckHorn : MonoBehaviour, Iinteractable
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
	}
}
