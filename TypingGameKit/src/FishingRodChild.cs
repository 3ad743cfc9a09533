/*
 * Relays MoveFloater and BringBack calls from a child object to its assigned FishingRod.
 */
using UnityEngine;

public class FishingRodChild : MonoBehaviour
{
    public FishingRod fishingRod;

    public void MoveFloater()
    {
        fishingRod.MoveFloater();
    }

    public void BringBack()
    {
        fishingRod.BringBack();
    }


}
