using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base of the cabin's doors: a click opens or closes it, the door turns (or slides) over half a
/// second, its sounds go out through OnDoorPlaySound and the ambient mix follows it. The host and
/// Mike open and close it through OpenDoorNPC, CloseDoorHost and CloseDoorMike, which the scene's
/// NPC triggers call.
/// </summary>
public class CabinDoor : MonoBehaviour, Iinteractable
{
    private enum DoorOpeningAxis
    {
        Xaxis,
        Yaxis,
        Zaxis
    }

    private enum DoorPosition
    {
        Outside,
        Inside,
        DeepInside
    }

    // Shared by every door: the host and Mike scripts set them while they walk through the house.
    public static bool hostWillClose;
    public static bool mikeWillClose;
    public static bool hostSetsNonInteractive;

    public CabinGameManager cabinGameManager;
    public bool isInteractable = true;
    public bool isLocked;
    public bool hasKey;
    public bool mikeIsInside;
    public bool isPlayerInsideBedroom;
    public bool affectsAudioMixer = true;
    public float doorRotationAngle = -90f;

    public event Action OnDoorOpened;
    public event Action OnDoorClosed;
    public event Action OnAfterDoorClosed;
    /// <summary>
    /// Raised only when the player's click opens the door, not when code or an NPC opens it.
    /// </summary>
    public event Action OnDoorOpenedInstantly;
    public event Action<AudioSource, DoorType, DoorInteraction, float> OnDoorPlaySound;

    /// <summary>
    /// Set as soon as an open or close starts, before the door has finished moving.
    /// </summary>
    [field: SerializeField] public bool IsOpen { get; protected set; }

    [SerializeField] private DoorType doorType;
    [SerializeField] private DoorPosition doorPosition;
    [SerializeField] private DoorOpeningAxis doorOpeningAxis = DoorOpeningAxis.Yaxis;
    [SerializeField] private float doorSlideValue = 0.8f;
    [SerializeField] private float doorOpenCloseVolume = 0.8f;

    [Header("Audio Related")]
    [SerializeField] private AudioSource doorAudioSource;
    [SerializeField] private AudioClip lockedSound;

    private Vector3 originalDoorPosition;
    private Vector3 originalDoorRotation;
    private bool closedPoseStored;
    private bool isMoving;
    private Tween doorTween;
    private Coroutine closeRoutine;

    /// <summary>
    /// The closed pose is taken here (or at the first open or close, if that comes first), so the
    /// door must be closed in the scene.
    /// </summary>
    private void Start()
    {
        StoreClosedPose();
    }

    private void StoreClosedPose()
    {
        if (closedPoseStored)
            return;
        closedPoseStored = true;
        originalDoorPosition = transform.localPosition;
        originalDoorRotation = transform.localEulerAngles;
    }

    /// <summary>
    /// Ignored while the door moves, is not interactable or the component is disabled. A locked
    /// door rattles unless the player has its key, which unlocks it for good.
    /// </summary>
    void Iinteractable.Clicked(Action removedFromHand)
    {
        if (!enabled || !isInteractable || isMoving)
            return;

        if (IsOpen)
        {
            CloseDoor();
            return;
        }

        if (isLocked)
        {
            if (!hasKey)
            {
                doorAudioSource.PlayOneShot(lockedSound, doorOpenCloseVolume);
                return;
            }
            isLocked = false;
        }

        OpenDoor();
        OnDoorOpenedInstantly?.Invoke();
    }

    /// <summary>
    /// Moving to Ignore Raycast stops the crosshair from finding the door while it is disabled.
    /// </summary>
    public void SetInteractable(bool value)
    {
        isInteractable = value;
        gameObject.layer = value ? LayerMask.NameToLayer("Default") : LayerMask.NameToLayer("Ignore Raycast");
    }

    /// <summary>
    /// overrideInteraction opens the door even while it is not interactable (scripted openings).
    /// </summary>
    public void OpenDoor(bool overrideInteraction = false)
    {
        if (IsOpen || (!isInteractable && !overrideInteraction))
            return;
        StoreClosedPose();
        IsOpen = true;

        if (closeRoutine != null)
            StopCoroutine(closeRoutine);
        MoveDoor(true);

        OnDoorPlaySound?.Invoke(doorAudioSource, doorType, DoorInteraction.Open, doorOpenCloseVolume);
        OnDoorOpened?.Invoke();
        SetAmbienceToOutside();
    }

    /// <summary>
    /// OnDoorClosed fires when the door is shut (0.5 s); the close sound goes out 0.2 s in and
    /// OnAfterDoorClosed 0.5 s after the close started.
    /// </summary>
    public void CloseDoor()
    {
        if (!IsOpen)
            return;
        StoreClosedPose();
        IsOpen = false;

        MoveDoor(false);
        closeRoutine = StartCoroutine(PlayCloseSoundAfterDelay());
    }

