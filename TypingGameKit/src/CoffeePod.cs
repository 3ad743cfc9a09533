/*
 * A holdable coffee pod that tags itself CoffeePods in Awake. A click picks it up only when the
 * player's hands are empty. Once inserted into the machine, it turns off its collider and sits at
 * a serialized local pose under the transform it moves to.
 */
using UnityEngine;

public class CoffeePod : Holdable, Iinteractable, ICoffeeSequenceItem
{
    #region Icoffee
    private ICoffeeSequenceItem.CoffeeItem CoffeeItem;
    public ICoffeeSequenceItem.CoffeeItem coffeeItem { get => CoffeeItem; set => CoffeeItem = value; }
    #endregion
    [SerializeField ] Vector3 holdPos;
    [SerializeField ] Vector3 holdRot;

    private void Awake()
    {
        coffeeItem = ICoffeeSequenceItem.CoffeeItem.CoffeePods;
    }
    public void Clicked(System.Action removedFromHand)
    {
        if (playerController.GetHoldingObject() != null)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HandsFull"));
            return;
        }
        playerController.HoldObject(this);

    }
    public override void SetForUse()
    {
        base.SetForUse();
        GetComponent<Collider>().enabled = false;
    }

    /// <summary>
    /// holdPos and holdRot are applied as local values after the base move, so the pose is relative
    /// to the new parent.
    /// </summary>
    public override void GoToPosition(Transform parentTransform)
    {
        base.GoToPosition(parentTransform);
        transform.localPosition = holdPos;
        transform.localRotation = Quaternion.Euler(holdRot);
    }
    GameObject Iinteractable.gameObject => base.gameObject;
}
