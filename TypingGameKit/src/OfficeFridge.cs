/*
 * Animates a door on this object open and closed, either by rotating it about one local axis or by
 * sliding it along one, and ties the door's state to a light, a running-sound volume and the audio
 * mixer's ambience. Clicking toggles between OpenDoor and CloseDoor. Each one blocks further
 * clicks by moving the object to the raycast-ignoring layer, and a DOTween completion callback
 * restores it. Open and close targets are offsets from the local pose captured in Start, so Start
 * must run before any door movement. OnDoorOpened and OnDoorClosed drive the light handler wired
 * in Awake, while opening and closing each pick an ambience from the player's location.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

public class OfficeFridge : MonoBehaviour, Iinteractable
{
    public enum DoorInteraction
    {
        Open,
        Close
    }
    
    public enum DoorType
    {
        Rotate,
        Slide,
        DoubleDoor,
        FenceDoor,
        ShedDoor,
        FridgeDoor,
        OvenDoor,
        MiniCoolerLid,
        FrontRotate,
        ShowerDoor
    }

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

    [SerializeField] protected bool isInteractable;
    [SerializeField] private Light pointLight;
    [SerializeField] public AudioSource fridgeRunningAS;
    /// <summary>
    /// When true, closing the door leaves the point light on; TurnLightOff clears it again.
    /// </summary>
    [SerializeField] private bool keepLightOn;
    public event Action OnDoorOpened;
    public event Action OnDoorClosed;
    public event Action OnAfterDoorClosed;
    /// <summary>
    /// Set before the open and close events fire, so HandleLight reads the new state.
    /// </summary>
    [field: SerializeField] public bool IsOpen { get; private set; }

    /// <summary>
    /// When false, SetAmbience and SetAmbienceToOutside return without touching the mixer;
    /// CheckDoorOpenAndSetAmb and SetAmbience(int) ignore this flag.
    /// </summary>
    [SerializeField] private bool affectsAudioMixer = true;

    [SerializeField] private DoorType doorType;
    [SerializeField] private DoorPosition doorPosition;
    [SerializeField] private DoorOpeningAxis doorOpeningAxis = DoorOpeningAxis.Yaxis;
    /// <summary>
    /// Added to the captured local Euler angle on the chosen axis; a Y-axis door resting at 30
    /// degrees opens to 30 + (-90) = -60.
    /// </summary>
    [SerializeField] private float doorRotationAngle = -90f;
    /// <summary>
    /// Added to the captured local coordinate on the chosen axis; a door at x 1.2 on the X axis
    /// slides to 2.0.
    /// </summary>
    [SerializeField] private float doorSlideValue = 0.8f;
    [SerializeField] private float doorOpenCloseVolume = 0.8f;
    [SerializeField] private float maxPitch = 1f;
    [SerializeField] private float minPitch = 0.5f;

    [Header("Audio Related")]
    [SerializeField] private AudioSource doorAudioSource;
    [SerializeField] private AudioClip fridgeOpenSound;
    [SerializeField] private AudioClip fridgeCloseSound;
    /// <summary>
    /// Filled in Start and used as the closed pose; both stay zero vectors until Start runs.
    /// </summary>
    private Vector3 originalDoorPosition;
    private Vector3 originalDoorRotation;
    private void Awake()
    {
        // Both events share one handler, which branches on IsOpen rather than on which event
        // fired.
        OnDoorOpened +=  HandleLight;
        OnDoorClosed +=  HandleLight;
    }

    private void HandleLight()
    {
        if (IsOpen)
        {
            pointLight.enabled = true;
            if (fridgeRunningAS != null)
            {
                fridgeRunningAS.volume = 1f;
            }
        }
        else
        {
            // A closed door turns the light off only when keepLightOn is false; the running sound
            // drops to half volume either way, if one is assigned.
            if (!keepLightOn)
                pointLight.enabled = false;
            
            if (fridgeRunningAS != null)
            {
                fridgeRunningAS.volume = .5f;
            }
        }
    }

    public void SetKeepLightOnAfterClosingDoor(bool value)
    {
        keepLightOn = value;
    }
    
    public void TurnLightOn()
    {
        pointLight.enabled = true;
    }

    public void TurnLightOff()
    {
        // Clears the flag too, so a later close does not leave the light on again.
        keepLightOn = false;
        pointLight.enabled = false;
    }

    private void Start()
    {
        // Read once, so moving the object afterwards does not change where the door returns to
        // when closed.
        originalDoorRotation = transform.localRotation.eulerAngles;
        originalDoorPosition = transform.localPosition;
    }

    /// <summary>
    /// Toggles on the current state; the removedFromHand callback is not used.
    /// </summary>
    void Iinteractable.Clicked(Action removedFromHand)
    {
        if (IsOpen)
        {
            CloseDoor();
            return;
        }

        OpenDoor();
    }
    public void SetInteractable(bool value)
    {
        isInteractable = value;
        // Unity's default raycasts skip the "Ignore Raycast" layer, so the door stops reacting to
        // clicks while this is false.
        gameObject.layer = value ? LayerMask.NameToLayer("Default") : LayerMask.NameToLayer("Ignore Raycast");
    }

    public virtual void OpenDoor()
    {
        if (IsOpen)
            return;
        IsOpen = true;

        // Locks out clicks for the half-second tween; OpenRotatingDoor or OpenSlidingDoor turns
        // them back on when the tween completes.
        SetInteractable(false);

        switch (doorType)
        {
            case DoorType.Rotate:
            case DoorType.DoubleDoor:
            case DoorType.FenceDoor:
            case DoorType.ShedDoor:
            case DoorType.FridgeDoor:
            case DoorType.OvenDoor:
            case DoorType.MiniCoolerLid:
            case DoorType.FrontRotate:
            case DoorType.ShowerDoor:
                OpenRotatingDoor(true);
                break;
            case DoorType.Slide:
                OpenSlidingDoor(true);
                break;
        }

        doorAudioSource.clip = fridgeOpenSound;
        doorAudioSource.Play();

        // The event runs at once, before the tween finishes, so the light comes on as the door
        // starts moving.
        OnDoorOpened?.Invoke();
        SetAmbienceToOutside();
    }

    public void OpenDoorNotInteractible()
    {
        // Unlike OpenDoor, this skips the IsOpen check and passes false below, so no completion
        // callback restores clicks and the door stays unclickable after opening.
        IsOpen = true;

        SetInteractable(false);

        // FenceDoor and ShedDoor have no case here, so for those types the door does not move,
        // though the state, sound and events still change.
        switch (doorType)
        {
            case DoorType.Rotate:
            case DoorType.DoubleDoor:
            case DoorType.FridgeDoor:
            case DoorType.OvenDoor:
            case DoorType.MiniCoolerLid:
            case DoorType.FrontRotate:
            case DoorType.ShowerDoor:
                OpenRotatingDoor(false);
                break;
            case DoorType.Slide:
                OpenSlidingDoor(false);
                break;
        }

        doorAudioSource.clip = fridgeOpenSound;
        doorAudioSource.Play();

        OnDoorOpened?.Invoke();
        SetAmbienceToOutside();
    }
    /// <summary>
    /// Plays the close sound 0.2 seconds into the half-second close tween, then raises
    /// OnAfterDoorClosed 0.3 seconds later, at 0.5 seconds.
    /// </summary>
    private IEnumerator PlayCloseSoundAfterDelay()
    {
        yield return new WaitForSeconds(.2f);
        doorAudioSource.clip = fridgeCloseSound;
        doorAudioSource.Play();
        yield return new WaitForSeconds(.3f);
        OnAfterDoorClosed?.Invoke();
    }
    public void CloseDoor()
    {
        if (!IsOpen)
            return;
        IsOpen = false;

        // Clicks stay off until the close tween's callback calls SetInteractibleTrue.
        SetInteractable(false);

        switch (doorType)
        {
            case DoorType.Rotate:
            case DoorType.DoubleDoor:
            case DoorType.FenceDoor:
            case DoorType.ShedDoor:
            case DoorType.FridgeDoor:
            case DoorType.OvenDoor:
            case DoorType.MiniCoolerLid:
            case DoorType.FrontRotate:
            case DoorType.ShowerDoor:
                CloseRotatingDoor();
                // For rotating types OnDoorClosed fires from the tween's completion callback, and
                // OnAfterDoorClosed fires from this coroutine.
                StartCoroutine(PlayCloseSoundAfterDelay());
                break;
            case DoorType.Slide:
                CloseSlidingDoor();
                // Sliding doors play the close sound and raise OnDoorClosed at once, not at the
                // end of the tween, and never raise OnAfterDoorClosed.
                doorAudioSource.clip = fridgeCloseSound;
                doorAudioSource.Play();
                OnDoorClosed?.Invoke();
                break;
        }
    }

    private void OpenSlidingDoor(bool setInteractible = true)
    {
        // A null callback leaves the door unclickable after opening, which OpenDoorNotInteractible
        // relies on.
        TweenCallback tweenCallback = setInteractible ? SetInteractibleTrue : null;
        switch (doorOpeningAxis)
        {
            case DoorOpeningAxis.Xaxis:
                // The target is absolute, original plus offset, so repeated opens land on the same
                // spot; the false argument turns off snapping to whole units.
                transform.DOLocalMoveX(originalDoorPosition.x + doorSlideValue, .5f, false)
                    .onComplete = tweenCallback;
                break;
            case DoorOpeningAxis.Yaxis:
                transform.DOLocalMoveY(originalDoorPosition.y + doorSlideValue, .5f, false)
                    .onComplete = tweenCallback;
                break;
            case DoorOpeningAxis.Zaxis:
                transform.DOLocalMoveZ(originalDoorPosition.z + doorSlideValue, .5f, false)
                    .onComplete = tweenCallback;
                break;
        }
    }

    private void OpenRotatingDoor(bool setInteractible = true)
    {
        TweenCallback tweenCallback = setInteractible ? SetInteractibleTrue : null;
        Tween doorTween = null;
        switch (doorOpeningAxis)
        {
            case DoorOpeningAxis.Xaxis:
                // RotateMode.Fast tweens to the target Euler angles along the shortest route.
                doorTween = transform.DOLocalRotate(originalDoorRotation + Vector3.right * doorRotationAngle, .5f,
                        RotateMode.Fast)
                    .SetEase(Ease.OutSine);
                break;
            case DoorOpeningAxis.Yaxis:
                doorTween = transform.DOLocalRotate(originalDoorRotation + Vector3.up * doorRotationAngle, .5f,
                        RotateMode.Fast)
                    .SetEase(Ease.OutSine);
                break;

            case DoorOpeningAxis.Zaxis:
                doorTween = transform.DOLocalRotate(originalDoorRotation + Vector3.forward * doorRotationAngle, .5f,
                        RotateMode.Fast)
                    .SetEase(Ease.OutSine);
                break;
        }

        // Assigned after the switch, so the callback applies to whichever axis produced the tween.
        doorTween.onComplete = tweenCallback;
    }
    private void CloseSlidingDoor()
    {
        switch (doorOpeningAxis)
        {
            case DoorOpeningAxis.Xaxis:
                var xTween = transform.DOLocalMoveX(originalDoorPosition.x, .5f, false); 
                // Once the door is shut, clicks come back and ambience is reset from the player's
                // location.
                xTween.onComplete += SetInteractibleTrue;
                xTween.onComplete += SetAmbience;
                break;
            case DoorOpeningAxis.Yaxis:
                var yTween = transform.DOLocalMoveY(originalDoorPosition.y, .5f, false);
                yTween.onComplete += SetInteractibleTrue;
                yTween.onComplete += SetAmbience;
                break;
            case DoorOpeningAxis.Zaxis:
                var zTween = transform.DOLocalMoveZ(originalDoorPosition.z, .5f, false);
                zTween.onComplete += SetInteractibleTrue;
                zTween.onComplete += SetAmbience;
                break;
        }
    }

    private void CloseRotatingDoor()
    {
        // Eases in, mirroring the OutSine ease used when opening.
        var closeTween = transform.DOLocalRotate(originalDoorRotation, .5f, RotateMode.Fast)
            .SetEase(Ease.InSine);
        closeTween.onComplete += SetInteractibleTrue;
        closeTween.onComplete += SetAmbience;
        // The lambda reads the event when the tween finishes, so handlers added during the close
        // still run.
        closeTween.onComplete += () => OnDoorClosed?.Invoke();
    }

    public void SetAmbience()
    {
        if (!affectsAudioMixer)
            return;
        
        // Maps the player's location straight to the matching mixer state, whatever this door's
        // position.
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

    public void SetAmbienceToOutside()
    {
        if (!affectsAudioMixer)
            return;
        
        switch (CabinPlayerController.playerLocation)
        {
            case CabinPlayerController.PlayerLocation.PlayerOutside:
                AudioMixerManager.PlayerOutside();
                break;
            case CabinPlayerController.PlayerLocation.PlayerInside:
                // With the door open, a player inside gets outside ambience unless this is an
                // inside door; a player deep inside gets inside ambience only through an inside
                // door.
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

    /// <summary>
    /// While the door is open, ambience moves one step outward: deep inside becomes inside, and
    /// inside becomes outside. When the door is closed, the location keeps its own level.
    /// </summary>
    public void CheckDoorOpenAndSetAmb(bool isDeepInside = false)
    {
        if (IsOpen)
        {
            if (isDeepInside)
            {
                AudioMixerManager.PlayerInside();
            }
            else
            {
                AudioMixerManager.PlayerOutside();
            }
        }
        else
        {
            if (isDeepInside)
            {
                AudioMixerManager.PlayerDeepInside();

            }
            else
            {
                AudioMixerManager.PlayerInside();
            }
        }
    }

    public void SetAmbience(int state)
    {
        // Values other than 0, 1 and 2 change nothing.
        if (state == 0)
        {
            AudioMixerManager.PlayerOutside();
        }
        else if (state == 1)
        {
            AudioMixerManager.PlayerInside();
        }
        else if (state == 2)
        {
            AudioMixerManager.PlayerDeepInside();
        }
    }

    /// <summary>
    /// Parameterless wrapper so it can serve as a DOTween TweenCallback.
    /// </summary>
    public void SetInteractibleTrue()
    {
        SetInteractable(true);
    }
}
