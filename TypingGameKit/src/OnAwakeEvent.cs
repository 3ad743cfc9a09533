/*
 * Invokes the UnityEvent set up in the Inspector once, during this object's Awake.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnAwakeEvent : MonoBehaviour
{
    [SerializeField] private UnityEvent OnAwake;

    private void Awake()
    {
        OnAwake.Invoke();
    }
}
