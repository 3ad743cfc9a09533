/*
 * Lets the player set a held stool down at a fixed spot. This activates the stool's slope, marks
 * the attic door's stool as set and clears the controls text.
 */
using UnityEngine;

public class SetStool : MonoBehaviour, Iinteractable
{
    public CabinGameManager cabinGameManager;

    public Stool stool;

    public GameObject stoolPosition;

    public AtticDoor atticDoor;

    public void Clicked(System.Action removedFromHand = null)
    {
         // Expects the player to be holding something; a held object without a Stool component is
         // ignored.
         if(cabinGameManager.playerController.currentHoldingObject.GetComponent<Stool>() != null)
            {
                //place stool here
                cabinGameManager.playerController.currentHoldingObject.transform.parent = stoolPosition.transform;
                cabinGameManager.playerController.currentHoldingObject.transform.localPosition = Vector3.zero;
                cabinGameManager.playerController.currentHoldingObject.transform.localEulerAngles = Vector3.zero;
                cabinGameManager.playerController.currentHoldingObject = null;
                stool.slope.SetActive(true);
                stool.boxCollider.enabled = false;
                stool.putDownAs.Play();
                // Once the stool is down, raycasts no longer hit this spot.
                this.gameObject.layer = 2; // ignoreraycast

                atticDoor.stoolSet = true;
        
                (cabinGameManager.uiManager as CabinUIManager).ClearControlsText();
            }
    }

    GameObject Iinteractable.gameObject => gameObject;
}
