/*
 * Sets the restroom door's openAmbience from the hallway door. It uses 0 when the hallway door is
 * open and -10 when it is closed. PlayerInsideRestroom stores a flag.
 */
using UnityEngine;

public class RestroomDoorAmbienceFix : MonoBehaviour
{
    [SerializeField] private OneSidedDoor restroomHallwayDoor, restroomDoor;
    private bool playerInsideRestroom;

    public void CheckHallwayDoorAndUpdateAmbience()
    {
        if (restroomHallwayDoor.IsOpen)
        {
            restroomDoor.openAmbience = 0;
        }
        else
        {
            restroomDoor.openAmbience = -10;
        }
    }

    public void PlayerInsideRestroom(bool isTrue)
    {
        playerInsideRestroom = isTrue;
    }
}
