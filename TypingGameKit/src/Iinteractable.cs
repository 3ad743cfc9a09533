/*
 * Clickable object contract; Clicked takes an optional callback that defaults to null.
 */
using System;
using UnityEngine;

public interface Iinteractable
{
    void Clicked(Action removedFromHand = null);
    GameObject gameObject { get; }
}
