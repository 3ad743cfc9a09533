/*
 * Dispenses coffee cups from a pool of five copies, each created on first use, rotating through
 * the slots. With full hands the player gets the HandsFull hint. Otherwise the current cup is
 * deactivated and handed over; if that cup is still in use, one substitute slot is tried.
 */
using UnityEngine;

public class CupDispenser : MonoBehaviour, Iinteractable
{
    [SerializeField] CoffeeCup coffeeCup;
    [SerializeField] PlayerController playerController;
    public void Clicked(System.Action CallBack)
    {
        if (playerController == null)
        {
            playerController = PlayerController.GetInstance();
        }
        if (playerController.GetHoldingObject() != null)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HandsFull"));
            return;
        }
        // Wraps the index back to 0 when the previous click advanced it past the last slot.
        if (instanceIndex >= coffeeInstanceLength)
        {
            instanceIndex = 0;
        }
        if (coffeeInstances[instanceIndex] == null)
        {
            coffeeInstances[instanceIndex] = Instantiate(coffeeCup);
        }
        CoffeeCup fetchedCoffee = coffeeInstances[instanceIndex];
        // A cup still in use, such as one under the machine, is skipped for the next slot,
        // wrapping from 4 to 0; a replacement also in use is not handed out.
        if (!fetchedCoffee.gameObject.GetComponent<Holdable>().IsInUse())
        {
            fetchedCoffee.gameObject.SetActive(false);
            playerController.HoldObject(fetchedCoffee);
        }
        else
        {
            if (instanceIndex < coffeeInstanceLength - 1)
            {
                fetchedCoffee = coffeeInstances[++instanceIndex];
                if (fetchedCoffee.gameObject.GetComponent<Holdable>().IsInUse()) return;
                fetchedCoffee.gameObject.SetActive(false);
                playerController.HoldObject(fetchedCoffee);

            }
            else if (instanceIndex == coffeeInstanceLength - 1)
            {
                instanceIndex = 0;
                fetchedCoffee = coffeeInstances[instanceIndex];
                if (fetchedCoffee.gameObject.GetComponent<Holdable>().IsInUse()) return;
                fetchedCoffee.gameObject.SetActive(false);
                playerController.HoldObject(fetchedCoffee);
            }
        }
        // Advances past the slot handed out. For example, if slot 4 is in use, slot 0 is given and
        // the index ends at 1. When the substitute is also in use, the return above skips this
        // line, so the next click starts on the substitute.
        instanceIndex++;
    }
    private const int coffeeInstanceLength = 5;
    private CoffeeCup[] coffeeInstances = new CoffeeCup[coffeeInstanceLength];
    private int instanceIndex = 0;
    GameObject Iinteractable.gameObject => base.gameObject;
}
