using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Runs the elevator ride floor by floor, updating the display and sliding the exterior planes. It
/// then activates and opens the doors and allows throwing.
/// </summary>
public class ParkingLotElevatorManager : MonoBehaviour {
    [Tooltip("Can manually move emission planes and interact with door, animation is skipped")]
    [SerializeField] private bool isTesting = true;

    [Tooltip("Time elevator will wait before opening the doors")]
    [SerializeField] private float waitTimeOnArrival = 1f;
    public bool IsTesting => isTesting;

    [Header("Floors & Display")]
    [SerializeField] private TMP_Text floorTMPText;
    [SerializeField] private List<FloorInfo> floors;
    [SerializeField] private Material displayMaterial;

    [Header("On Reaching floor")]
    [SerializeField] private UnityEvent OnReachingDestinationFloor;

    [Header("External planes")]
    [SerializeField] private Transform emissionPlanesTransform;
    [SerializeField] private Vector3 emissionPlanesStartPos;
    [SerializeField] private Vector3 emissionPlanesEndPos;

    [Header("Managers")]
    [SerializeField] private ElevatorDoorManager elevatorDoorManager;
    [SerializeField] private ParkingLotGameManager parkingLotGameManager;
    [SerializeField] private ParkingLotUIManager parkingLotUIManager;

    [Header("Audio")]
    [SerializeField] private AudioSource elevatorAudioSource;
    [SerializeField] private AudioSource effectsAudioSource;
    [SerializeField] private AudioClip elevatorMovingAmbience;
    [SerializeField] private AudioClip arrivalSFX;

    public Texture originalEmissionMap;

    private bool travelling;
    private float tripTime;

    [SerializeField] private BoxCollider doorAntiThrowTrigger; // Turns off when elevator arrives, Trigger box collider that prevents us from throwing the suitcase outside before reaching 1st floor
    void Start() {
        // The starting emission map is kept so that quitting can restore it, because SetTexture
        // changes this material for everything using it.
        originalEmissionMap = displayMaterial.GetTexture("_EmissionMap");

        // Testing skips the ride. The arrival event fires at once, the doors stay active for
        // manual use, tripTime stays 0 and the anti-throw trigger stays on.
        if (IsTesting) {
            OnReachingDestinationFloor.Invoke();
            return;
        } 

        FindTotalTripTime();

        StartCoroutine(PlayElevatorAnimation());

        // Doors stay inactive during the ride so they cannot be clicked; the coroutine touches
        // them only at the end.
        elevatorDoorManager.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sums every floor's time, e.g. three floors of 4 s give 12 s. It accumulates, so a second
    /// call would double it.
    /// </summary>
    private void FindTotalTripTime() {
        foreach (var floor in floors) {
            tripTime += floor.travelTime;
        }
    }

    private IEnumerator PlayElevatorAnimation() {
        // Elevator is currently moving, return out of coroutine to prevent overriding  
        if (travelling) yield break;

        // Flag elevator as moving  
        travelling = true;

        // Play elevator moving ambience 
        PlayAudio(elevatorAudioSource, elevatorMovingAmbience, elevatorAudioSource.volume, true);

        // floorTimer restarts on each floor, while outsideTimer runs across the whole trip to
        // drive the planes.
        float floorTimer = 0f, outsideTimer = 0f;

        foreach (var floor in floors) {

            // Update display text  
            floorTMPText.text = floor.floorIndex;
            displayMaterial.SetTexture("_EmissionMap", floor.emissiveMap);

            // Floors without a sound are allowed.
            if (floor.floorSound != null) elevatorAudioSource.PlayOneShot(floor.floorSound);

            // Stay in each floor for its travel time  
            // Move exterior planes meanwhile as the elevator takes time on each floor
            while (floorTimer < floor.travelTime) {

                // outsideTimer / tripTime runs 0 to 1 over the ride; 6 s into a 12 s trip puts the
                // planes halfway. This loop runs only when travelTime is positive, so tripTime is
                // too.
                emissionPlanesTransform.localPosition = Vector3.Lerp(emissionPlanesStartPos,
                    emissionPlanesEndPos, outsideTimer / tripTime);

                outsideTimer += Time.deltaTime;
                floorTimer += Time.deltaTime;
                yield return null;
            }

            // Overshoot from the last frame is discarded, so each floor gets at least its full
            // travel time.
            floorTimer = 0;
        }

        // Elevator arrived, enable doors to interact with them
        elevatorDoorManager.gameObject.SetActive(true);

        // The doors are active before listeners run, so the doors can be used from the event.
        OnReachingDestinationFloor.Invoke();

        // After waitTimeOnArrival seconds, open door to interact with it
        yield return new WaitForSeconds(waitTimeOnArrival);
        // Needs the door object active, which the lines above ensure.
        elevatorDoorManager.PlayDoorAnimationNow();

        // Disable anti elevator throw, so we can now throw the suitcase outside the elevator
        DisableAntiThroDoorTriggerAndResetControlText();

        // Reset flags for next function call (if ever)  
        travelling = false;
    }

    // Disable anti-door-throw, so we can now throw the suitcase freely
    // Then show and enable hints of how to throw, on the control text, and the clue circle on pick up
    public void DisableAntiThroDoorTriggerAndResetControlText() {

        // Disabled before the early returns so throwing is allowed even when the texts are left
        // alone.
        doorAntiThrowTrigger.enabled = false; // stop preventing us from throwing outside the elevator

        // Conversation text takes priority over control hints.
        if (parkingLotUIManager.inCoversation) return; // Dont overide conversation texts

        // If we are about to phone anyway, dont show how to throw
        if (parkingLotGameManager.isPhoneRinging) {
            // An incoming call shows only the hang-up hint, not the throw hint.
            parkingLotUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "EscToHangUp"));
            return;
        }

        // Now we can finally do something, so show player hows to throw/interact or call
        if (parkingLotGameManager.parkingLotPlayerController.currentHoldingObject != null) {
            // Throw hint and item use appear only while something is held; otherwise the control
            // text is unchanged.
            parkingLotUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "Throw")); // Show throw control when only player has picked something
            parkingLotUIManager.EnableItemUse();
        }
    }
 
    /// <summary>
    /// Replaces whatever clip the source had and restarts it.
    /// </summary>
    private void PlayAudio(AudioSource audioSource, AudioClip audioClip, float volume, bool isLoop) {
        audioSource.clip = audioClip;
        audioSource.volume = volume;
        audioSource.loop = isLoop;

        audioSource.Play();
    }

    private void OnApplicationQuit() {
        // Restores the display texture so the material does not keep the last floor's map.
        displayMaterial.SetTexture("_EmissionMap", originalEmissionMap);
    }
}

/// <summary>
/// One display step of the ride: label, emission map, optional sound and seconds spent there. The
/// constructor leaves emissiveMap null.
/// </summary>
[System.Serializable]
public class FloorInfo {
    public string floorIndex;
    public Texture emissiveMap;
    public AudioClip floorSound;
    public float travelTime = 4f;

    public FloorInfo(string index, AudioClip sound, float time) {
        floorIndex = index;
        floorSound = sound;
        travelTime = time;
    }
}
