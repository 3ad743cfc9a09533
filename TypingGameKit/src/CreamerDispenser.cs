/*
 * Gives out creamers from five instances, each created on first use, in strict rotation, and shows
 * HandsFull when the player already holds something. It never checks whether an instance is in
 * use, so the sixth click takes slot 0 again and hands that same object out wherever it is.
 */
using UnityEngine;

public class CreamerDispenser : MonoBehaviour, Iinteractable
{
    [SerializeField] Creamer creamer;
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
        if (instanceIndex >= creamerInstanceLength)
        {
            instanceIndex = 0;
        }
        if (creamerInstances[instanceIndex] == null)
        {
            creamerInstances[instanceIndex] = Instantiate(creamer);
        }
        creamerInstances[instanceIndex].gameObject.SetActive(false);
        playerController.HoldObject(creamerInstances[instanceIndex],true);
        instanceIndex++;
    }
    private const int creamerInstanceLength = 5;
    private Creamer[] creamerInstances = new Creamer[creamerInstanceLength];
    private int instanceIndex = 0;
    GameObject Iinteractable.gameObject => base.gameObject;
}
