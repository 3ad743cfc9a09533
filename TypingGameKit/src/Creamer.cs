/*
 * A creamer item tagged IsCreamer in Start. Clicking it puts it in the player's hand without
 * checking whether the hand is already full. While held, it takes a serialized local pose and
 * scale. When used, it is detached and deactivated. Throwing first restores a fixed scale of 3.
 */
using UnityEngine;

public class Creamer : Holdable, Iinteractable, ICoffeeSequenceItem
{
    private PlayerController playerController;
    private ICoffeeSequenceItem.CoffeeItem CoffeeItem;
    [SerializeField] Vector3 holdingPosition;
    [SerializeField] Vector3 holdingRotation;
    [SerializeField] Vector3 holdingScale;
    private Vector3 initScale = new Vector3(3,3,3);
    public ICoffeeSequenceItem.CoffeeItem coffeeItem { get => CoffeeItem; set => CoffeeItem = value; }
    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        if (playerController == null)
        {
            playerController = PlayerController.GetInstance();
        }
        playerController.HoldObject(this);
    }
    private void Start()
    {
        CoffeeItem = ICoffeeSequenceItem.CoffeeItem.IsCreamer;
    }

    public override void SetForUse()
    {
        base.SetForUse();
        gameObject.transform.parent = null;
        gameObject.SetActive(false);
    }
    /// <summary>
    /// GoToPosition applied holdingScale, so the scale is reset to initScale before the base throw
    /// launches it.
    /// </summary>
    public override void Throw(Transform throwDirection, float throwSpeed =200)
    {
        transform.localScale = initScale;
        base.Throw(throwDirection,throwSpeed);
    }
    public override void GoToPosition(Transform parentTransform)
    {
        base.GoToPosition(parentTransform);
        transform.localPosition = holdingPosition;
        transform.localRotation = Quaternion.Euler(holdingRotation);
        transform.localScale = holdingScale;
    }
    GameObject Iinteractable.gameObject => base.gameObject;
}
