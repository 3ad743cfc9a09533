/*
 * Ends the pizzeria scene through the game manager when the truck door is clicked while flagged
 * interactable.
 */
using UnityEngine;

public class PizzeriaTruckDoor : MonoBehaviour, Iinteractable
{
    public bool isinteractable = false;
    public PizzeriaGameManager pizzeriaGameManager;

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        if (isinteractable)
        {
            InteractDoor();
        }
    }

    public void InteractDoor()
    {
        pizzeriaGameManager.EndScene();
    }

}
