/*
 * Forwards a call on its object to LerpAnimatedBox on the assigned PizzaBoxesManager.
 */
using UnityEngine;

public class BoxAnimEventCall : MonoBehaviour
{
    [SerializeField] private PizzaBoxesManager pizzaBoxManager;

    public void CallLerpFunction()
    {
        pizzaBoxManager.LerpAnimatedBox();
    }
}
