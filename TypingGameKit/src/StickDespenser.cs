/*
 * Dispenses sticks from a pool of five copies, each created on first use, in rotation, and does
 * nothing at all when the player's hands are full. The current stick is deactivated and handed
 * over unless it is still in use, in which case one substitute slot is tried.
 */
using UnityEngine;
public class StickDespenser : MonoBehaviour, Iinteractable
{
    [SerializeField] Stick stick;
    [SerializeField] PlayerController playerController;
    public void Clicked(System.Action CallBack)
    {
        if (playerController == null)
        {
            playerController = PlayerController.GetInstance();
        }
        if (playerController.GetHoldingObject() != null)
        {
            return;
        }
        // Wraps the index back to 0 when the previous click advanced it past the last slot.
        if (instanceIndex >= stickInstanceLength)
        {
            instanceIndex = 0;
        }
        if (stickInstances[instanceIndex] == null)
        {
            stickInstances[instanceIndex] = Instantiate(stick);
        }
        
        Stick fetchedStick = stickInstances[instanceIndex];
        // Skips a stick still in use for the next slot, wrapping from 4 to 0; a replacement also
        // in use is not handed out.
        if (!fetchedStick.gameObject.GetComponent<Holdable>().IsInUse())
        {
            fetchedStick.gameObject.SetActive(false);
            playerController.HoldObject(fetchedStick);

        }
        else
        {
            if (instanceIndex < stickInstanceLength - 1)
            {
                fetchedStick = stickInstances[++instanceIndex];
                if (fetchedStick.gameObject.GetComponent<Holdable>().IsInUse()) return;
                fetchedStick.gameObject.SetActive(false);
                playerController.HoldObject(fetchedStick);

            }
            else if (instanceIndex == stickInstanceLength - 1)
            {
                instanceIndex = 0;
                fetchedStick = stickInstances[instanceIndex];
                if (fetchedStick.gameObject.GetComponent<Holdable>().IsInUse()) return;
                fetchedStick.gameObject.SetActive(false);
                playerController.HoldObject(fetchedStick);
            }
        }
        // Advances past the slot handed out. For example, if slot 4 is in use, slot 0 is given and
        // the index ends at 1. When the substitute is also in use, the return above skips this
        // line, so the next click starts on the substitute.
        instanceIndex++;

    }
    private const int stickInstanceLength = 5;
    private Stick[] stickInstances = new Stick[stickInstanceLength];
    private int instanceIndex = 0;
    GameObject Iinteractable.gameObject => base.gameObject;
}
