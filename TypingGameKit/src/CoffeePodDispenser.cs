/*
 * Hands out coffee pods from a pool of five copies of the pod prefab, each created on first use,
 * moving through the slots round robin. A click with full hands shows HandsFull. Otherwise the
 * current slot's pod is deactivated and handed to the player, unless it is still in use, in which
 * case one more slot is tried.
 */
using UnityEngine;

public class CoffeePodDispenser : MonoBehaviour, Iinteractable
{
    [SerializeField] CoffeePod pod;
    [SerializeField] PlayerController playerController;
    public void Clicked(System.Action removedFromHand)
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
        if (instanceIndex >= podInstanceLength)
        {
            instanceIndex = 0;
        }
        if (podInstances[instanceIndex] == null)
        {
            podInstances[instanceIndex] = Instantiate(pod);
        }
        CoffeePod fetchedPod = podInstances[instanceIndex];
        
        // If the slot's pod is still inside the machine, the next slot is used, wrapping from slot
        // 4 to slot 0; a pod also in use there is not handed out.
        if (!fetchedPod.gameObject.GetComponent<Holdable>().IsInUse())
        {
            fetchedPod.gameObject.SetActive(false);
            playerController.HoldObject(fetchedPod, true);
        }
        else
        {
            if (instanceIndex < podInstanceLength - 1)
            {
                fetchedPod = podInstances[++instanceIndex];
                if (fetchedPod.gameObject.GetComponent<Holdable>().IsInUse()) return;
                fetchedPod.gameObject.SetActive(false);
                playerController.HoldObject(fetchedPod, true);

            }
            else if (instanceIndex == podInstanceLength - 1)
            {
                instanceIndex = 0;
                fetchedPod = podInstances[instanceIndex];
                if (fetchedPod.gameObject.GetComponent<Holdable>().IsInUse()) return;
                fetchedPod.gameObject.SetActive(false);
                playerController.HoldObject(fetchedPod, true);
            }
        }
        // Moves the rotation past the slot just handed out. For example, if slot 4 is in use, slot
        // 0 is given and the index ends at 1. When the substitute is also in use, the early return
        // skips this line, so the next click starts on the substitute.
        instanceIndex++;

    }
    private const int podInstanceLength = 5;
    private CoffeePod[] podInstances = new CoffeePod[podInstanceLength];
    private int instanceIndex = 0;
    GameObject Iinteractable.gameObject => base.gameObject;
}
