/*
 * Holdable pickup that, when clicked, goes into the player's hand through the PlayerController
 * singleton, fetched on first click; while held it takes the serialized local pose, and once used
 * it is unparented and hidden.
 */
using System;
using UnityEngine;

public class CannedFish : Holdable, Iinteractable
{
    [SerializeField] private Vector3 holdingPosition;
    [SerializeField] private Vector3 holdingRotation;
    [SerializeField] private Vector3 holdingScale;

    void Iinteractable.Clicked(Action removedFromHand)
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

    /// <summary>
    /// The local pose is applied after the base call so it overrides whatever the base leaves.
    /// </summary>
    public override void GoToPosition(Transform parentTransform)
    {
        base.GoToPosition(parentTransform);
        transform.localPosition = holdingPosition;
        transform.localRotation = Quaternion.Euler(holdingRotation);
        transform.localScale = holdingScale;
    }

    GameObject Iinteractable.gameObject
    {
        get
        {
            return gameObject;
        }
    }
}
