/*
 * Clicking the trash can discards a held PizzaBox through the player controller and switches the
 * can's layer. A click while holding anything else, or nothing, does nothing.
 */
using UnityEngine;

public class TrashCan : MonoBehaviour, Iinteractable
{
    public PizzeriaGameManager pizzeriaGameManager;
    public PizzeriaPlayerController pizzeriaPlayerController;
    public SwitchObjectLayer trashCanLayer;

    void Iinteractable.Clicked(System.Action callBack)
    {
        if (pizzeriaPlayerController.currentHoldingObject is PizzaBox)
        {
            pizzeriaPlayerController.ThrowPizzaBox();
            trashCanLayer.SwitchToCustomLayer();
        }
    }

    GameObject Iinteractable.gameObject => gameObject;
}
