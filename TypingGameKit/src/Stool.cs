/*
 * Lets the player pick up a stool, carry it, and then place it on a surface or throw it. A click
 * starts a timed pickup that succeeds only if the cursor stays on the stool for pickUpTime
 * seconds. While the stool is held, Update aims a placement ray, and a click there starts a timed
 * put-down that ends in PutDown. The pickingUpStool and puttingDownStool flags stop these
 * coroutines from overlapping. The slope and box collider stay off while the stool is held and
 * turn back on after a delay once it is placed or thrown. In the dark cabin scene, either ending
 * also sets hostEndGame.stoolWasPutDown.
 */
using System.Collections;
using UnityEngine;

public class Stool : Holdable, Iinteractable
{
    public CabinGameManager cabinGameManager;

    /// <summary>
    /// This field, holdingRotation and holdingScale give the local pose applied in GoToPosition
    /// while the stool is parented to the player.
    /// </summary>
    [SerializeField]
    private Vector3 holdingPosition;

    [SerializeField]
    private Vector3 holdingRotation;

    [SerializeField]
    private Vector3 holdingScale;

    /// <summary>
    /// Gates the placement check in Update. It is set true again on mouse release, after a pickup
    /// and after placing the stool.
    /// </summary>
    public bool canThrow = true;
    /// <summary>
    /// Maximum length of the placement raycast, used both for the aim hint in Update and for the
    /// final hit in PutDown.
    /// </summary>
    public float dropDistance = 3;
    public SetStool setStool;
    public BoxCollider boxCollider;
    public GameObject slope;
    /// <summary>
    /// Seconds after placing or throwing before the slope object is turned back on.
    /// </summary>
    public float timeUninteractive = .5f;

    /// <summary>
    /// Shared length, in seconds, of the pickup hold and the put-down wait. It is also passed to
    /// both UI sliders so their fill matches.
    /// </summary>
    [SerializeField]
    private float pickUpTime = 3f;
    public AudioSource putDownAs;
    public LayerMask mask;
    /// <summary>
    /// Both flags are true only while their coroutine runs. Clicked and Update read them to avoid
    /// starting a second one.
    /// </summary>
    public bool pickingUpStool;
    public bool puttingDownStool;

    /// <summary>
    /// Only the pickup raycast uses this mask. The placement raycasts instead compare the hit
    /// object's layer with 20.
    /// </summary>
    [SerializeField]
    private LayerMask layerMask; // Assign the layer in the Inspector

    [SerializeField]
    private AudioSource pickUpAs;
    public GameObject darkSceneHintLight;

    /// <summary>
    /// Clicks are ignored while DeathManager reports haunting, capture or death. A pickup starts
    /// only when the player's hands are empty and no pickup is already running.
    /// </summary>
    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        if (DeathManager.instance != null)
        {
            if (DeathManager.instance.hostIsHaunting || DeathManager.instance.playerCaught || DeathManager.instance.isDead)
            {
                return;
            }
        }

