/*
 * Runs the lock box puzzle while the game manager is in its LockBox player state. Each frame
 * Update casts a ray from the mouse, and a click sends the hit to the slide cover, one of four
 * digit dials, the opener or the key. The cover opens when the mouse is dragged down and snaps
 * back if the drag ends early. Clicking the opener makes CheckCode compare the dial values; a
 * match tweens the opener tip in and then rotates the main door. DOTween onComplete callbacks
 * clear the per-part moving flags, and two coroutines fade the lights.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class LockBox : MonoBehaviour, Iinteractable
{
    /// <summary>
    /// Set in Awake, so it holds the last LockBox to wake; other code can reach the box through it
    /// without a scene reference.
    /// </summary>
    public static LockBox instance;

    public CabinGameManager cabinGameManager;
    public CabinPlayerController cabinPlayerController;
    public CabinUIManager cabinUIManager;

    public BoxCollider boxCollider;
    public Transform cameraMovePoint;

    public LayerMask layerMask;

    public BoxCollider slideDoorCollider;
    public Transform slideDoor;
    /// <summary>
    /// True from a click on the cover until the button is released, the ray leaves the cover, or
    /// the cover passes the open threshold; while it is true, Update drives the drag.
    /// </summary>
    bool mouseDownSlideDoor;
    /// <summary>
    /// Local z the cover is tweened to when it is fully open; the drag ratios are measured against
    /// the distance from initialZ to this value.
    /// </summary>
    private float finalZ = -0.000304f;

    public Transform opener;
    public Transform openerTip;

    public Transform dial1, dial2, dial3, dial4;
    /// <summary>
    /// Each flag is set when its dial starts a turn and cleared by the matching DialNStopped
    /// callback, so clicks during the 0.1 s turn are ignored.
    /// </summary>
    bool dial1Moving, dial2Moving, dial3Moving, dial4Moving;
    /// <summary>
    /// Digit each dial shows, 0 to 9; each click adds one, and 9 wraps to 0. The start value of 3
    /// on all four is the code that test mode accepts.
    /// </summary>
    public int dial1Value = 3, dial2Value = 3, dial3Value = 3, dial4Value = 3;

    public AudioSource sideDoorAS;
    public AudioSource dialAS;
    public AudioSource wrongCodeAS;

    public AudioSource openDoorAS;

    /// <summary>
    /// Set when the opener is clicked. Only OpenerStopped resets it, after a wrong code, so after a
    /// right code the opener can't be used again.
    /// </summary>
    bool openerMoving;
    public Transform mainDoor;

    public Transform key;

    /// <summary>
    /// Mouse y from the previous frame of a drag. A value of 0 means no sample yet, so the first
    /// frame of a drag takes the current y and gets a delta of zero.
    /// </summary>
    public float mouseYLastframe;
    private float initialZ;

    public CabinDoor cabinDoor;
    public Light openLight;
    public Light pointLight;

    public event Action onKeyTurn;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The click goes to the game manager only once the car is in the parking lot; otherwise a
    /// localized subtitle asking the player to park shows for 5 seconds.
    /// </summary>
    void Iinteractable.Clicked(Action removedFromHand)
    {
        if(cabinGameManager.carIsInParkingLot)
        {
            cabinGameManager.LockBoxClicked();
        }
        else
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "ParkRight"), 5f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While the phone UI is paused, no clicks or drag steps are handled, and a drag in
        // progress just waits.
        if(cabinUIManager.phoneUI.isPaused)
        {
            return;
        }
        RaycastHit hit;
        if (cabinGameManager.currentPlayerState == CabinGameManager.PlayerState.LockBox)
        {
            // All handling, including drag steps and the release check, happens only while the ray
            // hits something on layerMask within 20 units; on a miss the frame does nothing.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 20f, layerMask))
            {
                if (Input.GetMouseButtonDown(0))
                {
                    if (hit.collider.gameObject == slideDoorCollider.gameObject)
                    {
                        SlideDoorDown();
                    }
                    else if (hit.collider.gameObject == dial1.gameObject)
                    {
                        if(!dial1Moving)
                        {
                            dial1Moving = true;
                            // 36 degrees is a tenth of a turn, so one click moves the dial by one
                            // digit. The onComplete clears dial1Moving when the 0.1 s tween ends.
                            // Example: at 9, a click sets dial1Value to 0.
                            dial1.DOLocalRotate(new Vector3(0, dial1.localEulerAngles.y + 36, 0), 0.1f).onComplete = Dial1Stopped;
                            dial1Value++;
                            if(dial1Value > 9)
                            {
                                dial1Value = 0;
                            }
                            // The pitch is picked from 0.8 to 1.2 on each click, so repeated turns
                            // don't sound the same.
                            dialAS.pitch = 1f + UnityEngine.Random.Range(-0.2f, 0.2f);
                            dialAS.Play();
                        }
                    }
                    else if (hit.collider.gameObject == dial2.gameObject)
                    {
                        if (!dial2Moving)
                        {
                            dial2Moving = true;
                            dial2.DOLocalRotate(new Vector3(0, dial2.localEulerAngles.y + 36, 0), 0.1f).onComplete = Dial2Stopped;
                            dial2Value++;
                            if (dial2Value > 9)
                            {
                                dial2Value = 0;
                            }
                            dialAS.pitch = 1f + UnityEngine.Random.Range(-0.2f, 0.2f);
                            dialAS.Play();
                        }
                    }
                    else if (hit.collider.gameObject == dial3.gameObject)
                    {
                        if (!dial3Moving)
                        {
                            dial3Moving = true;
                            dial3.DOLocalRotate(new Vector3(0, dial3.localEulerAngles.y + 36, 0), 0.1f).onComplete = Dial3Stopped;
                            dial3Value++;
                            if (dial3Value > 9)
                            {
                                dial3Value = 0;
                            }
                            dialAS.pitch = 1f + UnityEngine.Random.Range(-0.2f, 0.2f);
                            dialAS.Play();
                        }
                    }
                    else if (hit.collider.gameObject == dial4.gameObject)
                    {
                        if (!dial4Moving)
                        {
                            dial4Moving = true;
                            dial4.DOLocalRotate(new Vector3(0, dial4.localEulerAngles.y + 36, 0), 0.1f).onComplete = Dial4Stopped;
                            dial4Value++;
                            if (dial4Value > 9)
                            {
                                dial4Value = 0;
                            }
                            dialAS.pitch = 1f + UnityEngine.Random.Range(-0.2f, 0.2f);
                            dialAS.Play();
                        }
                    }
                    else if (hit.collider.gameObject == opener.gameObject)
                    {
                        if (!openerMoving)
                        {
                            // Set before CheckCode, so a second click can't start another check
                            // while the tip is still moving.
                            openerMoving = true;
                            CheckCode();
                        }
                    }
                    else if (hit.collider.gameObject == key.gameObject)
                    {
                        // Taking the key hides it, shows the keys icon, plays the key sound and
                        // sets hasKey on cabinDoor.
                        key.gameObject.SetActive(false);
                        cabinGameManager.keysUI.SetActive(true);
                        cabinGameManager.keysAS.Play();
                        cabinDoor.hasKey = true;
                    }
                }

                if (mouseDownSlideDoor)
                {
                    Debug.Log(Input.mousePosition.y);
                    // Releasing the button or moving the ray off the cover ends the drag. The
                    // cover tweens back to local (0,0,0) in 0.1 s, and the slide sound plays only
                    // if the cover had moved more than 20% of the way.
                    if (Input.GetMouseButtonUp(0) || hit.collider.gameObject != slideDoorCollider.gameObject)
                    {
                        // Fraction of the full travel. Example: with initialZ - finalZ at 0.000304
                        // and z at -0.0001, the absolute ratio is about 0.33, so the sound plays.
                        if (Mathf.Abs(slideDoor.localPosition.z / (initialZ - finalZ)) > 0.2f)
                        {
                            sideDoorAS.Play();
                        }
                        slideDoor.DOLocalMove(new Vector3(0f, 0f, 0f), 0.1f).SetEase(Ease.InSine);
                        mouseDownSlideDoor = false;
                        mouseYLastframe = 0;
                        return;
                    }

                    float y = Input.mousePosition.y;

                    if (mouseYLastframe == 0)
                    {
                        mouseYLastframe = y;
                    }

                    // Positive when the mouse moved down since the last frame, which pulls the
                    // cover toward finalZ; a negative value pushes it back toward initialZ.
                    float delta = mouseYLastframe - y;
                    Debug.Log("Delta: " + delta);

                    float posZ;
                    if (delta > 0f)
                    {
                        // Each pixel of downward movement moves the cover 1/150 of the remaining
                        // way to finalZ, so 75 px in one frame covers half the remaining gap.
                        posZ = Mathf.Lerp(slideDoor.localPosition.z, finalZ, delta/150);

                        // Uses the position from before this frame's step. Past 60% of the travel,
                        // SlideDoor finishes the opening and the drag ends without applying posZ.
                        if (Mathf.Abs(slideDoor.localPosition.z / (initialZ - finalZ)) > 0.6f) 
                        {
                            SlideDoor();
                            mouseDownSlideDoor = false;
                            mouseYLastframe = 0;
                            return;
                        }
                    }
                    else
                    {
                        // Lerp clamps its factor at 1, so moving up 100 px in one frame returns
                        // the cover fully to initialZ, and 50 px covers half the gap.
                        posZ = Mathf.Lerp(slideDoor.localPosition.z, initialZ, -delta / 100f); //move towards start
                    }

                    // A very short tween is started each frame toward the newly computed z, rather
                    // than setting the position directly.
                    slideDoor.DOLocalMove(new Vector3(0f, 0f, posZ), 0.01f);
                    mouseYLastframe = y;
                }
            }
        }
    }

    public void SlideDoorDown()
    {
        mouseDownSlideDoor = true;
    }

    /// <summary>
    /// Finishes the opening. It shows the next controls hint, plays the slide sound, disables the
    /// cover's collider so it can't be dragged again, and tweens the cover to finalZ over 0.3 s.
    /// </summary>
    public void SlideDoor()
    {
        cabinUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "RMBSpace"));
        sideDoorAS.Play();
        slideDoorCollider.GetComponent<BoxCollider>().enabled = false;
        slideDoor.DOLocalMove(new Vector3(0f, 0f, finalZ), 0.3f).SetEase(Ease.InSine);
    }

    public void Dial1Stopped()
    {
        dial1Moving = false;
    }

    public void Dial2Stopped()
    {
        dial2Moving = false;
    }

    public void Dial3Stopped()
    {
        dial3Moving = false;
    }

    public void Dial4Stopped()
    {
        dial4Moving = false;
    }

    /// <summary>
    /// With global testing and the checklist's lock box test mode both on, the untouched start code
    /// 3-3-3-3 opens the box; otherwise only 5-1-7-6 does. A match plays the open sound, shows
    /// openLight and pushes the opener tip in, and OpenMainDoor runs when that tween completes.
    /// </summary>
    public void CheckCode()
    {
        if (ChecklistAccess.IsGlobalTestingEnabled() && CabinSceneChecklist.GetInstance().LockBoxInTestMode && dial1Value == 3 && dial2Value == 3 && dial3Value == 3 && dial4Value == 3)
        {
            openDoorAS.Play();
            openLight.gameObject.SetActive(true);
            openerMoving = true;
            openerTip.DOLocalMoveZ(0.0006933f, 0.2f).SetEase(Ease.InCirc).onComplete = OpenMainDoor;
        }
        else if (dial1Value == 5 && dial2Value == 1 && dial3Value == 7 && dial4Value == 6)
        {
            openDoorAS.Play();
            openerMoving = true;
            openLight.gameObject.SetActive(true);
            openerTip.DOLocalMoveZ(0.0006933f, 0.2f).SetEase(Ease.InCirc).onComplete = OpenMainDoor;
        }
        else
        {
            // On a wrong code the wrong-code sound plays and the tip moves to one z, then after a
            // 0.2 s delay to another. The second tween's callback lets the opener be clicked
            // again, and a localized hint shows for 5 s.
            openerMoving = true;
            wrongCodeAS.Play();
            openerTip.DOLocalMoveZ(0.0007635f, 0.1f).SetEase(Ease.InCirc);
            openerTip.DOLocalMoveZ(0.0008279f, 0.1f).SetDelay(0.2f).onComplete = OpenerStopped;
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "LockBoxCode"), 5f);
        }
    }

    /// <summary>
    /// DOTween callback for the wrong-code tween; it lets the opener be clicked again.
    /// </summary>
    public void OpenerStopped()
    {
        openerMoving = false;
    }

    public void OpenMainDoor()
    {
        // Rotates the door to 180 degrees about z over 0.5 s, then shows the controls hint for
        // getting back.
        mainDoor.DOLocalRotate(new Vector3(0, 0, 180), 0.5f).SetEase(Ease.InSine);
        cabinUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "SpaceGetBack"));
    }

    /// <summary>
    /// Fades pointLight from its current intensity to the target over duration seconds, in a
    /// coroutine on this component.
    /// </summary>
    public void PointLightSetIntensity(float intensity, float duration)
    {
        StartCoroutine(PointLightSetIntensityCoroutine(intensity, duration));
    }

    private System.Collections.IEnumerator PointLightSetIntensityCoroutine(float intensity, float duration)
    {
        float startIntensity = pointLight.intensity;
        float timer = 0f;

        // On the last frame timer/duration goes past 1, where Lerp clamps, and the assignment
        // after the loop sets the exact target. With a duration of 0 or less the loop is skipped
        // and the target is set at once. Example: 1 s at 0.25 s per frame takes four frames, at
        // 25, 50, 75 and 100%.
        while (timer < duration)
        {
            timer += Time.deltaTime;

            pointLight.intensity = Mathf.Lerp(startIntensity, intensity, timer / duration);

            yield return null;
        }

        pointLight.intensity = intensity;
    }

    public void OpenLightSetIntensity(float intensity, float duration)
    {
        StartCoroutine(OpenLightSetIntensityCoroutine(intensity, duration));
    }

    private System.Collections.IEnumerator OpenLightSetIntensityCoroutine(float intensity, float duration)
    {
        // The light object is turned on first, so a fade up from an inactive light is visible; a
        // fade ending at exactly 0 turns it off again.
        openLight.gameObject.SetActive(true);
        float startIntensity = openLight.intensity;
        float timer = 0f;

        while (timer < duration)
        {
            timer += Time.deltaTime;

            openLight.intensity = Mathf.Lerp(startIntensity, intensity, timer / duration);

            yield return null;
        }

        openLight.intensity = intensity;

        if (intensity == 0f)
        {
            openLight.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Explicit interface property that returns this component's GameObject.
    /// </summary>
    GameObject Iinteractable.gameObject
    {
        get { return gameObject; }
    }
}
