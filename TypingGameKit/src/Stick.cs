/*
 * A coffee-sequence stick the player can pick up. Clicking it makes PlayerController hold it,
 * unless the hands are already full, in which case a five-second subtitle is shown instead. Start
 * tags it as the stick item. GoToPosition applies serialized local offsets after the base
 * placement.
 */
using UnityEngine;

public class Stick : Holdable, Iinteractable, ICoffeeSequenceItem
{
    GameObject Iinteractable.gameObject { get { return gameObject; } }

    private ICoffeeSequenceItem.CoffeeItem CoffeeItem;
    public ICoffeeSequenceItem.CoffeeItem coffeeItem { get { return CoffeeItem; } set { CoffeeItem = value; } }

	[SerializeField] Vector3 holdingPosition;
	[SerializeField] Vector3 holdingRotation;
	[SerializeField] Vector3 holdingScale;

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        // The PlayerController singleton is fetched lazily on the first click if none was
        // assigned.
        if (playerController == null) playerController = PlayerController.GetInstance();

        if (playerController.GetHoldingObject() != null)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HandsFull"), 5.0f);
            return;
        }

        playerController.HoldObject(this, false);
    }


    void Start()
    {
        CoffeeItem = ICoffeeSequenceItem.CoffeeItem.IsStick;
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
}
