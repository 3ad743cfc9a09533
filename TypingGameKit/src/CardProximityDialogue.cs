/*
 * Shows a subtitle once the active ATM card is at least dialogueDistance from this object, then
 * disables itself so the message is not repeated.
 */
using UnityEngine;

public class CardProximityDialogue : MonoBehaviour
{
    [SerializeField] private float dialogueDistance = 2f;
    [SerializeField] private GameObject atmCard;

    void Update()
    {
        if (!atmCard.activeSelf) { return; }
        
        if (Vector3.Distance(atmCard.transform.position, transform.position) >= dialogueDistance)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "LeftATMCard"), 5.0f);
            enabled = false;
        }

    }
}
