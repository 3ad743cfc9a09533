/*
 * Toggles the truck's back-door layer together with an anti-throw zone. At Start it moves the door
 * to its custom layer and activates the zone. The other method restores the door's layer and lets
 * the zone give back throwing before it deactivates.
 */
using UnityEngine;

public class AntiBagTruckToggle : MonoBehaviour
{
    [SerializeField] private SwitchObjectLayer backDoorLayer;
    [SerializeField] private ParkingLotAntiThrowZone antiThrowZone;

    void Start()
    {
        EnableAntiColliderAndEnableBackDoor();
    }

    public void DisableAntiColliderAndEnableBackDoor()
    {
        backDoorLayer.SwitchToOriginalLayer();
        antiThrowZone.ResetAbilityToThrowAndDisableTrigger();
    }

    public void EnableAntiColliderAndEnableBackDoor()
    {
        backDoorLayer.SwitchToCustomLayer();
        antiThrowZone.gameObject.SetActive(true);
    }
}
