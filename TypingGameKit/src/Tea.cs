/*
 * A pickable tea bag that marks itself as IsTea in the coffee sequence, which makes the tap refuse
 * it. Clicking puts it in the player's hand. While held it takes the serialized local position,
 * rotation and scale, and once used it is detached and hidden.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.PlayerLoop;

public class Tea : Holdable, Iinteractable, ICoffeeSequenceItem
{
    private ICoffeeSequenceItem.CoffeeItem CoffeeItem;

    public ICoffeeSequenceItem.CoffeeItem coffeeItem
    {
        get { return CoffeeItem; }
        set { CoffeeItem = value; }
    }

    [SerializeField] private Vector3 holdingPosition;
    [SerializeField] private Vector3 holdingRotation;
    [SerializeField] private Vector3 holdingScale;
    

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        // The player controller is fetched on the first click.
        if (playerController == null) playerController = PlayerController.GetInstance();
        playerController.HoldObject(this,false);
    }
    
    // Start is called before the first frame update
    private void Start()
    {
        CoffeeItem = ICoffeeSequenceItem.CoffeeItem.IsTea;
    }

    public override void SetForUse()
    {
        base.SetForUse();
        
        // Detached from any parent and deactivated after the base handling.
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

    GameObject Iinteractable.gameObject {
        get { return gameObject; }
    }
}
