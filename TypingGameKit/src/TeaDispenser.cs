using System;
using UnityEngine;

/// <summary>
/// Hands out tea bags from a pool of up to five instances, created lazily.
/// </summary>
public class TeaDispenser : MonoBehaviour, Iinteractable
{
    [SerializeField] private Tea tea;

    [SerializeField] private PlayerController playerController;
    /// <summary>
    /// The array size must match teaInstanceLength.
    /// </summary>
    private Tea[] teaInstances= new Tea[teaInstanceLength];
    private const int teaInstanceLength = 5;
    private int instanceIndex=0;

    public void Clicked(Action removedFromHand)
    {
        if (playerController == null) playerController = PlayerController.GetInstance();

        if (playerController.GetHoldingObject() != null)
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HandsFull"), 5f);
        else
        {
            //instanceArray can not be randomly accessed since order is not set according to previous holders
            //use increment to overcome the shifting issues
            if (instanceIndex >= teaInstanceLength)
                instanceIndex = 0;
            
            //Check if there is reference to a mem. loc. or empty memory loc
            if (teaInstances[instanceIndex] == null) teaInstances[instanceIndex] = Instantiate(tea);

            Tea newTeaBag = teaInstances[instanceIndex]; //referencing to instance
            // If the current slot is in use, the next slot is tried, wrapping from 4 back to 0.
            // A bag also in use there is not handed out.
            if (!newTeaBag.gameObject.GetComponent<Holdable>().IsInUse())
            {
                newTeaBag.gameObject.SetActive(false);
                playerController.HoldObject(newTeaBag,true);
            }
            else //Check if instance one is used or unavailable
            {
                if (instanceIndex < (teaInstanceLength-1))
                {
                    // The pre-increment moves the index before the final increment below. A bag
                    // from slot 2 leaves the index at 4, for example.
                    newTeaBag = teaInstances[++instanceIndex];
                    if (newTeaBag.gameObject.GetComponent<Holdable>().IsInUse()) return;
                    newTeaBag.gameObject.SetActive(false);
                    playerController.HoldObject(newTeaBag,true);
                }
                else if (instanceIndex == (teaInstanceLength-1))
                {
                    instanceIndex = 0;
                    newTeaBag = teaInstances[instanceIndex];
                    if (newTeaBag.gameObject.GetComponent<Holdable>().IsInUse()) return;
                    newTeaBag.gameObject.SetActive(false);
                    playerController.HoldObject(newTeaBag,true);
                }
            }
            
            // Moves past the slot just given so the next click starts at the following slot.
            instanceIndex++; //Since it checks previous state
        }
    }

    GameObject Iinteractable.gameObject {
        get { return gameObject; }
    }
}
