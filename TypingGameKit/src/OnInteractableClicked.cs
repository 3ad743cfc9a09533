/*
 * Forwards a click to an inspector-wired event. With onlyOnce set, it sets enabled to false after
 * the first invoke.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnInteractableClicked : MonoBehaviour, Iinteractable
{
    [SerializeField]
    private UnityEvent OnClicked;
    
    [SerializeField]
    private bool onlyOnce;
    public void Clicked(System.Action removedFromHand = null)
    {
        OnClicked.Invoke();
        
        if (onlyOnce)
        {
            enabled = false;
        }
    }

    GameObject Iinteractable.gameObject => gameObject;
}
