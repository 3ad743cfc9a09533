/*
 * Adds one fixed amount to the ATM's running withdrawal total each time its button is clicked.
 */
using UnityEngine;

public class ATMWithdrawAmountButton : MonoBehaviour
{
    [SerializeField] private ATMManager atmManager;
    [SerializeField] private float withdrawalValue = 100f;

    public void OnButtonClick()
    {
        atmManager.AddWithdrawalAmount(withdrawalValue);
    }
}
