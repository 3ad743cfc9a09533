/*
 * Runs the cabin oven. A click while holding a casserole dish seats it at the place point, and the
 * door's closed event then starts cooking after a delay, with running audio, the door light and an
 * emissive glow. Placement, cooking and completion are tracked by separate flags, so the expected
 * order is Clicked (or a testing-mode setup), door close, SetCasseroleIsCooked, then OvenComplete.
 * While cooking, the door is locked, and a separate trigger answers clicks on it with a subtitle.
 * Other code switches the running volume for the basement and plays the take-out sound.
 */
using System;
using System.Collections;
using UnityEngine;

public class Oven : MonoBehaviour, Iinteractable
{
    [Header("References")] [SerializeField]
    private Transform placePoint;

    [SerializeField] private CabinDoorWithLight ovenDoor;

    [SerializeField] private MeshRenderer ovenMeshRenderer;
    /// <summary>
    /// Kept inactive until cooking starts; while active it answers clicks on the locked door with
    /// the cooking subtitle.
    /// </summary>
    [SerializeField] private TriggerActionOnInteract doorNotInteractibleTrigger;

    [Header("Audio Related")] [SerializeField]
    private AudioSource audioSource;
    [SerializeField] private AudioSource ovenEndAS;
    [SerializeField] private AudioClip ovenRunningClip;
    [SerializeField] private AudioClip ovenCompleteClip;
    [SerializeField] private AudioClip takeCasseroleOutOfOvenSFX;
    [SerializeField] private float ovenRunningVolume = 1f;
    
    /// <summary>
    /// Applied by SetOvenVolumeToBasementLevel; SetOvenVolumeToNormal restores ovenRunningVolume.
    /// </summary>
    [SerializeField] private float ovenRunningVolumeWhenInBasement = 0.3f;

    /// <summary>
    /// Seconds TurnOnOvenRoutine waits after the door closes before the oven starts, 2 by default.
    /// </summary>
    [SerializeField] private float ovenStartDelayAfterClosingDoor = 2f;
    [SerializeField] private float takeCasseroleOutOfOvenSFXVolume = 0.05f;
    [SerializeField] private float placeCasseroleInOvenClipVolume = 0.05f;

    [SerializeField] private AudioClip placeCasseroleInOvenClip;
    [SerializeField] private AudioSource ovenBeep;

    public event Action OnCasserolePlacedInOven;
    public event Action OnOvenTurnedOn;

    private bool isCasseroleCooked;

    private CabinPlayerController playerController;

    private bool isCasserolePlaced;

    /// <summary>
    /// Latches after the first start, so later turn-ons configure the source without calling Play
    /// again.
    /// </summary>
    private bool ovenStartSoundPlayed;

    private const string EMISSION = "_EMISSION";
    /// <summary>
    /// Set only by the finished-oven testing setup; when true, placing the dish does not raise
    /// OnCasserolePlacedInOven.
    /// </summary>
    private bool hasOvenOpenCompleted;

    private CasseroleDish casserole;
    /// <summary>
    /// Set by PlaceObjectAtPlacePoint; TurnOnOven does nothing while it is false, so closing the
    /// door of an empty oven has no effect.
    /// </summary>
    private bool ovenCanTurnOn;

    /// <summary>
    /// Once OvenComplete sets it, the cooking subtitle is suppressed even if the trigger still
    /// fires.
    /// </summary>
    private bool ovenCookingCompleted;

    private void Awake()
    {
        // The door's closed event takes a parameterless handler, which is why the one-line
        // TurnOnOven overload exists; OvenComplete removes this subscription.
        ovenDoor.OnDoorClosed += TurnOnOven;
        doorNotInteractibleTrigger.gameObject.SetActive(false);
    }

