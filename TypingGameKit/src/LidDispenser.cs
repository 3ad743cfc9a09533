/*
 * Hands out lids from a pool of up to five instances, created lazily and used in rotation. Each
 * click with empty hands tries the current slot, then the next one, then wraps to slot 0 from the
 * last slot. A free lid is deactivated and passed to the player to hold.
 */
using UnityEngine;

public class LidDispenser : MonoBehaviour, Iinteractable
{
    [SerializeField] private Lid lid;
    [SerializeField] private PlayerController playerController;

    /// <summary>
    /// Fixed pool of five slots. A slot stays null until the rotation first reaches it, and then
    /// Instantiate fills it.
    /// </summary>
    private Lid[] lidInstances = new Lid[lidInstanceLength];
    private const int lidInstanceLength = 5;
    private int instanceIndex = 0;

    public void Clicked(System.Action CallBack)
    {
        if (playerController == null)
        {
            playerController = PlayerController.GetInstance();
        }

        if (playerController.GetHoldingObject() != null)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HandsFull"), 5f);
            return;
        }

        // Wraps the rotation. For example, after the fifth lid instanceIndex is 5, so the next
        // click starts again at slot 0.
        if (instanceIndex >= lidInstanceLength)
        {
            instanceIndex = 0;
        }

        // Empty slots are filled on first use, so at most five lids ever exist.
        if (lidInstances[instanceIndex] == null)
        {
            lidInstances[instanceIndex] = Instantiate(lid);
        }

        var currentLid = lidInstances[instanceIndex];
        // The lid is deactivated before HoldObject is called, so it only becomes visible through
        // the holding code.
        if (!currentLid.gameObject.GetComponent<Holdable>().IsInUse())
        {
            currentLid.gameObject.SetActive(false);
            playerController.HoldObject(currentLid, true);
        }
        else if (instanceIndex < lidInstanceLength - 1
                 && !lidInstances[instanceIndex + 1].gameObject.GetComponent<Holdable>().IsInUse())
        {
            // The current lid is busy, so the next slot is used and the index moves forward.
            currentLid = lidInstances[++instanceIndex];
            currentLid.gameObject.SetActive(false);
            playerController.HoldObject(currentLid, true);
        }
        else if (instanceIndex == lidInstanceLength - 1
                 && !lidInstances[0].gameObject.GetComponent<Holdable>().IsInUse())
        {
            // When the last slot is busy, slot 0 is tried if its lid is free.
            instanceIndex = 0;
            currentLid = lidInstances[instanceIndex];
            currentLid.gameObject.SetActive(false);
            playerController.HoldObject(currentLid, true);
        }

        // Advances even when no lid was free, so the next click starts one slot further on.
        instanceIndex++;
    }

    GameObject Iinteractable.gameObject => gameObject;
}
