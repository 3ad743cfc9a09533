using System;
using UnityEngine;

/// <summary>
/// A listener subscribed after the object is already active doesn't hear that enable, only later
/// changes.
/// </summary>
public class GameObjectActivationNotifier : MonoBehaviour
{
    // Define an event for enabled and disabled states
    public event Action OnGameObjectEnabled;
    public event Action OnGameObjectDisabled;

    // This method will be called whenever the GameObject is enabled
    private void OnEnable()
    {
        OnGameObjectEnabled?.Invoke();
    }

    // This method will be called whenever the GameObject is disabled
    private void OnDisable()
    {
        OnGameObjectDisabled?.Invoke();
    }
}
