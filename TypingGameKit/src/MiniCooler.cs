/*
 * Runs a portable cooler that the player can carry, throw, and open or close by right-clicking
 * while aiming at it from within 2 units. Update casts a ray from the cursor each frame to track
 * aim, swap control hints and block zoom. A right-click starts a lid tween, and isInteractable
 * stays false until the tween's completion callback. Clicked only picks the cooler up while it is
 * closed, and Throw starts a one-second wait before the cooler's layer is reset. Opening shows the
 * items still flagged as inside, and hiding them puts each one back at the local pose cached in
 * Start.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

public class MiniCooler : Holdable, Iinteractable
{
    [SerializeField] private CabinGameManager cabinGameManager;
    [SerializeField] private CabinUIManager cabinUIManager;

    [SerializeField] private Vector3 holdingPosition;
    [SerializeField] private Vector3 holdingRotation;
    [SerializeField] private Vector3 holdingScale;
    public LayerMask layerMask;

    /// <summary>
    /// True while the cursor ray hits this cooler within 2 units; it gates the right-click toggle
    /// and makes the leave branch run only once.
    /// </summary>
    private bool aimedInside;
    [SerializeField] private Transform lid;
    /// <summary>
    /// While true, Clicked refuses the pickup and shows a subtitle instead.
    /// </summary>
    private bool isOpen;
    [SerializeField] private AudioSource flapAs;
    [SerializeField] private GameObject openPointLight;
    public BoxCollider boxColliderTop;

    public MiniCoolerItems[] miniCoolerItems;

    bool openFirstTime;
    public BoxCollider turnOffWhenPickUp;
    /// <summary>
    /// Keeps Update from showing or clearing the open hint while the cooler is carried, so the
    /// Throw hint from Clicked stays on screen.
    /// </summary>
    bool playerIsHoldingMinicooler;
    /// <summary>
    /// Set on pickup and cleared on Throw; SetHoldableToDefault samples it every frame of its
    /// one-second wait.
    /// </summary>
    bool pickedUpAgain;

    /// <summary>
    /// Caches the local pose of the first seven items, matching the fixed length-7 arrays, so
    /// miniCoolerItems needs at least seven entries.
    /// </summary>
    private void Start()
    {
        for (int i = 0; i < 7; i++)
        {
            minicoolerItemPositions[i] = miniCoolerItems[i].transform.localPosition;
            minicoolerItemRotations[i] = miniCoolerItems[i].transform.localEulerAngles;
        }
    }

    #region Open Close
    /// <summary>
    /// The cooler is carried in the right hand through HoldObject, and its layer becomes 22 until a
    /// later throw resets it.
    /// </summary>
    void Iinteractable.Clicked(Action removedFromHand)
    {
        if (!isOpen)
        {
            if (playerController == null)
                playerController = PlayerController.GetInstance();

            playerController.HoldObject(this, false);
            cabinUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "Throw"));
            playerIsHoldingMinicooler = true;
            // Disabled while held; Throw re-enables it.
            turnOffWhenPickUp.enabled = false;
            gameObject.layer = 22;
            pickedUpAgain = true;
        }
        else
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "CloseCooler"), 5);
        }
    }

    /// <summary>
    /// Detaches the cooler, makes its rigidbody dynamic and pushes it along throwDirection.forward
    /// scaled by throwSpeed (200 by default). It then clears pickedUpAgain so that a pickup within
    /// the next second cancels the layer reset.
    /// </summary>
    public override void Throw(Transform throwDirection, float throwSpeed = 200)
    {
        turnOffWhenPickUp.enabled = true;
        playerIsHoldingMinicooler = false;
        transform.parent = null;
        rBody.isKinematic = false;
        rBody.collisionDetectionMode = CollisionDetectionMode.Discrete;
        rBody.AddForce(throwDirection.forward * throwSpeed);
        StartCoroutine(ThrowSound());
        pickedUpAgain = false;
        SetToDefault();
    }

    public void SetToDefault()
    {
        StartCoroutine(SetHoldableToDefault());
    }

    /// <summary>
    /// Waits about one second of frame time and latches any frame where pickedUpAgain was true. For
    /// example, a re-pickup at 0.5 s keeps layer 22; otherwise layer 0 is set, unless the player is
    /// holding the cooler at the end.
    /// </summary>
    IEnumerator SetHoldableToDefault()
    {
        float timer = 0;
        bool pickedAgain = false;
        while (timer < 1)
        {
            timer += Time.deltaTime;
            if (pickedUpAgain)
                pickedAgain = true;
            yield return null;
        }

        if (!(cabinGameManager.playerController.currentHoldingObject == this) && pickedAgain == false)
            gameObject.layer = 0;
    }

    public void Open()
    {
        if (!openFirstTime)
        {
            openFirstTime = true;
        }

        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0); //Open directions is based on where its facing
        SetActiveMiniCoolerItems(true);
        isOpen = true;
        openPointLight.SetActive(true); //Enable minicooler light
        // The onComplete callback sets isInteractable back to true, which ends the lock set by the
        // right-click in Update.
        lid.DOLocalRotateQuaternion(Quaternion.Euler(0, -90, 90), 0.4f).SetEase(Ease.InOutSine).onComplete = InteractbleTrue; //Facing down, flat on the table
        boxColliderTop.enabled = false; //Removes collider on top of minicooler
    }

    /// <summary>
    /// Reverses only the lid and the top collider; the light and the items keep the state that Open
    /// gave them.
    /// </summary>
    public void Close()
    {
        isOpen = false;
        lid.DOLocalRotateQuaternion(Quaternion.Euler(-90, -90, 90), 0.4f).SetEase(Ease.InOutSine).onComplete = InteractbleTrue; //Facing upward, closed the minicooler
        boxColliderTop.enabled = true;
    }
    #endregion

    /// <summary>
    /// Runs the base setup first, then detaches the cooler and hides it.
    /// </summary>
    public override void SetForUse()
    {
        base.SetForUse();

        gameObject.transform.parent = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The inspector's local holding pose overrides whatever pose the base placement left.
    /// </summary>
    public override void GoToPosition(Transform parentTransform)
    {
        base.GoToPosition(parentTransform);

        transform.localPosition = holdingPosition;
        transform.localRotation = Quaternion.Euler(holdingRotation);
        transform.localScale = holdingScale;
    }

    private void Update()
    {
        RaycastHit hit;
        // The ray reaches 20 units and only hits layers in layerMask; the 2-unit distance check
        // below sets the real reach.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 20, layerMask))
        {
            if (hit.collider.gameObject == gameObject && hit.distance < 2)
            {
                if (!playerIsHoldingMinicooler)
                    cabinUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "RmbOpen"));

                cabinGameManager.playerController.firstPersonController.canZoomIn = false;
                aimedInside = true;
            }
            else if (aimedInside)
            {
                aimedInside = false;
                cabinGameManager.playerController.firstPersonController.canZoomIn = true;

                if (!playerIsHoldingMinicooler)
                    cabinUIManager.ClearControlsText();
            }

        }

        // isInteractable blocks a second toggle until the 0.4 s lid tween completes.
        if (aimedInside && Input.GetMouseButtonDown(1) && isInteractable) //Open close when inside and right click
        {
            isInteractable = false;
            if (isOpen)
            {
                Debug.Log("CLose");
                Close();
            }
            else
            {
                Open();
            }

            // The same flap sound plays for both opening and closing.
            flapAs.Play();
        }
    }

    public bool isInteractable = true;
    void InteractbleTrue()
    {
        isInteractable = true;
    }

    /// <summary>
    /// Hides the items still inside, turns off the light and allows interaction again.
    /// </summary>
    void TurnOffLightAndSetInteractible()
    {
        SetActiveMiniCoolerItems(false); //Deactivate items inside of minicooler
        openPointLight.SetActive(false);
        isInteractable = true;
    }

    /// <summary>
    /// Moves every item to layer 22, whether or not it is still inside.
    /// </summary>
    public void SetMiniCoolerItemsLayer()
    {
        foreach (MiniCoolerItems items in miniCoolerItems)
        {
            items.gameObject.layer = 22;
        }
    }

    /// <summary>
    /// The indices follow the order of miniCoolerItems and are filled in Start.
    /// </summary>
    Vector3[] minicoolerItemPositions = new Vector3[7];
    Vector3[] minicoolerItemRotations = new Vector3[7];
    /// <summary>
    /// Only items still flagged as inside are shown or hidden. When hiding, each item is
    /// re-parented to the cooler and given its cached pose back. The index advances for every item,
    /// including ones already taken, so the arrays stay aligned: if item 2 was taken, item 3 still
    /// uses slot 3.
    /// </summary>
    public void SetActiveMiniCoolerItems(bool active)
    {
        //Reset positions and rotations of minicooler items
        int index = 0;
        foreach (MiniCoolerItems items in miniCoolerItems)
        {
            if (items.isInsideMinicooler)
            {
                if (!active)
                {
                    items.transform.parent = transform;
                    items.transform.localPosition = minicoolerItemPositions[index];
                    items.transform.localEulerAngles = minicoolerItemRotations[index];
                }

                items.gameObject.SetActive(active);
            }

            index++;
        }
    }

    /// <summary>
    /// Only plays the inherited throw sound.
    /// </summary>
    public void PutDown()
    {
        StartCoroutine(ThrowSound());
    }
}
