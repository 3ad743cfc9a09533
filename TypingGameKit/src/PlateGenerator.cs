/*
 * Hands the player a fresh plate from the stack on each click when their hand is empty and no
 * dialogue is running, and plays a pickup sound. After the twentieth plate a MadeMess subtitle
 * appears, just once.
 */
using UnityEngine;

public class PlateGenerator : MonoBehaviour, Iinteractable
{
    [SerializeField] private Holdable platePrefab;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip plateGetSFX;
    [SerializeField] private CabinPlayerController cabinPlayerController;
    [SerializeField] private CabinGameManager cabinGameManager;

    /// <summary>
    /// Counts every plate handed out; hasShowedSub keeps the subtitle from repeating after it
    /// reaches 20.
    /// </summary>
    private int platesCounter;

    private bool hasShowedSub;

    void Iinteractable.Clicked(System.Action removedFromHand = null)
    {
        Debug.Log("Clicked on Plates Stack");
        if (cabinPlayerController.GetHoldingObject() == null && !cabinGameManager.playerTalking)
        {
            Debug.Log("Player holding object was null");
            var plate = Instantiate(platePrefab);
            cabinPlayerController.HoldObject(plate);
            PlayGetPlateSFX();
            platesCounter++;
            if (!hasShowedSub && platesCounter >= 20)
            {
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "MadeMess"), 5f);
                hasShowedSub = true;
            }
        }
    }

    public void PlayGetPlateSFX()
    {
        audioSource.PlayOneShot(plateGetSFX);
    }

    private void Start()
    {
        // Replaces the inspector reference with the scene's player controller cast to the cabin
        // type.
        cabinPlayerController = PlayerController.GetInstance() as CabinPlayerController;
    }

    GameObject Iinteractable.gameObject => gameObject;
}