        if (cabinGameManager.playerController.currentHoldingObject == null && !pickingUpStool)
        {
            PickingUpStool();
        }
    }

    /// <summary>
    /// Runs every frame but only acts while this stool is the player's current held object.
    /// </summary>
    public void Update()
    {
        if (cabinGameManager.playerController.currentHoldingObject != null && cabinGameManager.playerController.currentHoldingObject == this)
        {
            if (Input.GetMouseButtonUp(0))
            {
                canThrow = true;
            }

            if (canThrow && !puttingDownStool)
            {
                // A hit within dropDistance on a layer-20 object turns the rotating-dot hint on
                // and allows placement. Any other result turns the hint off.
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var rayHit, dropDistance)
                    && rayHit.collider.gameObject.layer == 20)
                {
                    (cabinGameManager.uiManager as CabinUIManager).dotRotate.SetRotation(true);

                    // The click only starts the timed put-down. The stool is actually placed later
                    // by PutDown, at the end of PuttingDownStoolCo.
                    if (Input.GetMouseButtonDown(0))
                    {
                        PuttingDownStool();
                    }
                }
                else
                {
                    (cabinGameManager.uiManager as CabinUIManager).dotRotate.SetRotation(false);
                }
            }
        }
    }

    public void PickingUpStool()
    {
        StartCoroutine(PickingUpStoolCo());
    }

    public void PuttingDownStool()
    {
        StartCoroutine(PuttingDownStoolCo());
    }

    /// <summary>
    /// Fetches the player controller singleton only when none is cached, then hands this stool to
    /// it.
    /// </summary>
    public void PickUp()
    {
        if (playerController == null)
        {
            playerController = PlayerController.GetInstance();
        }

        playerController.HoldObject(this);
    }

    /// <summary>
    /// Raycasts again when the wait ends, so placement uses where the cursor points now. On a miss
    /// nothing changes and the stool stays held.
    /// </summary>
    public void PutDown()
    {
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var rayHit, dropDistance)
            && rayHit.collider.gameObject.layer == 20)
        {
            Debug.Log("Stool put down " + rayHit.transform.gameObject.name);

            // Clears the hand reference before unparenting, so Update stops treating the stool as
            // held from the next frame on.
            cabinGameManager.playerController.currentHoldingObject = null;
            transform.parent = null;

            transform.position = rayHit.point;
            // Keeps the current yaw, zeroes X and sets Z to 90 degrees. For example, a held yaw of
            // 45 becomes (0, 45, 90).
            transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 90);

            TurnOnSlopes();
            TurnOnBoxCollider();
            (cabinGameManager.uiManager as CabinUIManager).ClearControlsText();
            putDownAs.Play();

            (cabinGameManager.uiManager as CabinUIManager).dotRotate.SetRotation(false);
            canThrow = true;
            // In the dark scene the host is told 0.5 s after the stool is placed.
            if (cabinGameManager.currentCabinSceneType == CabinGameManager.CabinSceneType.CabinSceneDark
                && cabinGameManager.hostEndGame.gameObject.activeSelf)
            {
                // Unlike Throw, which sets the host flag at once, placement sets it through a
                // delayed coroutine.
                StartCoroutine(StoolWasPutDown());
            }
        }
    }

    /// <summary>
    /// Runs the base setup first, then detaches the stool and hides it until it is used.
    /// </summary>
    public override void SetForUse()
    {
        base.SetForUse();
        transform.parent = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Calls the base version first, then overwrites the local position, rotation and scale, so the
    /// inspector values win over whatever the base set.
    /// </summary>
    public override void GoToPosition(Transform parentTransform)
    {
        base.GoToPosition(parentTransform);

        //bring in sync with value in the inspector
        transform.localPosition = holdingPosition;
        transform.localRotation = Quaternion.Euler(holdingRotation);
        transform.localScale = holdingScale;
    }

    /// <summary>
    /// Detaches the stool and makes its rigidbody dynamic, then pushes it along
    /// throwDirection.forward scaled by throwSpeed (200 by default). Collider and slope come back
    /// through the same delayed coroutines used for placement.
    /// </summary>
    public override void Throw(Transform throwDirection, float throwSpeed = 200)
    {
        transform.parent = null;
        rBody.isKinematic = false;
        rBody.AddForce(throwDirection.forward * throwSpeed);
        StartCoroutine(ThrowSound());
        (cabinGameManager.uiManager as CabinUIManager).dotRotate.SetRotation(false);
        TurnOnBoxCollider();
        TurnOnSlopes();
        // In the dark scene with the host end-game object active, the flag is set immediately
        // here.
        if (cabinGameManager.currentCabinSceneType == CabinGameManager.CabinSceneType.CabinSceneDark
            && cabinGameManager.hostEndGame.gameObject.activeSelf)
        {
            cabinGameManager.hostEndGame.stoolWasPutDown = true;
        }
    }

    public void TurnOnSlopes()
    {
        StartCoroutine(TurnOnSlopesCo());
    }

    /// <summary>
    /// The collider is re-enabled only at the end of the frame, via TurnOnBoxColliderCo.
    /// </summary>
    public void TurnOnBoxCollider()
    {
        StartCoroutine(TurnOnBoxColliderCo());
    }

    GameObject Iinteractable.gameObject => gameObject;

    /// <summary>
    /// Each frame it casts a ray of length 2 through the cursor, using layerMask. A miss, or a hit
    /// on any other object, sets sliderFinished to false, stops and hides the pickup slider, and
    /// ends the loop. For example, with pickUpTime 3 the cursor must stay on the stool for 3
    /// seconds of frames.
    /// </summary>
    private IEnumerator PickingUpStoolCo()
    {
        pickingUpStool = true;
        (cabinGameManager.uiManager as CabinUIManager).stoolPickUpSlider.Slider(pickUpTime);
        (cabinGameManager.uiManager as CabinUIManager).ClearAndWipeLoadText();
        bool sliderFinished = true;

        float timer = 0f;
        while (timer < pickUpTime && sliderFinished != false)
        {
            timer += Time.deltaTime;

            Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);

            (cabinGameManager.uiManager as CabinUIManager).ClearAndWipeLoadText();

            if (Physics.Raycast(r, out var hit, 2, layerMask))
            {

                if (hit.collider.gameObject == gameObject)
                {
                    sliderFinished = true;
                }
                else
                {
                    sliderFinished = false;
                    (cabinGameManager.uiManager as CabinUIManager).stoolPickUpSlider.StopAllCoroutines();
                    (cabinGameManager.uiManager as CabinUIManager).stoolPickUpSlider.sliderParent.SetActive(false);
                }

                if (hit.collider.gameObject == null)
                {
                    sliderFinished = false;
                    (cabinGameManager.uiManager as CabinUIManager).stoolPickUpSlider.StopAllCoroutines();
                    (cabinGameManager.uiManager as CabinUIManager).stoolPickUpSlider.sliderParent.SetActive(false);
                }
            }
            else
            {
                sliderFinished = false;
                (cabinGameManager.uiManager as CabinUIManager).stoolPickUpSlider.StopAllCoroutines();
                (cabinGameManager.uiManager as CabinUIManager).stoolPickUpSlider.sliderParent.SetActive(false);
            }


            yield return null;
        }

        // A completed hold still grants the stool only if DeathManager is absent or reports no
        // haunting, capture or death. Taking it shows the throw/place controls, hides the slope,
        // disables the collider and plays the pickup sound.
        if (sliderFinished)
        {
            if (DeathManager.instance != null)
            {
                if (!DeathManager.instance.hostIsHaunting && !DeathManager.instance.playerCaught && !DeathManager.instance.isDead)
                {
                    if (playerController == null)
                    {
                        playerController = PlayerController.GetInstance();
                    }
                    playerController.HoldObject(this);
                    (cabinGameManager.uiManager as CabinUIManager).ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "ThrowPlace"));
                    slope.SetActive(false);
                    boxCollider.enabled = false;
                    canThrow = true;
                    pickingUpStool = false;
                    pickUpAs.Play();
                    if (darkSceneHintLight != null)
                    {
                        darkSceneHintLight.SetActive(false);
                    }
                }
            }
            else
            {
                if (playerController == null)
                {
                    playerController = PlayerController.GetInstance();
                }
                playerController.HoldObject(this);
                (cabinGameManager.uiManager as CabinUIManager).ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "ThrowPlace"));
                slope.SetActive(false);
                boxCollider.enabled = false;
                canThrow = true;
                pickingUpStool = false;
                pickUpAs.Play();
                if (darkSceneHintLight != null)
                {
                    darkSceneHintLight.SetActive(false);
                }
            }
        }

        // Reset on every exit path, so a cancelled or blocked pickup can be retried with a new
        // click.
        pickingUpStool = false;
    }

    /// <summary>
    /// Disables first-person movement and starts the put-down slider, then waits the full
    /// pickUpTime.
    /// </summary>
    private IEnumerator PuttingDownStoolCo()
    {
        puttingDownStool = true;
        (cabinGameManager.uiManager as CabinUIManager).stoolPutDownSlider.Slider(pickUpTime);
        (cabinGameManager.uiManager as CabinUIManager).ClearControlsText();
        cabinGameManager.playerController.firstPersonController.enabled = false;
        bool sliderFinished = true;

        float timer = 0f;
        // Nothing in this loop can cancel it, so the wait always lasts pickUpTime seconds.
        while (timer < pickUpTime)
        {
            timer += Time.deltaTime;
            yield return null;
        }

        // Movement is re-enabled and PutDown runs only when no DeathManager exists or it reports
        // no haunting, capture or death.
        if (sliderFinished)
        {
            if (DeathManager.instance != null)
            {
                if (!DeathManager.instance.hostIsHaunting && !DeathManager.instance.playerCaught && !DeathManager.instance.isDead)
                {
                    cabinGameManager.playerController.firstPersonController.enabled = true;
                    PutDown();
                }
            }
            else
            {

                cabinGameManager.playerController.firstPersonController.enabled = true;
                PutDown();

            }
        }

        puttingDownStool = false;
    }

    private IEnumerator StoolWasPutDown()
    {
        yield return new WaitForSeconds(0.5f);
        cabinGameManager.hostEndGame.stoolWasPutDown = true;
    }

    /// <summary>
    /// The slope returns timeUninteractive seconds later, 0.5 by default.
    /// </summary>
    private IEnumerator TurnOnSlopesCo()
    {
        yield return new WaitForSeconds(timeUninteractive);
        slope.SetActive(true);
    }

    private IEnumerator TurnOnBoxColliderCo()
    {
        yield return new WaitForEndOfFrame();
        boxCollider.enabled = true;
    }
}
