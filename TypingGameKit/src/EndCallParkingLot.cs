/*
 * Plays the Lean GUI pulse on the end-call element whenever HangUpPhone is called.
 */
using Lean.Gui;
using UnityEngine;

public class EndCallParkingLot : MonoBehaviour
{
    [SerializeField] private LeanPulse endCallPulse;
    public void HangUpPhone()
    {
        endCallPulse.Pulse();
    }
}
