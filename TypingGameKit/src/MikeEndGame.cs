/*
 * Runs an end sequence of random shout clips, doorbell rings and door-hit animations, which
 * finishes when the player looks at the door. Shouting, RingBell and BreakingDoor each wait, act,
 * then start a new copy of themselves; the first two stop once stopShouting is set, and
 * BreakingDoor stops once brokeDoor is set. StartRingingBell subscribes to the main door's open
 * event, and OnMainDoorOpen unsubscribes and halts every coroutine on this component. After
 * CanBreakDoor's one-second delay, Update tests the door point each frame and calls BreakDoor
 * once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Animations.Rigging;


public class MikeEndGame : MonoBehaviour
{
    public CabinGameManager cabinGameManager;
    public Animator animator;
    public AudioSource shoutAS;
    public AudioClip[] shoutClips;
    public bool stopShouting;
    public AudioSource doorBellAS;
    [SerializeField] private AudioClip[] doorBellSingleSounds;
    public Animator doorAnimator;
    public bool canBreakDoor;
    public bool brokeDoor;
    public Transform doorLookAtPoint;
    public Rig headRig;


    private void Update() 
    {
        if (canBreakDoor && !brokeDoor)
        {
            // Viewport coordinates run from 0 to 1 across the screen, and z > 0 means the point is
            // in front of the camera. A point at (0.5, 0.5, 4) counts as looked at; a point at
            // (0.1, 0.5, 4) does not.
            Vector3 screenPos = Camera.main.WorldToViewportPoint(doorLookAtPoint.position);
            bool playerLookAtDoor = screenPos.z > 0f &&
               screenPos.x > 0.2f &&
               screenPos.x < 0.8f &&
               screenPos.y > 0.2f &&
               screenPos.y < 0.8f;

            if (playerLookAtDoor)
            {
                BreakDoor();
            }
        }
    }

    public void StartShouting()
    {
        Shout();
    }

    public void Shout()
    {
        // The int overload of Random.Range excludes its upper bound, so any index from 0 to Length
        // - 1 can be picked.
        shoutAS.clip = shoutClips[Random.Range(0, shoutClips.Length)];
        shoutAS.Play();
    }


    public IEnumerator Shouting()
    {
        yield return new WaitForSeconds(10);

        if (!stopShouting)
        {
            Shout();
            StartCoroutine(Shouting());
        }
    }

    public void OnMainDoorOpen()
    {
        cabinGameManager.cabinHouseManager.mainDoor.OnDoorOpened -= OnMainDoorOpen;
        // This also stops any running BreakingDoor or delay coroutine on this component, not just
        // the bell and shout loops.
        StopAllCoroutines();
        stopShouting = false;
    }

    public void StartRingingBell()
    {
        cabinGameManager.cabinHouseManager.mainDoor.OnDoorOpened += OnMainDoorOpen;
        StartCoroutine(RingBell());
    }

    public IEnumerator RingBell()
    {
        // Int overload: each ring waits a whole 7 to 10 seconds.
        yield return new WaitForSeconds(Random.Range(7, 11));

        if (!stopShouting)
        {
            PlayDoorBellSingle();
            StartCoroutine(RingBell());
        }
    }

    public void PlayDoorBellSingle()
    {
        doorBellAS.clip = doorBellSingleSounds[Random.Range(0, doorBellSingleSounds.Length)];
        doorBellAS.Play();
    }

    public void StartBreakingDoor()
    {
        doorAnimator.SetTrigger("Hit");
        StartCoroutine(BreakingDoor());
    }

    public IEnumerator BreakingDoor()
    {
        yield return new WaitForSeconds(Random.Range(1f, 3f));

        if (!brokeDoor)
        {
            doorAnimator.SetTrigger("Hit");
            StartCoroutine(BreakingDoor());
        }
    }

    public void CanBreakDoor()
    {
        StartCoroutine(EnableBreakDoorAfterDelay());
    }
    private IEnumerator EnableBreakDoorAfterDelay()
    {
        yield return new WaitForSeconds(1);
        canBreakDoor = true;
    }

    public void BreakDoor()
    {
        // Set first so that Update's !brokeDoor check stops it calling again next frame.
        brokeDoor = true;
        animator.SetTrigger("BreakDoor");
        cabinGameManager.EndDarkScene();
    }

    public void BreakDoorAnim()
    {
        doorAnimator.SetBool("Break", true);
    }

    public void LookAtPlayer()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1, 0.5f));
        cabinGameManager.noraEnd.LookAtPlayer();
    }
}
