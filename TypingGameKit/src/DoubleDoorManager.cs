/*
 * Keeps an occlusion portal open while either door of a pair is open. Opening any door opens the
 * portal, and a close shuts the portal only when both doors report closed.
 */
using UnityEngine;

public class DoubleDoorManager : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.OcclusionPortal portal;
    [SerializeField]
    private CabinDoor[] doors;

    private void Awake()
    {
        foreach (var door in doors)
        {
            door.OnDoorOpened += DisableOcclusionPortal;
            door.OnDoorClosed += CheckOcclusionPortal;
        }
    }
    private void CheckOcclusionPortal()
    {
        // Reads only indices 0 and 1, so doors must hold at least two entries.
        if (!doors[0].IsOpen && !doors[1].IsOpen)
        {
            portal.open = false;
        }
    }
    private void DisableOcclusionPortal()
    {
        portal.open = true;
    }
}
