/*
 * Stops the player throwing while the bag is inside this zone. Entering clears the controls text
 * and disables item use. Leaving restores them, unless a neighbouring zone still holds the bag.
 * While the phone is ringing, the throw UI is not touched on entry, and on exit the hang-up prompt
 * is shown instead. ResetAbilityToThrowAndDisableTrigger restores the same prompt and then
 * deactivates the zone.
 */
using UnityEngine;

public class ParkingLotAntiThrowZone : MonoBehaviour
{
    [SerializeField] private ParkingLotUIManager parkingLotUIManager;
    [SerializeField] private GameObject playerBagGameobject;
    [SerializeField] private ParkingLotPlayerController parkingLotPlayerController;
    [SerializeField] private ParkingLotGameManager parkingLotGameManager;
    [SerializeField] private ParkingLotAntiThrowZone[] neighbourAntiThrowZones;

    public bool triggerd = false;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == playerBagGameobject)
        {
            triggerd = true;
            // While the phone rings, the controls text and item use are left alone, so the ringing
            // prompt stays visible.
            if (!parkingLotGameManager.isPhoneRinging)
            {
                parkingLotUIManager.ClearControlsText();
                parkingLotUIManager.DisableItemUse();
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        // Once triggerd is set, later stay calls return early, so the UI calls are not repeated on
        // every physics step.
        if (triggerd)
        {
            return;
        }

        // This repeats the enter logic for a bag that is inside the zone while triggerd is false.
        if (other.gameObject == playerBagGameobject)
        {
            triggerd = true;
            if (!parkingLotGameManager.isPhoneRinging)
            {
                parkingLotUIManager.ClearControlsText();
                parkingLotUIManager.DisableItemUse();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject == playerBagGameobject)
        {
            // If a neighbour zone still holds the bag, this zone only clears its own flag and
            // keeps throwing disabled.
            foreach (var item in neighbourAntiThrowZones)
            {
                if (item.triggerd)
                {
                    triggerd = false;
                    return;
                }
            }

            if (parkingLotGameManager.isPhoneRinging)
            {
                parkingLotUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "EscToHangUp"));
            }
            else if (parkingLotPlayerController.currentHoldingObject != null)
            {
                parkingLotUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "Throw"));
                parkingLotUIManager.EnableItemUse();
            }

            triggerd = false;
        }
    }

    public void ResetAbilityToThrowAndDisableTrigger()
    {
        if (parkingLotGameManager.isPhoneRinging)
        {
            parkingLotUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "EscToHangUp"));
        }
        else if (parkingLotPlayerController.currentHoldingObject != null)
        {
            parkingLotUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "Throw"));
            parkingLotUIManager.EnableItemUse();
        }

        triggerd = false;
        // The flag is cleared before the zone deactivates, so a neighbour's exit check does not
        // see it as holding the bag.
        gameObject.SetActive(false);
    }
}