    private IEnumerator PlayCloseSoundAfterDelay()
    {
        yield return new WaitForSeconds(.2f);
        OnDoorPlaySound?.Invoke(doorAudioSource, doorType, DoorInteraction.Close, doorOpenCloseVolume);
        yield return new WaitForSeconds(.3f);
        OnAfterDoorClosed?.Invoke();
    }

    /// <summary>
    /// An NPC walking through: the door opens whatever its state, and stays non-interactable while
    /// hostSetsNonInteractive is set.
    /// </summary>
    public void OpenDoorNPC()
    {
        OpenDoor(true);
        if (hostSetsNonInteractive)
            SetInteractable(false);
    }

    /// <summary>
    /// The host shuts the door behind him only while hostWillClose is set.
    /// </summary>
    public void CloseDoorHost()
    {
        if (!hostWillClose)
            return;
        CloseDoor();
        if (hostSetsNonInteractive)
            SetInteractable(false);
    }

    /// <summary>
    /// Like CloseDoorHost, but the door is left ajar (35 of its 90 degrees) and counts as closed;
    /// no close events fire.
    /// </summary>
    public void CloseDoorIncompleteHost()
    {
        if (!hostWillClose)
            return;
        StoreClosedPose();
        IsOpen = false;
        isMoving = true;
        doorTween?.Kill();
        doorTween = transform.DOLocalRotate(originalDoorRotation + OpeningAxis() * doorRotationAngle * (35f / 90f), .5f);
        doorTween.onComplete = () => isMoving = false;
    }

    /// <summary>
    /// Mike shuts the door behind him while mikeWillClose is set, and always when he goes into the
    /// room (mikeIsInside), which also locks it until he comes out.
    /// </summary>
    public void CloseDoorMike()
    {
        if (!mikeWillClose && !mikeIsInside)
            return;
        CloseDoor();
        if (mikeIsInside)
            isLocked = true;
    }

    /// <summary>
    /// Kills a move still running, so an interrupted close never raises OnDoorClosed.
    /// </summary>
    private void MoveDoor(bool open)
    {
        isMoving = true;
        doorTween?.Kill();
        if (doorType == DoorType.Slide)
        {
            doorTween = transform.DOLocalMove(originalDoorPosition + (open ? OpeningAxis() * doorSlideValue : Vector3.zero), .5f);
        }
        else
        {
            doorTween = transform.DOLocalRotate(originalDoorRotation + (open ? OpeningAxis() * doorRotationAngle : Vector3.zero), .5f)
                .SetEase(open ? Ease.OutSine : Ease.InSine);
        }

        if (open)
            doorTween.onComplete = () => isMoving = false;
        else
            doorTween.onComplete = () =>
            {
                isMoving = false;
                SetAmbience();
                OnDoorClosed?.Invoke();
            };
    }

    private Vector3 OpeningAxis()
    {
        switch (doorOpeningAxis)
        {
            case DoorOpeningAxis.Xaxis:
                return Vector3.right;
            case DoorOpeningAxis.Zaxis:
                return Vector3.forward;
            default:
                return Vector3.up;
        }
    }

    /// <summary>
    /// Restores the mix for the player's location once the door is shut; a player shut in the
    /// bedroom is deep inside.
    /// </summary>
    private void SetAmbience()
    {
        if (!affectsAudioMixer)
            return;

        if (isPlayerInsideBedroom)
        {
            AudioMixerManager.PlayerDeepInside();
            return;
        }

        switch (CabinPlayerController.playerLocation)
        {
            case CabinPlayerController.PlayerLocation.PlayerOutside:
                AudioMixerManager.PlayerOutside();
                break;
            case CabinPlayerController.PlayerLocation.PlayerInside:
                AudioMixerManager.PlayerInside();
                break;
            case CabinPlayerController.PlayerLocation.PlayerDeepInside:
                AudioMixerManager.PlayerDeepInside();
                break;
        }
    }

    /// <summary>
    /// While the door is open the player hears one zone further out, unless the door is marked
    /// Inside, which keeps them at Inside.
    /// </summary>
    private void SetAmbienceToOutside()
    {
        if (!affectsAudioMixer)
            return;

        if (isPlayerInsideBedroom)
        {
            AudioMixerManager.PlayerInside();
            return;
        }

        switch (CabinPlayerController.playerLocation)
        {
            case CabinPlayerController.PlayerLocation.PlayerOutside:
                AudioMixerManager.PlayerOutside();
                break;
            case CabinPlayerController.PlayerLocation.PlayerInside:
                if (doorPosition == DoorPosition.Inside)
                    AudioMixerManager.PlayerInside();
                else
                    AudioMixerManager.PlayerOutside();
                break;
            case CabinPlayerController.PlayerLocation.PlayerDeepInside:
                if (doorPosition == DoorPosition.Inside)
                    AudioMixerManager.PlayerInside();
                else
                    AudioMixerManager.PlayerDeepInside();
                break;
        }
    }
}
