/*
 * Starts the linked elevator door animation as a coroutine owned by this button.
 */
using UnityEngine;

public class ElevatorButtonOutside : MonoBehaviour, Iinteractable
{
    public ElevatorDoorManager elevatorDoorManager;
    public void Clicked(System.Action removedFromHand = null)
    {
        StartCoroutine(elevatorDoorManager.PlayDoorAnimation());

    }
    GameObject Iinteractable.gameObject => base.gameObject;
}
