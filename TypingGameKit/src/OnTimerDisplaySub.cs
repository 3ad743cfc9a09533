/*
 * Shows a localized subtitle after a set number of seconds. It then either disables itself or
 * starts the countdown again.
 */
using UnityEngine;

public class OnTimerDisplaySub : MonoBehaviour
{
    private float currentTimer;
    [SerializeField] private float seconds = 5f;
    [SerializeField] private bool onlyOnce = true;
    [SerializeField] private string subKey = "TripSnowStarted";

    [Header("Road Trip")]
    [SerializeField] private MikeInCar mikeInCar;

    private void Update()
    {
        currentTimer += Time.deltaTime;

        if (currentTimer >= seconds)
        {
            // If no MikeInCar is assigned, the subtitle always shows. If one is assigned, the
            // subtitle is skipped while Mike is in a conversation, but the countdown still resets
            // or disables below, so that showing is lost.
            if (mikeInCar != null)
            {
                if (!mikeInCar.mikeinConversation)
                {
                    SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", subKey), 5f);
                }
            }
            else
            {
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", subKey), 5f);
            }

            if (onlyOnce)
            {
                this.enabled = false;
            }
            else
            {
                // Resetting to zero rather than subtracting seconds drops the overshoot, so each
                // interval is slightly longer than seconds.
                currentTimer = 0;
            }
        }

    }
}
