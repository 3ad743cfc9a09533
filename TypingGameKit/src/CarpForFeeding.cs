/*
 * Carp the player can pick up into the right or left hand, chosen by isLeftObject, refused with a
 * "HandsFull" subtitle when that hand is taken. Trigger contacts pass it to the attic cat or set
 * its lighting anchor, and from Start on it reports itself as tea to the coffee sequence.
 */
using System;
using UnityEngine;

public class CarpForFeeding : Holdable, Iinteractable, ICoffeeSequenceItem
{
    public CabinGameManager cabinGameManager;
    public SkinnedMeshRenderer skinnedMeshRenderer;
    public Transform anchor;
    public bool isLeftObject;

    private ICoffeeSequenceItem.CoffeeItem CoffeeItem;

    [SerializeField] private Vector3 holdingPosition;
    [SerializeField] private Vector3 holdingRotation;
    [SerializeField] private Vector3 holdingScale;

    [SerializeField] private UIManager currentSceneUImanager;

    public ICoffeeSequenceItem.CoffeeItem coffeeItem
    {
        get { return CoffeeItem; }
        set { CoffeeItem = value; }
    }

    void Iinteractable.Clicked(Action removedFromHand)
    {
        if (playerController == null)
        {
            playerController = PlayerController.GetInstance();
        }
        // Only the hand this carp goes into is checked: a right-hand carp is refused while the
        // right hand holds something, a left-hand carp while the left one does. Clicks are also
        // ignored while the first-person controller object is inactive.
        Holdable holdable = playerController.GetHoldingObject();
        Holdable holdableLeft = playerController.GetHoldingObjectLeft();
        if (holdable && isLeftObject == false)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HandsFull"), 5f);
            return;
        }
        else if (isLeftObject && holdableLeft)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HandsFull"), 5f);
            return;
        }
        else if (!playerController.firstPersonController.gameObject.activeSelf)
        {
            return;
        }
        else
        {
            if (isLeftObject == false)
            {
                playerController.HoldObject(this, true);
            }
            else
            {
                playerController.HoldObjectLeft(this, true);
            }
        }
    }


    void Start()
    {
        CoffeeItem = ICoffeeSequenceItem.CoffeeItem.IsTea;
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

    public void SetAnchor()
    {
        // Unity then samples light and reflection probes at the anchor's position instead of the
        // mesh bounds' centre.
        skinnedMeshRenderer.probeAnchor = anchor;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Matched by object name; after the drop is reported to the attic cat the carp moves to
        // layer 1 and returns, so the anchor check is skipped.
        if (other.gameObject.name == "TriggerCarp")
        {
            cabinGameManager.cabinHouseManager.atticCat.CarpDropped(transform);
            gameObject.layer = 1;
            return;
        }

        if (other.gameObject.name == "TriggerCarpAnchor") SetAnchor();
    }

    GameObject Iinteractable.gameObject
    {
        get { return gameObject; }
    }
}
