/*
 * Raises UnityEvents when one specific GameObject enters, stays in or leaves this trigger. Enter
 * and exit alternate: enter fires only when the object is not already inside, and exit fires only
 * after an enter.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnTrigger : MonoBehaviour
{
    public GameObject enterGameObject;
    public UnityEvent triggerEvent;
    public UnityEvent triggerEventExit;
    public UnityEvent triggerEventStay;

    public bool onlyOnce;
    bool entered;
    bool exitFired;

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject == enterGameObject && !entered)
        {
            entered = true;
            triggerEvent.Invoke();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject == enterGameObject && entered && !exitFired)
        {
            // Without onlyOnce, clearing entered lets the next enter fire. With onlyOnce, entered
            // stays set and exitFired blocks further exits, so enter and exit each fire once.
            if(!onlyOnce) { entered = false; } else { exitFired = true; }

            triggerEventExit.Invoke();
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject == enterGameObject)
        {
            triggerEventStay.Invoke();
        }
    }
}
