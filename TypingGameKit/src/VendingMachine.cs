/*
 * Clickable vending machine body that forwards every click to its VendingMachineManager, which it
 * looks up among its parents when none is assigned; the callback argument is unused.
 */
using UnityEngine;

public class VendingMachine : MonoBehaviour, Iinteractable
{
	[SerializeField]
	private VendingMachineManager vendingMachineManager;

	GameObject Iinteractable.gameObject => base.gameObject;

	public void Start()
	{
		if (vendingMachineManager == null)
		{
			vendingMachineManager = GetComponentInParent<VendingMachineManager>();
		}
	}

	void Iinteractable.Clicked(System.Action removedFromHand)
	{
		vendingMachineManager.InteractorClicked();
	}
}
