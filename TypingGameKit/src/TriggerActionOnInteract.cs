/*
 * Runs an Action set from code when the object is clicked through Iinteractable. Nothing happens
 * until SetActionToTrigger is called, and each new call replaces the previous action.
 */
using System;
using UnityEngine;

public class TriggerActionOnInteract : MonoBehaviour, Iinteractable
{
    private Action actionToTrigger;
    
    public void SetActionToTrigger(Action action)
    {
        this.actionToTrigger = action;
    }
    void Iinteractable.Clicked(Action removedFromHand = null)
    {
        actionToTrigger?.Invoke();
    }
}
