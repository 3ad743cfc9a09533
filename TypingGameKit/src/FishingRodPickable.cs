/*
 * Lets the player take the fishing rod, either by clicking it or through PickUp, and hands it to
 * the PlayerController to hold. The first pickup sets the shed manager's pickedUpRodOnce flag and
 * primes Mike's cabin state. After that, the click path schedules MakeMikeTalk two seconds later,
 * while PickUp stores the cast controls text. GoToPosition applies the serialized hold transform,
 * enables the player's rod, builds its rope and items and then hides this pickup.
 */
using UnityEngine;

public class FishingRodPickable : Holdable, Iinteractable
{
    public CabinGameManager cabinGameManager;

    [SerializeField]
    private Vector3 holdingPosition;
    [SerializeField]
    private Vector3 holdingRotation;
    [SerializeField]
    private Vector3 holdingScale;

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        
        // The controller is looked up on first use and cached for later clicks.
        if (playerController == null)
        {
            playerController = PlayerController.GetInstance();
        }
        
        playerController.HoldObject(this, false);
        // The flag limits Mike's reset and the delayed talk to the first pickup only.
        if (!cabinGameManager.cabinHouseManager.shedManager.pickedUpRodOnce)
        {
            cabinGameManager.cabinHouseManager.shedManager.pickedUpRodOnce = true;

            cabinGameManager.mikeCabin.reachedConvo = false;
            cabinGameManager.mikeCabin.rodPickedUp = true;
                
            // Invoke finds the method by its string name, so MakeMikeTalk must keep this exact
            // name.
            Invoke("MakeMikeTalk", 2f);
        }
        (cabinGameManager.uiManager as CabinUIManager).ShowBaitUI();
    }

    public void PickUp()
    {
        if (playerController == null)
        {
            playerController = PlayerController.GetInstance();
        }

        playerController.HoldObject(this, false);
        if (!cabinGameManager.cabinHouseManager.shedManager.pickedUpRodOnce)
        {
            cabinGameManager.cabinHouseManager.shedManager.pickedUpRodOnce = true;

            cabinGameManager.mikeCabin.reachedConvo = false;
            cabinGameManager.mikeCabin.rodPickedUp = true;
            (cabinGameManager.uiManager as CabinUIManager).ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "Cast"));
            (cabinGameManager.uiManager as CabinUIManager).StoreControlsText();
        }
        (cabinGameManager.uiManager as CabinUIManager).ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "Cast"));
        (cabinGameManager.uiManager as CabinUIManager).StoreControlsText();
        (cabinGameManager.uiManager as CabinUIManager).ShowBaitUI();



    }

    public void MakeMikeTalk()
    {
        cabinGameManager.MikeTalks();
    }

    public override void SetForUse()
    {
        base.SetForUse();
        // Detaching means the hidden pickup no longer moves with its former parent.
        gameObject.transform.parent = null;
        gameObject.SetActive(false);
    }


    public override void GoToPosition(Transform parentTransform)
    {
        base.GoToPosition(parentTransform);
        this.transform.localPosition = holdingPosition;
        this.transform.localRotation = Quaternion.Euler(holdingRotation);
        this.transform.localScale = holdingScale;
        (playerController as CabinPlayerController).fishingRod.gameObject.SetActive(true);
        (playerController as CabinPlayerController).CreateRopeAndItems();
        // Only the player's rod object stays visible once this pickup has positioned itself and
        // switched off.
        gameObject.SetActive(false);
    }

    GameObject Iinteractable.gameObject => this.gameObject;
}
