/*
 * Invokes the UnityEvent set up in the Inspector once, during this object's Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class OnStartEvent : MonoBehaviour
{
    [SerializeField] private UnityEvent OnStart;

    void Start()
    {
        OnStart.Invoke();
    }
}
