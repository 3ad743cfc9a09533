/*
 * A flashlight that the player can pick up into the left hand and switch on and off. Clicking it
 * or calling PutInHand hands it to PlayerController and subscribes InteractFlashLight to the input
 * manager's OnFlashlight event, and Throw removes that handler and switches the light off. While
 * it is held in the left hand and the game is neither paused nor in dialogue, Update tilts it with
 * the mouse inside small limits around a fixed pose.
 */
using UnityEngine;

public class FlashLight : Holdable, Iinteractable
{
    /// <summary>
    /// Exposes the private CoffeeItem field through the property.
    /// </summary>
    public ICoffeeSequenceItem.CoffeeItem coffeeItem { get => CoffeeItem; set => CoffeeItem = value; }
    public CabinGameManager cabinGameManager;
    public GameObject lightComp;
    public bool isOn;
    [SerializeField]
    Vector3 holdingPosition;
    [SerializeField]
    Vector3 holdingRotation;
    [SerializeField]
    Vector3 holdingScale;
    public AudioClip onClip, offClip;
    public AudioSource AS;
    public bool inHand;
    public float xRotation, yRotation;
    float iPlayerYRot;
    public bool isLeftObject;
    ICoffeeSequenceItem.CoffeeItem CoffeeItem;

    void Start()
    {
        AS = GetComponent<AudioSource>();
    }
    /// <summary>
    /// Refreshes the player's holding state first, then does nothing more if the first-person
    /// controller object is inactive.
    /// </summary>
    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        if (playerController == null)
        {
            playerController = PlayerController.GetInstance();
        }
        playerController.GetHoldingObject();
        playerController.GetHoldingObjectLeft();
        if (!playerController.firstPersonController.gameObject.activeSelf)
        {
            return;
        }
        playerController.HoldObjectFlashLight(this, true, true);
        // Every pickup adds one more handler; Throw removes one.
        cabinGameManager.inputManager.OnFlashlight += InteractFlashLight;
        return;
    }
    /// <summary>
    /// Detaches from any parent and hides the object.
    /// </summary>
    public override void SetForUse()
    {
        base.SetForUse();
        gameObject.transform.parent = null;
        gameObject.SetActive(false);
    }
    /// <summary>
    /// The serialized offsets are applied after the base positioning and are relative to the hand
    /// transform.
    /// </summary>
    public override void GoToPosition(Transform parentTransform)
    {
        base.GoToPosition(parentTransform);
        transform.localPosition = holdingPosition;
        transform.localRotation = Quaternion.Euler(holdingRotation);
        transform.localScale = holdingScale;
    }
    void Update()
    {
        if (cabinGameManager.playerController.currentHoldingObjectLeft == this && !cabinGameManager.isPaused && !cabinGameManager.playerTalking)
        {
            // The mouse deltas are scaled by 100 and by frame time and kept as clamped offsets on
            // a fixed base pose; for example, xRotation 8 plus a mouseY of 5 clamps to 10, which
            // gives a pitch of 295.
            float mouseX = Input.GetAxis("Mouse X") * 100 * Time.deltaTime;
            float mouseY = Input.GetAxis("Mouse Y") * 100 * Time.deltaTime;
            xRotation += mouseY;
            xRotation = Mathf.Clamp(xRotation, -10f, 10f);
            yRotation += mouseX;
            yRotation = Mathf.Clamp(yRotation, -20, 20);
            transform.localEulerAngles = new Vector3(285 + xRotation, -80 + yRotation, -81.25f);
        }
    }

    /// <summary>
    /// Toggles the light, and ignores presses while the player is talking.
    /// </summary>
    public void InteractFlashLight()
    {
        if (cabinGameManager.playerTalking)
        {
            return;
        }
        
        if (!isOn)//If flashlight off turn it on
        {
            TurnFlashlightOn();
            return;
        }
        TurnFlashlightOff();//If on, turn it off
    }

    public void TurnFlashlightOn()
    {
        isOn = true;
        lightComp.SetActive(true);
        AS.PlayOneShot(onClip);
    }

    public void TurnFlashlightOff()
    {
        isOn = false;
        lightComp.SetActive(false);
        AS.PlayOneShot(offClip);
    }

    /// <summary>
    /// Throwing drops the input subscription, so the flashlight key no longer affects it, and turns
    /// the light off with its sound.
    /// </summary>
    public override void Throw(Transform throwDirection, float throwSpeed = 200)
    {
        base.Throw(throwDirection, throwSpeed);
        cabinGameManager.inputManager.OnFlashlight -= InteractFlashLight;

        if (isOn)
        {
            TurnFlashlightOff();
        }
    }

    /// <summary>
    /// Same as TurnFlashlightOff, but plays no sound.
    /// </summary>
    public void ForceTurnOff()
    {
        isOn = false;
        lightComp.SetActive(false);
    }

    /// <summary>
    /// Runs one step of Update's aiming without Update's hold, pause or talking checks.
    /// </summary>
    public void AtStart()
    {
        float mouseX = Input.GetAxis("Mouse X") * 100 * Time.deltaTime;
        float mouseY = Input.GetAxis("Mouse Y") * 100 * Time.deltaTime;
        xRotation += mouseY;
        xRotation = Mathf.Clamp(xRotation, -10f, 10f);
        yRotation += mouseX;
        yRotation = Mathf.Clamp(yRotation, -20, 20);
        transform.localEulerAngles = new Vector3(285 + xRotation, -80 + yRotation, -81.25f);
    }

    /// <summary>
    /// Like a click, but it skips the first-person controller check and passes false as the last
    /// argument to HoldObjectFlashLight.
    /// </summary>
    public void PutInHand()
    {
        if (playerController == null)
        {
            playerController = PlayerController.GetInstance();
        }
        playerController.GetHoldingObject();
        playerController.GetHoldingObjectLeft();
        playerController.HoldObjectFlashLight(this, true, false);
        cabinGameManager.inputManager.OnFlashlight += InteractFlashLight;
    }
}
