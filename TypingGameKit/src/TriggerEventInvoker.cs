/*
 * Raises UnityEvents when enterGameObject enters or leaves this trigger, and records which of the
 * two happened last in isTriggered.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerEventInvoker : MonoBehaviour
{
    public UnityEvent onTriggerEnterEvent;
    public UnityEvent onTriggerExitEvent;

    public GameObject enterGameObject;

    public bool isTriggered;
    [SerializeField] private bool onlyOnce;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject != enterGameObject) { return;  }

        isTriggered = true;
        if (onTriggerEnterEvent != null) { onTriggerEnterEvent.Invoke(); }

        // With onlyOnce set, the object deactivates itself after the first matching enter.
        if (onlyOnce) { gameObject.SetActive(false); }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject != enterGameObject) { return;  }

        isTriggered = false;
        if (onTriggerExitEvent != null) { onTriggerExitEvent.Invoke(); }

        if (onlyOnce) { gameObject.SetActive(false); }
    }
}
