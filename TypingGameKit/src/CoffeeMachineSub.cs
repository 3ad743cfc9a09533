/*
 * Inspector row mapping a machine state and held items to a subtitle key for ShowSubText.
 */
using UnityEngine;

[System.Serializable]
public class CoffeeMachineSub
{
    public CoffeeMachineManager.CoffeeMachineState coffeeMachineState;
    public ICoffeeSequenceItem.CoffeeItem[] coffeeItemStates;
    [TextArea(3,30)]
    public string coffeeMachineSubText;

}
