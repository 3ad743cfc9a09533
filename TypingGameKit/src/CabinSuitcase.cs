/*
 * A holdable suitcase that the player picks up by clicking and can throw. Trigger volumes tell it
 * whether it lies inside, outside or in the truck. Picking it up puts it on layer 22, and after a
 * throw a one-second coroutine returns it to layer 0 unless it was grabbed again in the meantime.
 * A waiting coroutine finishes once the suitcase is in the truck and either the back door is
 * closed or the player holds it.
 */
using System;
using System.Collections;
using UnityEngine;

public class CabinSuitcase : Holdable, Iinteractable
{
	public IParkingLotItem.ParkingLotItem parkingLotItem
	{
		get
		{
			return this.ParkingLotItem;
		}
		set
		{
			this.ParkingLotItem = value;
		}
	}

	GameObject Iinteractable.gameObject
	{
		get
		{
			return base.gameObject;
		}
	}

	private void Start()
	{
		this.rBody = base.GetComponent<Rigidbody>();
		// Runs at Start, so any value assigned to parkingLotItem earlier is replaced with
		// suitcase.
		this.ParkingLotItem = IParkingLotItem.ParkingLotItem.suitcase;
	}

	void Iinteractable.Clicked(Action removedFromHand)
	{
		if (this.playerController == null)
		{
			this.playerController = PlayerController.GetInstance();
		}
		this.playerController.HoldObject(this, false);
		this.pickedUpOnce = true;
		base.gameObject.layer = 22;
		// Tells a running layer-reset coroutine that the suitcase was picked up again.
		// pickedUpOnce, by contrast, is never cleared.
		this.pickedUpAgain = true;
	}

	public override void SetForUse()
	{
		base.SetForUse();
		base.gameObject.transform.parent = null;
		base.gameObject.SetActive(false);
	}

	public override void GoToPosition(Transform parentTransform)
	{
		base.GoToPosition(parentTransform);
		base.transform.localPosition = this.holdingPosition;
		base.transform.localRotation = Quaternion.Euler(this.holdingRotation);
		base.transform.localScale = this.holdingScale;
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject == this.insideCollider)
		{
			this.isInside = true;
			return;
		}
		// The three volumes are checked in order. Leaving the inside or outside volume changes
		// nothing, so isInside keeps the last one entered, while inTruck is cleared on exit.
		if (other.gameObject == this.outsideCollider)
		{
			this.isInside = false;
			return;
		}
		if (other.gameObject == this.truckCollider)
		{
			this.inTruck = true;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject == this.truckCollider)
		{
			this.inTruck = false;
		}
	}

	public void LeftSuitcase()
	{
		if (this.isInside)
		{
			SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "LeftSuitcase"), 5f);
		}
	}

	public IEnumerator TriggerMikeConvo()
	{
		yield return new WaitForSeconds(1f);
		// Waits frame by frame until inTruck holds and either the back door is closed or the
		// player holds this suitcase.
		while (!this.inTruck || (this.truckBackDoor.doorOpen && this.cabinGameManager.playerController.currentHoldingObject != this))
		{
			yield return null;
		}
		yield break;
	}

	public override void Throw(Transform throwDirection, float throwSpeed = 200f)
	{
		base.transform.parent = null;
		this.rBody.isKinematic = false;
		this.rBody.AddForce(throwDirection.forward * throwSpeed);
		base.StartCoroutine(this.ThrowSound());
		this.pickedUpAgain = false;
		this.SetToDefault();
	}

	public void SetToDefault()
	{
		base.StartCoroutine(ResetLayerUnlessPickedUp());

		IEnumerator ResetLayerUnlessPickedUp()
		{
			float timer = 0f;
			bool pickedAgain = false;
			// Example: if the suitcase is thrown and clicked again 0.4 s later, pickedAgain
			// latches and the layer is left alone. The layer only returns to 0 when no pickup
			// happened during the whole second and nobody holds the suitcase at the end.
			while (timer < 1f)
			{
				timer += Time.deltaTime;
				if (this.pickedUpAgain)
				{
					pickedAgain = true;
				}
				yield return null;
			}
			if (this.cabinGameManager.playerController.currentHoldingObject != this && !pickedAgain)
			{
				base.gameObject.layer = 0;
			}
		}
	}

	public void MikePickUp()
	{
	}

	private IParkingLotItem.ParkingLotItem ParkingLotItem;

	[SerializeField]
	private Vector3 holdingPosition;

	[SerializeField]
	private Vector3 holdingRotation;

	[SerializeField]
	private Vector3 holdingScale;

	public GameObject insideCollider;

	public GameObject outsideCollider;

	public GameObject truckCollider;

	public bool isInside;

	[HideInInspector]
	public bool inTruck;

	public TruckBackDoor truckBackDoor;

	public CabinGameManager cabinGameManager;

	public bool pickedUpOnce;

	private bool pickedUpAgain;
}
