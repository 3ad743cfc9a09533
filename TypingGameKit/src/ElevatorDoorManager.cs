/*
 * Slides two elevator doors between serialized open and closed local positions. Awake places them
 * to match isOpen. Clicked and PlayDoorAnimationNow both start one coroutine that plays a sound,
 * raises ambience through the game manager, lerps both doors over doorAnimationTime and then flips
 * isOpen. isTransitioning blocks overlapping runs, so requests made while the doors move are
 * ignored.
 */
using System.Collections;
using UnityEngine;

// Trigger Interface  
public class ElevatorDoorManager : MonoBehaviour, Iinteractable {

    [SerializeField] private bool isOpen;

    public bool IsOpen => isOpen;

    [Tooltip("The time it takes in second to open/close")]
    [SerializeField] private float doorAnimationTime = 1.5f;

    [Header("References")]
    [SerializeField] private ParkingLotElevatorManager parkingLotElevator;

    [SerializeField] private Transform DoorLeft;
    [SerializeField] private Transform DoorRight;

    [Header("Door Values")]
    [SerializeField] private Vector3 openedLeft;
    [SerializeField] private Vector3 closedLeft;
    [SerializeField] private Vector3 openedRight;
    [SerializeField] private Vector3 closedRight;

    [Header("Audio")]
    [SerializeField] private AudioSource doorsAudioSource;
    [SerializeField] private AudioClip doorOpenSFX;
    [SerializeField] private AudioClip doorCloseSFX;

    private bool isTransitioning;
    public bool IsTransitioning => isTransitioning;

    // Initialize doors based on the elevator's position  
    void Awake() {
        InitializeDoors();

        // To allow testing open close outside of the lot elevator
        if (parkingLotElevator.IsTesting) return;

    }

    private void InitializeDoors() {
        DoorLeft.localPosition = isOpen ? openedLeft : closedLeft;
        DoorRight.localPosition = isOpen ? openedRight : closedRight;
    }

    public void Clicked(System.Action removedFromHand = null) {

        Debug.Log("Play Door Animation bro! :D");
        StartCoroutine(PlayDoorAnimation());
    }

    /// <summary>
    /// Must be assigned, since every door animation calls IncreaseAmb on it.
    /// </summary>
    [SerializeField] private ParkingLotGameManager parkingLotGameManager;

    public void PlayDoorAnimationNow() {
        StartCoroutine(PlayDoorAnimation());
    }

    public IEnumerator PlayDoorAnimation() {
        // A second start while the doors are moving exits at once, so the move in progress
        // finishes undisturbed.
        if (isTransitioning) yield break;
        isTransitioning = true;

        float timer = 0f;

        // Current state  
        Vector3 startLeftPos = isOpen ? openedLeft : closedLeft;
        // Start and target come from the stored positions, not from where the doors are now, so
        // the doors snap to the start pose on the first frame.
        Vector3 startRightPos = isOpen ? openedRight : closedRight;

        // Target state  
        Vector3 newLeftPos = isOpen ? closedLeft : openedLeft;
        Vector3 newRightPos = isOpen ? closedRight : openedRight;

        if (!isOpen) doorsAudioSource.PlayOneShot(doorOpenSFX); // If close, play open sfx
        else doorsAudioSource.PlayOneShot(doorCloseSFX, 0.6f);  // Otherwise, play close sfx

        // Enable ambience to grab attention on sol next
        parkingLotGameManager.IncreaseAmb();

        // Lerp over time  
        while (timer < doorAnimationTime) {
            // Progress is timer over doorAnimationTime: with 1.5 s, the doors are halfway after
            // 0.75 s. The loop exits before reaching 1, so the assignments after it land exactly
            // on the target.
            DoorLeft.localPosition = Vector3.Lerp(startLeftPos, newLeftPos, timer / doorAnimationTime);
            DoorRight.localPosition = Vector3.Lerp(startRightPos, newRightPos, timer / doorAnimationTime);

            timer += Time.deltaTime;
            yield return null;
        }

        // Ensure final positions  
        DoorLeft.localPosition = newLeftPos;
        DoorRight.localPosition = newRightPos;

        // Toggle state
        isOpen = !isOpen;
        // Cleared only after isOpen flips, so the next request moves the doors in the opposite
        // direction.
        isTransitioning = false;
    }
}
