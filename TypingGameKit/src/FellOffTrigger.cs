/*
 * Shows the localized FellOff subtitle for five seconds when ShowFellOffSub is called.
 */
using UnityEngine;

public class FellOffTrigger : MonoBehaviour
{
    public void ShowFellOffSub()
    {
        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "FellOff"), 5f);
    }
}
