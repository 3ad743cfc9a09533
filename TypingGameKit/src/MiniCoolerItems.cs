/*
 * An item stored in the mini cooler that the player takes into the right or left hand, chosen by
 * isLeftObject. Clicking it clears isInsideMinicooler, which removes it from the cooler's show,
 * hide and pose-restore handling, and sets its layer to 0. SetForUse detaches and hides it, and
 * GoToPosition applies the inspector holding pose.
 */
using UnityEngine;

public class MiniCoolerItems : Holdable, Iinteractable, IMiniCoolerItem
{
    public bool isLeftObject;

    public IMiniCoolerItem.MiniCoolerItem MiniCoolerItem;
    /// <summary>
    /// Exposes the serialized field through the interface property.
    /// </summary>
    public IMiniCoolerItem.MiniCoolerItem miniCoolerItem { get { return MiniCoolerItem; } set { MiniCoolerItem = value; } }
    [SerializeField] private Vector3 holdingPosition;
    [SerializeField] private Vector3 holdingRotation;
    [SerializeField] private Vector3 holdingScale;

    internal override void Start()
    {
        base.Start();
    }

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        if (playerController == null)
            playerController = PlayerController.GetInstance();

        if (!isLeftObject)
        {
            playerController.HoldObject(this, false);
        }
        else
        {
            playerController.HoldObjectLeft(this, false);
        }

        // From here on MiniCooler.SetActiveMiniCoolerItems skips this item.
        isInsideMinicooler = false;
        gameObject.layer = 0;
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

    public void Unparent()
    {
        transform.parent = null;
    }

    /// <summary>
    /// Starts true; in this class only Clicked clears it.
    /// </summary>
    [HideInInspector] public bool isInsideMinicooler = true;

}
