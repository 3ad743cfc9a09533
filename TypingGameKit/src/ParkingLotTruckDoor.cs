/*
 * Ends the parking-lot scene when the truck door is clicked, but only once bagPlaced is set.
 * Before that, a click shows a localized subtitle instead.
 */
using UnityEngine;

public class ParkingLotTruckDoor : MonoBehaviour
{
    public bool bagPlaced;
    public ParkingLotGameManager parkingLotGameManager;

    public void OnClick()
    {
        if (bagPlaced)
        {
            InteractDoor();
        }
        else
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "BagInTruck"), 5f);
        }
    }

    private void InteractDoor()
    {
        parkingLotGameManager.EndScene();
    }
}
