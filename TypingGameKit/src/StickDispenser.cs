/*
 * Hands out sticks from a pool of up to five lazily created instances, stepping through the array
 * with instanceIndex each time the player clicks with empty hands.
 */
using UnityEngine;

public class StickDispenser : MonoBehaviour, Iinteractable
{
    GameObject Iinteractable.gameObject { get { return gameObject; } }

    [SerializeField] Stick stick;
	[SerializeField] PlayerController playerController;


	Stick[] stickInstances = new Stick[stickInstanceLength];
	const int stickInstanceLength = 5;
	int instanceIndex = 0;



	public void Clicked(System.Action removedFromHand)
	{
		if (playerController == null) playerController = PlayerController.GetInstance();

        if (playerController.GetHoldingObject() != null) return;

        // Wraps the index to 0 once it runs past the last slot, so the pool reuses instances
        // instead of growing.
        if (instanceIndex >= stickInstanceLength)
        {
            instanceIndex = 0;

        }

        // An instance is created only the first time its slot is visited.
        if (stickInstances[instanceIndex] == null) stickInstances[instanceIndex] = Instantiate(stick);

		Stick holdableStick = stickInstances[instanceIndex];

		if (!holdableStick.gameObject.GetComponent<Holdable>().IsInUse())
		{
            holdableStick.gameObject.SetActive(false);
            playerController.HoldObject(holdableStick, true);
		}

		else
		{
            // When the current stick is still in use, the next slot is tried, or slot 0 after the
            // last. If that one is also in use, the click does nothing and the index is not
            // advanced.
            if (instanceIndex < stickInstanceLength-1)
			{
                instanceIndex++;
                
                holdableStick = stickInstances[instanceIndex];
                if (holdableStick.gameObject.GetComponent<Holdable>().IsInUse()) return;
                holdableStick.gameObject.SetActive(false);
                playerController.HoldObject(holdableStick, true);
			}

			else if (instanceIndex == stickInstanceLength - 1)
			{
                instanceIndex = 0;

                holdableStick = stickInstances[instanceIndex];
                if (holdableStick.gameObject.GetComponent<Holdable>().IsInUse()) return;
                holdableStick.gameObject.SetActive(false);
                playerController.HoldObject(holdableStick, true);
			}

		}

        instanceIndex++;
	}


}
