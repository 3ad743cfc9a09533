/*
 * Decides what a click on the sink does, based on what the CabinPlayerController is holding. With
 * empty hands, or with a first held object that has no CasseroleIngredientObject, the player sees
 * the "GetPlates" subtitle. With only one hand full they see "DoBothPlates". Only when both hands
 * are full does the player move to the sink. The second held object is never checked for any
 * component.
 */
using UnityEngine;

public class SinkClickable : MonoBehaviour, Iinteractable
{
    public CabinGameManager cabinGameManager;
    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        // The checks run in order and each one returns early, so a later check can rely on the
        // earlier ones having failed.
        if ((cabinGameManager.playerController as CabinPlayerController).currentHoldingObject == null)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "GetPlates"), 5f);
            return;
        }
        if ((cabinGameManager.playerController as CabinPlayerController).currentHoldingObject != null && (cabinGameManager.playerController as CabinPlayerController).currentHoldingObject.GetComponent<CasseroleIngredientObject>() == null)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "GetPlates"), 5f);
            return;
        }
        if ((cabinGameManager.playerController as CabinPlayerController).currentHoldingObject != null && (cabinGameManager.playerController as CabinPlayerController).currentSecondHoldingObject == null)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "DoBothPlates"), 5f);
            return;
        }
        if ((cabinGameManager.playerController as CabinPlayerController).currentHoldingObject != null && (cabinGameManager.playerController as CabinPlayerController).currentSecondHoldingObject != null)
        {
            (cabinGameManager.playerController as CabinPlayerController).MoveToSink();
        }
    }

    GameObject Iinteractable.gameObject => gameObject;
}
