/*
 * A lure the player can pick up. Clicking it has the player controller hold it, and while it is
 * held its local position, rotation and scale come from the three serialized holding values. When
 * it is used, it is unparented and hidden.
 */
using UnityEngine;

public class LurePickable : Holdable, Iinteractable
{
    [SerializeField]
    private Vector3 holdingPosition;
    [SerializeField]
    private Vector3 holdingRotation;
    [SerializeField]
    private Vector3 holdingScale;

    /// <summary>
    /// The PlayerController is fetched on the first click if the field is still null.
    /// </summary>
    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        if (playerController == null)
        {
            playerController = PlayerController.GetInstance();
        }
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


    // Update is called once per frame
    void Update()
    {
        
    }

    GameObject Iinteractable.gameObject
    {
        get { return gameObject; }
    }
}
