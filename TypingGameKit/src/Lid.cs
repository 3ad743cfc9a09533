/*
 * A lid the player can pick up from a click, tagged as the IsLid item for the coffee sequence.
 * When held it uses its own local offset, rotation and scale; when used it is detached and hidden.
 */
using UnityEngine;

public class Lid : Holdable, Iinteractable, ICoffeeSequenceItem
{
    [SerializeField] private Vector3 holdingPosition;
    [SerializeField] private Vector3 holdingRotation;
    [SerializeField] private Vector3 holdingScale;

    /// <summary>
    /// Start sets this back to IsLid, overwriting any value given through the setter before Start
    /// runs.
    /// </summary>
    private ICoffeeSequenceItem.CoffeeItem CoffeeItem = ICoffeeSequenceItem.CoffeeItem.IsLid;
    public ICoffeeSequenceItem.CoffeeItem coffeeItem
    {
        get => CoffeeItem;
        set => CoffeeItem = value;
    }

    GameObject Iinteractable.gameObject => gameObject;

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        // Looked up lazily, because the reference may not be set in the Inspector.
        if (playerController == null)
        {
            playerController = PlayerController.GetInstance();
        }

        // Only one object can be held at a time. A full hand shows the HandsFull subtitle for 5
        // seconds instead.
        if (playerController.GetHoldingObject() != null)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HandsFull"), 5f);
            return;
        }

        playerController.HoldObject(this);
    }

    private void Start()
    {
        CoffeeItem = ICoffeeSequenceItem.CoffeeItem.IsLid;
    }

    public override void SetForUse()
    {
        base.SetForUse();
        // Unparented and deactivated, so a used lid leaves the player's hand and the scene.
        gameObject.transform.parent = null;
        gameObject.SetActive(false);
    }

    public override void GoToPosition(Transform parentTransform)
    {
        base.GoToPosition(parentTransform);
        // The stored holding offset, rotation and scale are applied after the base call, relative
        // to whatever parent it leaves the lid under.
        transform.localPosition = holdingPosition;
        transform.localRotation = Quaternion.Euler(holdingRotation);
        transform.localScale = holdingScale;
    }
}