    private void ShowOvenIsCookingSub()
    {
        // Shows the subtitle for 5 seconds, and only while cooking is not complete.
        if(!ovenCookingCompleted) SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "OvenCooking"), 5f);
    }

    private void TurnOnOven()
    {
        TurnOnOven(true);
    }

    /// <summary>
    /// Locks and disables the door, arms the subtitle trigger, then starts the delayed routine;
    /// playBeepSFX false lets the testing setups start without the beep.
    /// </summary>
    private void TurnOnOven(bool playBeepSFX = true)
    {
        if (ovenCanTurnOn)
        {
            ovenDoor.SetInteractable(false);
            ovenDoor.enabled = false;
            
            doorNotInteractibleTrigger.gameObject.SetActive(true);
            doorNotInteractibleTrigger.SetActionToTrigger(() => ShowOvenIsCookingSub());
            StartCoroutine(TurnOnOvenRoutine());
        }

        IEnumerator TurnOnOvenRoutine()
        {
            // The light goes off on close and only comes back on if the routine finds a placed,
            // uncooked dish after the delay.
            ovenDoor.TurnLightOff();
            yield return new WaitForSeconds(ovenStartDelayAfterClosingDoor);

            // Checked after the wait, so a dish marked cooked during the delay does not start the
            // running loop.
            if (isCasserolePlaced)
            {
                if (!isCasseroleCooked)
                {
                    if (playBeepSFX)
                    {
                        ovenBeep.Play();
                    }

                    ovenDoor.TurnLightOn();
                    audioSource.clip = ovenRunningClip;
                    audioSource.volume = ovenRunningVolume;
                    if (!ovenStartSoundPlayed)
                    {
                        audioSource.Play();
                        ovenStartSoundPlayed = true;
                    }

                    // Set after Play; the running clip repeats until OvenComplete or
                    // SetCasseroleIsCooked stops the source.
                    audioSource.loop = true;
                    ovenMeshRenderer.material.EnableKeyword(EMISSION);
                    OnOvenTurnedOn?.Invoke();
                }
            }
        }
    }

    public void SetOvenVolumeToBasementLevel()
    {
        audioSource.volume = ovenRunningVolumeWhenInBasement;
    }

    public void SetOvenVolumeToNormal()
    {
        audioSource.volume = ovenRunningVolume;
    }

    /// <summary>
    /// Ends cooking. Unsubscribing first means later door closes never restart the oven. The door
    /// component is re-enabled but left non-interactable, and the completion clip plays on the
    /// separate ovenEndAS source.
    /// </summary>
    public void OvenComplete()
    {
        ovenDoor.OnDoorClosed -= TurnOnOven;
        ovenDoor.enabled = true;
        ovenDoor.SetInteractable(false);
        audioSource.loop = false;
        audioSource.Stop();
        ovenDoor.TurnLightOff();
        ovenMeshRenderer.material.DisableKeyword(EMISSION);
        ovenEndAS.PlayOneShot(ovenCompleteClip, 1f);
        ovenCookingCompleted = true;
    }

    private void Start()
    {
        // Clicked reads the held object through this cast controller, so it must be set before the
        // first click.
        playerController = PlayerController.GetInstance() as CabinPlayerController;
    }

    /// <summary>
    /// Handles three cases: a held casserole is placed only if none is placed yet, any other held
    /// object shows the DidNotGoThere subtitle, and an empty hand does nothing.
    /// </summary>
    public void Clicked(Action removedFromHand = null)
    {
        var currentHoldingObject = playerController.GetHoldingObject();
        var currentHoldingObjectTransform = currentHoldingObject != null ? currentHoldingObject.transform : null;

        if (currentHoldingObjectTransform != null &&
            currentHoldingObjectTransform.GetComponent<CasseroleDish>() != null)
        {
            if (!isCasserolePlaced)
            {
                //Place casserole obj at place point
                PlaceObjectAtPlacePoint(currentHoldingObjectTransform);
                
                casserole = currentHoldingObjectTransform.GetComponent<CasseroleDish>();
                casserole.canHold = false;
                casserole.SetIsPlacedInOven(true);
                isCasserolePlaced = true;
                audioSource.loop = false;
                audioSource.PlayOneShot(placeCasseroleInOvenClip, placeCasseroleInOvenClipVolume);
                // The door keeps its light on after closing; SetCasseroleIsCooked clears this.
                ovenDoor.SetKeepLightOnAfterClosingDoor(true);
                // The hand is cleared directly, leaving the dish parented to the place point.
                playerController.currentHoldingObject = null;
            }
        }
        else if (currentHoldingObjectTransform != null &&
                 currentHoldingObjectTransform.GetComponent<CasseroleDish>() == null)
        {
            Debug.Log("Showing Didnt go there sub");
            SubTextManager.GetInstance()
                .ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "DidNotGoThere"), 5f);
        }
    }

    /// <summary>
    /// Reparents the object to placePoint with zero local position and rotation, so it takes the
    /// place point's pose exactly, and enables turning the oven on.
    /// </summary>
    public void PlaceObjectAtPlacePoint(Transform currentHoldingObjectTransform)
    {
        ovenCanTurnOn = true;
        currentHoldingObjectTransform.SetParent(placePoint);
        currentHoldingObjectTransform.SetLocalPositionAndRotation(Vector3.zero, Quaternion.Euler(Vector3.zero));
        if (!hasOvenOpenCompleted)
        {
            OnCasserolePlacedInOven?.Invoke();
        }
    }

    /// <summary>
    /// Marks the dish cooked, disarms the subtitle trigger, stops the running audio, then hands off
    /// to CasseroleCooked.
    /// </summary>
    public void SetCasseroleIsCooked()
    {
        isCasseroleCooked = true;
        ovenDoor.SetInteractable(false);
        doorNotInteractibleTrigger.gameObject.SetActive(false);
        ovenDoor.SetKeepLightOnAfterClosingDoor(false);
        audioSource.Stop();
        StartCoroutine(CasseroleCooked());
    }

    IEnumerator CasseroleCooked()
    {
        // Waits for a dish reference, which the click or a testing path sets; then makes the dish
        // holdable and, 2 seconds later, lets the player use the door.
        yield return new WaitUntil(() => casserole != null);
        casserole.canHold = true;
        yield return new WaitForSeconds(2f);
        ovenDoor.SetInteractable(true);
    }

    public void PlayCasseroleTakeOutOfOvenSFX()
    {
        audioSource.PlayOneShot(takeCasseroleOutOfOvenSFX, takeCasseroleOutOfOvenSFXVolume);
    }

    /// <summary>
    /// Testing setup that puts the given dish in and starts the oven as if the door had just
    /// closed, without the beep; casserole is assigned first so CasseroleCooked can proceed later.
    /// </summary>
    public void TestingModeStartInKitchenAfterOvenStart(Transform casseroleTransform)
    {
        casserole = casseroleTransform.GetComponent<CasseroleDish>();
        PlaceObjectAtPlacePoint(casseroleTransform);
        isCasserolePlaced = true;
        ovenDoor.SetKeepLightOnAfterClosingDoor(true);
        ovenDoor.SetInteractable(false);
        TurnOnOven(false);
        casserole.SetIsPlacedInOven(true);
        ovenDoor.TurnLightOn();
    }

    /// <summary>
    /// Same setup for a finished oven: hasOvenOpenCompleted is set before placing so
    /// OnCasserolePlacedInOven stays silent, and OvenComplete runs 5 seconds later through Invoke
    /// by name.
    /// </summary>
    public void TestingModeStartInKitchenAfterOvenComplete(Transform casseroleTransform)
    {
        casserole = casseroleTransform.GetComponent<CasseroleDish>();
        hasOvenOpenCompleted = true;
        PlaceObjectAtPlacePoint(casseroleTransform);
        isCasserolePlaced = true;
        ovenDoor.SetKeepLightOnAfterClosingDoor(true);
        ovenDoor.SetInteractable(false);
        TurnOnOven(false);
        ovenDoor.TurnLightOn();
        casserole.SetIsPlacedInOven(true);
        Invoke(nameof(OvenComplete), 5f);
    }
}
