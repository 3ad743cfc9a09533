/*
 * Forwards Unity's mouse callbacks on this object's collider to four UnityEvents that can be
 * assigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnTriggerMouseActions : MonoBehaviour
{
    public UnityEvent onMouseEnter;
    public UnityEvent onMouseExit;
    public UnityEvent onMouseDown;
    public UnityEvent onMouseUp;

    void OnMouseEnter()
    {
        onMouseEnter?.Invoke();
    }

    void OnMouseExit()
    {
        onMouseExit?.Invoke();
    }

    void OnMouseDown()
    {
        onMouseDown?.Invoke();
    }

    void OnMouseUp()
    {
        onMouseUp?.Invoke();
    }
}
