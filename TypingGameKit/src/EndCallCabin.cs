/*
 * Plays the end-call button's LeanPulse when HangUpPhone is called.
 */
using Lean.Gui;
using UnityEngine;

public class EndCallCabin : MonoBehaviour
{
    [SerializeField]
    private LeanPulse endCallPulse;
    
    public void HangUpPhone()
    {
        endCallPulse.Pulse();
    }
}
