/*
 * Invokes an Inspector-assigned UnityEvent when the object is clicked through Iinteractable; the
 * removedFromHand argument is not used.
 */
using UnityEngine.Events;
using UnityEngine;
using System;

public class TriggerEventOnInteract : MonoBehaviour, Iinteractable
{
    public UnityEvent triggerEvent;
    void Iinteractable.Clicked(Action removedFromHand = null)
    {
        triggerEvent.Invoke();
    }
}
