/*
 * Item carried only in the left hand, which reports itself to the coffee sequence as tea once
 * Start has run. Clicking it puts it in the player's left hand and resets the camera zoom, and
 * SetForUse detaches and hides it.
 */
using UnityEngine;

public class Bait : Holdable, Iinteractable,ICoffeeSequenceItem
{
    public bool isLeftObject = false;
    ICoffeeSequenceItem.CoffeeItem CoffeeItem;

    [SerializeField]
    private Vector3 holdingPosition;
    [SerializeField]
    private Vector3 holdingRotation;
    [SerializeField]
    private Vector3 holdingScale;
    [SerializeField]
    private UIManager currentSceneUImanager;


    public ICoffeeSequenceItem.CoffeeItem coffeeItem { get => CoffeeItem; set => CoffeeItem = value; }

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        if (playerController == null)
            playerController = PlayerController.GetInstance();

        // Only the left hand is checked because this item always goes there. If that hand is busy,
        // the HandsFull subtitle is shown with 5 as its duration and the item stays put.
        if (playerController.GetHoldingObjectLeft() != null)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HandsFull"), 5);
            return;
        }

        if (!playerController.firstPersonController.gameObject.activeSelf) return;
        playerController.HoldObjectLeft(this, true);
        // Holding it turns off zoom and the camera's FOV lock, then sets the field of view to 60,
        // so a click made while zoomed does not leave the view zoomed.
        playerController.firstPersonController.canZoomIn = false;
        (playerController as CabinPlayerController).lockCameraMovement.disableFov = true;
        playerController.firstPersonController.playerCamera.fieldOfView = 60f;
    }

    void Start()
    {
        // Until Start runs, coffeeItem keeps the enum's default value.
        CoffeeItem = ICoffeeSequenceItem.CoffeeItem.IsTea;
    }

    public override void SetForUse()
    {
        base.SetForUse();
        this.gameObject.transform.parent = null;
        this.gameObject.SetActive(false);
    }

    public override void GoToPosition(Transform parentTransform)
    {
        base.GoToPosition(parentTransform);
        // Runs after the base placement, so these inspector-set local values are the ones that
        // stay.
        transform.localPosition = holdingPosition;
        transform.localRotation = Quaternion.Euler(holdingRotation);
        transform.localScale = holdingScale;
    }
}
