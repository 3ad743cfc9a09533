/*
 * Rotates a door between closed and open local Euler angles over transitionDuration, and plays a
 * fixed or randomly picked sound. It fires inspector events around the move and updates an
 * occlusion portal and the ambience level. Clicked, ToggleDoorRotation, OpenDoor and CloseDoor all
 * start the ToggleDoor coroutine, which returns at once while a transition is running. Ambience
 * rises as an opening starts and falls only after a closing ends, in both cases only when the
 * player is in the inside trigger and not the outside one. Start forces the closed pose and ties
 * portal handling to the opening and closing events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(AudioSource))]
public class OneSidedDoor : MonoBehaviour, Iinteractable
{
    [SerializeField]
    private Transform doorTransform;
    [SerializeField]
    private Vector3 openLocalRotation;
    [SerializeField]
    private Vector3 closedLocalRotation;
    [SerializeField]
    private float transitionDuration = 0.6f;


    [Header("Sounds")]
    [SerializeField]
    private AudioClip openSound;
    [SerializeField]
    private AudioClip closeSound;
    private AudioSource doorAudioSource;

    [Header("Random Sounds")]
    // Option to have a random sound per interaction with the door
    [SerializeField]
    private bool randomSound = false;

    [SerializeField]
    private List<AudioClip> openSounds;
    [SerializeField]
    private List<AudioClip> closeSounds;


    [Header("Ambience")]
    [SerializeField]
    private bool adjustAmbience;

    [SerializeField]
    private PlayerInsideTrigger insideTrigger;
    [SerializeField]
    private PlayerInsideTrigger outsideTrigger;
    /// <summary>
    /// Values passed to AudioMixerManager.SetAmbience when the door closes or opens with the player
    /// inside.
    /// </summary>
    public float closedAmbience = -10f;
    public float openAmbience = 0f;

    /// <summary>
    /// Reset at the start of every ToggleDoor run and set only when an opening changes the
    /// ambience; the end-of-run check needs it false.
    /// </summary>
    private bool ambienceUpdated = false;

    [Header("Events")]
    [SerializeField]
    private UnityEvent OnRotation;
    [SerializeField]
    private UnityEvent AfterRotaion;
    [SerializeField]
    private UnityEvent AfterOpening;
    [SerializeField]
    private UnityEvent AfterClosing;
    [SerializeField]
    private UnityEvent OnOpening;

    private bool isOpen;
    public bool IsOpen => isOpen;

    /// <summary>
    /// True while ToggleDoor animates; it keeps overlapping rotations from starting.
    /// </summary>
    private bool transitioning;

    [SerializeField]
    private OcclusionPortal occlusionPortal;

    void Start()
    {
        isOpen = false;
        doorTransform.localEulerAngles = closedLocalRotation;
        doorAudioSource = GetComponent<AudioSource>();

        //occlusion portal handling
        AfterClosing.AddListener(OcclusionPortalClose);
        OnOpening.AddListener(OcclusionPortalOpen);
    }

    public void Clicked(System.Action removedFromHand = null)
    {
        ToggleDoorRotation();
    }
    
    public void ToggleDoorRotation()
    {
        if (!transitioning)
        {
            StartCoroutine(ToggleDoor());
        }
    }

    public void OpenDoor()
    {
        // isOpen flips only when a transition ends, so a call made while the door is still opening
        // is ignored.
        if (isOpen)
        {
            return;
        }
        else
        {
            StartCoroutine(ToggleDoor());
        }
    }

    public void CloseDoor()
    {
        if (!isOpen)
        {
            return;
        }
        else
        {
            StartCoroutine(ToggleDoor());
        }
    }


    IEnumerator ToggleDoor()
    {
        // Checked here too because OpenDoor and CloseDoor start the coroutine without testing
        // transitioning first.
        if (transitioning) yield break;

        ambienceUpdated = false;
        // Early start ambience change if opening door

        if (adjustAmbience && !isOpen)
        {
            // The player must be in the inside trigger and not in the outside one; standing in
            // both or neither leaves ambience alone.
            if (insideTrigger.isPlayerInside && !outsideTrigger.isPlayerInside)
            {
                AudioMixerManager.SetAmbience(openAmbience);
                ambienceUpdated = true;
            }
        }
        
        OnRotation.Invoke();

        transitioning = true;
        float timer = 0f;

        Vector3 startRot, endRot;

        if (!isOpen)
        {
            startRot = closedLocalRotation;
            endRot = openLocalRotation;

            if (!randomSound)
            {
                doorAudioSource.PlayOneShot(openSound);
            }
            else
            {
                // The integer form of Random.Range excludes its upper bound, so any index from 0
                // to Count-1 can be picked.
                doorAudioSource.PlayOneShot(openSounds[Random.Range(0, openSounds.Count)]);
            }
            OnOpening.Invoke();
        }
        else
        {
            startRot = openLocalRotation;
            endRot = closedLocalRotation;
            if (!randomSound)
            {
                doorAudioSource.PlayOneShot(closeSound);
            }
            else
            {
                doorAudioSource.PlayOneShot(closeSounds[Random.Range(0, closeSounds.Count)]);
            }

            // early reaction to make the room sound behind the door automatically
            if (occlusionPortal != null)
            {
                // The portal opens as closing starts and is shut only by the AfterClosing listener
                // once the rotation ends.
                occlusionPortal.open = true;
            }
        }

        while (timer < transitionDuration)
        {
            timer += Time.deltaTime;
            // Euler angles are interpolated per component and Lerp clamps t. For example, 0 to 90
            // on Y passes 45 at t = 0.5, and an overshoot past 1 stays at 90.
            float t = timer / transitionDuration;

            doorTransform.localEulerAngles = Vector3.Lerp(startRot, endRot, t);
            yield return null;
        }

        // Sets the target angle directly, which also covers a transitionDuration of zero or less,
        // where the loop never runs.
        doorTransform.localEulerAngles = endRot;
        // The state flips only after the animation, so the events below see the new state.
        isOpen = !isOpen;
        AfterRotaion.Invoke();
        if (isOpen)
        {
            AfterOpening.Invoke();
        }
        else
        {
            AfterClosing.Invoke();
        }

        // If there is ambience to manage and the door is closing, lower volume
        if (adjustAmbience && !ambienceUpdated && !isOpen)
        {
            if (insideTrigger.isPlayerInside && !outsideTrigger.isPlayerInside)
            {
                AudioMixerManager.SetAmbience(closedAmbience);
            }
        }

        transitioning = false;
    }

    public void OcclusionPortalOpen()
    {
        if (occlusionPortal != null)
        {
            occlusionPortal.open = true;
        }
    }

    public void OcclusionPortalClose()
    {
        if (occlusionPortal != null)
        {
            occlusionPortal.open = false;
        }
    }

    GameObject Iinteractable.gameObject => gameObject;
}
