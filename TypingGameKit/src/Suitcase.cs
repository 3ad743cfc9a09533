/*
 * A suitcase the player carries in the parking lot. Trigger colliders track whether it is inside,
 * outside or in the truck. Once it lies in the truck, unheld, with the back door closed, Update
 * starts a coroutine that triggers Mike's second conversation. Throw uses either the base throw
 * or, when teleportingBagNextToMike is set, a push along bagThrowVector. PlaceBagNextToMike
 * teleports the bag instead, and teleportedBag limits these moves to one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Suitcase : Holdable, Iinteractable
{
    GameObject Iinteractable.gameObject { get { return gameObject; } }

	private IParkingLotItem.ParkingLotItem ParkingLotItem;
	public IParkingLotItem.ParkingLotItem parkingLotItem { get { return ParkingLotItem; } set { ParkingLotItem = value; } }

	[SerializeField] Vector3 holdingPosition;
	[SerializeField] Vector3 holdingRotation;
	[SerializeField] Vector3 holdingScale;
	

	public GameObject elevatorCollider;
	public GameObject outsideCollider;
	public GameObject truckCollider;

	public bool isInside = true;
	public bool inTruck;

	public MikeParkingLot mike;
	public TruckBackDoor truckBackDoor;

	public bool conversationTriggered = false;

	public ParkingLotPlayerController parkingLotPlayerController;
	public ParkingLotGameManager parkingLotGameManager;
	public ParkingLotUIManager parkingLotUIManager;

    [SerializeField] private SwitchObjectLayer switchObjectLayer;


	public bool teleportingBagNextToMike;
    public bool teleportedBag;
	[SerializeField] AudioClip placeBagOnGroundSound;
	[SerializeField] Transform bagTeleportPointDuringFirstConvo;
    [SerializeField] Transform bagThrowVector;
	private void Start()
	{
		rBody = GetComponent<Rigidbody>();
		ParkingLotItem = IParkingLotItem.ParkingLotItem.suitcase;
	}

	void Iinteractable.Clicked(System.Action removedFromHand)
	{
		if (playerController == null) playerController = PlayerController.GetInstance();

		playerController.HoldObject(this, false);
	}

    public override void SetForUse()
    {
        base.SetForUse();

        gameObject.transform.parent = null;
        gameObject.SetActive(false); 
		
    }


    public override void GoToPosition(Transform parentTransform)
    {
        base.GoToPosition(parentTransform);

        transform.localPosition = holdingPosition;
        transform.localRotation = Quaternion.Euler(holdingRotation);
        transform.localScale = holdingScale;
    }


    void Update()
    {

		// conversationTriggered is set before the coroutine starts, so this check fires only once.
		if (inTruck && !truckBackDoor.doorOpen && !conversationTriggered && parkingLotPlayerController.currentHoldingObject != this)
		{
			conversationTriggered = true;

			StartCoroutine(TriggerMikeConvo());
		}
    }

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject == elevatorCollider) 
		{ 
			isInside = true;
            return; 
		}

		else if (other.gameObject == outsideCollider) 
		{
			isInside = false;
			return;
		}


		else if (other.gameObject == truckCollider) 
		{ 
			inTruck = true;

            switchObjectLayer.SwitchToCustomLayer();
        }
	}

	private void OnTriggerExit(Collider other)
	{
		// Only the truck flag clears on exit; isInside changes only when the elevator or outside
		// trigger is entered.
		if (other.gameObject == truckCollider) inTruck = false;

	}

	public void LeftSuitcase()
	{
		if (isInside)
		{
			SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "LeftSuitcase"), 5.0f);
		}
	}

    public IEnumerator TriggerMikeConvo()
	{
		yield return new WaitForSeconds(1);

		// After one second, waits until the bag is in the truck and either the door is closed or
		// the player is holding the bag.
		while(!inTruck || (truckBackDoor.doorOpen && parkingLotPlayerController.currentHoldingObject != this))
		{		
			yield return null;
		}

		mike.Triggerconversation2();
	}

	public override void Throw(Transform throwDirection, float throwSpeed = 200)
	{

		if (!teleportingBagNextToMike)
		{
			base.Throw(throwDirection, throwSpeed);

		}

		else
		{
			// With teleporting enabled, the bag is thrown next to Mike only if the player is
			// holding something; SetToDefault runs either way.
			if (parkingLotPlayerController.currentHoldingObject != null)
			{
				ThrowBagNextToMike();

			}

		}

		SetToDefault();

	}


	public void PlaceBagNextToMike()
	{
		

		if (teleportedBag) return;

		teleportedBag = true;

		transform.parent = null;
		transform.SetPositionAndRotation(bagTeleportPointDuringFirstConvo.position, bagTeleportPointDuringFirstConvo.rotation);
		// Making the body non-kinematic returns the bag to physics, and clearing
		// currentHoldingObject and the controls text releases it from the player.
		rBody.isKinematic = false;
		
		GetComponent<AudioSource>().PlayOneShot(placeBagOnGroundSound);
		parkingLotPlayerController.currentHoldingObject = null;

		parkingLotUIManager.ClearStoredControlsText();
		parkingLotUIManager.ClearControlsText();

		Debug.Log("TELEPORTED"); 
	}
    public void ThrowBagNextToMike()
    {
        if (teleportedBag) return;

        teleportedBag = true;

        transform.parent = null;
        rBody.isKinematic = false;
        rBody.AddForce(bagThrowVector.forward * 200);

        GetComponent<AudioSource>().PlayOneShot(placeBagOnGroundSound);
        parkingLotPlayerController.currentHoldingObject = null;

        parkingLotUIManager.ClearStoredControlsText();
        parkingLotUIManager.ClearControlsText();

        Debug.Log("THROWING FROM THROW VECTOR");

        SetToDefault();
    }

    public void SetToDefault()
    {
        StartCoroutine(ResetLayerAfterDelay());
    }


    private IEnumerator ResetLayerAfterDelay()
    {
        // The layer is changed for one second after release, then set back to layer 0.
        gameObject.layer = 22;
        yield return new WaitForSeconds(1);
        gameObject.layer = 0;
    }
}
