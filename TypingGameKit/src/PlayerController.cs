using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The player's hands and reach. A left click calls Clicked on the Iinteractable in view: the one the
/// crosshair reporters (InteractablePhysicsObjectUI, RaycastCar) last found when the scene has them,
/// otherwise the one a ray from the view camera hits within interactDistance. The click passes the
/// removed-from-hand callback while the right hand holds something, so the clicked object can take it.
/// Objects are held in the right and left hand; the throw input throws the held one.
/// While the player is not in control of the view, it turns toward lookAt; while talking it zooms in.
/// </summary>
public class PlayerController : MonoBehaviour
{
    private static PlayerController instance;

    public FirstPersonController firstPersonController;
    public Holdable currentHoldingObject;
    public Holdable currentHoldingObjectLeft;
    /// <summary>
    /// The scene UI managers clear it while item use is blocked.
    /// </summary>
    public bool canThrowItem = true;
    /// <summary>
    /// Cleared as soon as the player is back in control of the view.
    /// </summary>
    public Transform lookAt;

    [SerializeField] protected Transform rightHand;
    [SerializeField] protected Transform leftHand;
    [SerializeField] protected InputManager inputManager;
    [SerializeField] private InteractablePhysicsObjectUI interactableObjectUI;
    [SerializeField] private RaycastCar raycastCar;
    [SerializeField] private LayerMask interactableMask;
    [SerializeField] private float interactDistance = 3f;
    [SerializeField] private float throwSpeed = 200f;
    [SerializeField] private float lookSpeed = 4f;
    [SerializeField] private float talkingFOV = 45f;

    [Header("Car camera")]
    [SerializeField] protected DrivingCam drivingCam;
    [SerializeField] private LookAtFromCar[] cameraLookAtItems;

    protected bool talking;
    private Iinteractable reportedInteractable;
    private Coroutine cameraTurn;

    public static PlayerController GetInstance()
    {
        return instance;
    }

    protected virtual void Awake()
    {
        instance = this;
        if (interactableObjectUI != null) interactableObjectUI.FoundInteractObject += FoundInteractObject;
        if (raycastCar != null) raycastCar.FoundInteractObject += FoundInteractObject;
    }

    private void OnEnable()
    {
        if (inputManager != null) inputManager.OnThrow += OnThrowInput;
    }

    private void OnDisable()
    {
        if (inputManager != null) inputManager.OnThrow -= OnThrowInput;
    }

    private void FoundInteractObject(Iinteractable interactable)
    {
        reportedInteractable = interactable;
    }

    protected virtual void Update()
    {
        if (Input.GetMouseButtonDown(0)) Interact();
    }

    private void Interact()
    {
        Iinteractable target = LookedAtInteractable();
        if (target == null) return;
        if (currentHoldingObject != null) target.Clicked(() => currentHoldingObject = null);
        else target.Clicked();
    }

    private Iinteractable LookedAtInteractable()
    {
        if (interactableObjectUI != null || raycastCar != null) return reportedInteractable;
        Transform view = View;
        if (!Physics.Raycast(view.position, view.forward, out RaycastHit hit, interactDistance, (int)interactableMask)) return null;
        return hit.collider.GetComponent<Iinteractable>();
    }

    #region Hands
    /// <summary>
    /// activate switches the item on first: the dispensers switch a pooled item off before handing it.
    /// </summary>
    public virtual void HoldObject(Holdable item, bool activate = true)
    {
        currentHoldingObject = item;
        PutInHand(item, rightHand, activate);
    }

    public void HoldObjectLeft(Holdable item, bool activate)
    {
        currentHoldingObjectLeft = item;
        PutInHand(item, leftHand, activate);
    }

    /// <summary>
    /// A flashlight put in hand without a click (at the start) gets its sway pose at once.
    /// </summary>
    public void HoldObjectFlashLight(FlashLight flashLight, bool activate, bool pickedUpByClick)
    {
        HoldObjectLeft(flashLight, activate);
        if (!pickedUpByClick) flashLight.AtStart();
    }

    public Holdable GetHoldingObject()
    {
        return currentHoldingObject;
    }

    public Holdable GetHoldingObjectLeft()
    {
        return currentHoldingObjectLeft;
    }

    protected static void PutInHand(Holdable item, Transform hand, bool activate)
    {
        if (activate) item.gameObject.SetActive(true);
        item.GoToPosition(hand);
    }

    private void OnThrowInput()
    {
        ThrowHeldObject();
    }

    /// <summary>
    /// Throws the right-hand object, or the left-hand one when the right hand is empty, along the view.
    /// An object that stays in the hand (a lidded cup, a can mid-sip) stays held. Returns what left.
    /// </summary>
    protected virtual Holdable ThrowHeldObject()
    {
        bool left = currentHoldingObject == null;
        Holdable item = left ? currentHoldingObjectLeft : currentHoldingObject;
        if (!canThrowItem || item == null || !item.gameObject.activeInHierarchy) return null;
        item.Throw(View, throwSpeed);
        if (item.transform.parent == (left ? leftHand : rightHand)) return null;
        if (left) currentHoldingObjectLeft = null;
        else if (currentHoldingObject == item) currentHoldingObject = null;
        return item;
    }
    #endregion

    #region View
    /// <summary>
    /// The camera the player looks through: the first-person one, or the scene's main camera.
    /// </summary>
    protected virtual Transform View => firstPersonController != null && firstPersonController.gameObject.activeInHierarchy
        ? firstPersonController.playerCamera.transform : Camera.main.transform;

    protected virtual bool InControl()
    {
        return firstPersonController != null && firstPersonController.isActiveAndEnabled;
    }

    protected virtual bool ShouldTurn()
    {
        return true;
    }

    protected virtual void LateUpdate()
    {
        if (InControl())
        {
            lookAt = null;
            talking = false;
            return;
        }
        if (lookAt != null && ShouldTurn()) TurnView(lookAt.position);
        if (talking)
        {
            Camera cam = View.GetComponent<Camera>();
            cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, talkingFOV, lookSpeed * Time.deltaTime);
        }
    }

    protected void TurnView(Vector3 point)
    {
        Transform view = View;
        view.rotation = Quaternion.Slerp(view.rotation, Quaternion.LookRotation(point - view.position), lookSpeed * Time.deltaTime);
    }

    public virtual void StartTalking()
    {
        talking = true;
    }

    protected void ResetZoom()
    {
        talking = false;
        View.GetComponent<Camera>().fieldOfView = firstPersonController.normalFOV;
    }
    #endregion

    #region Car camera
    /// <summary>
    /// Freezes the car camera's mouse look and turns it over seconds toward the LookAtFromCar target of
    /// the item (its live position when followTarget), then calls onLooked; releaseAfterLook gives the
    /// look back right away, otherwise it stays until ResumeCamera.
    /// </summary>
    protected void TurnCameraTo(LookAtFromCar.CameraLookAtItems item, Action onLooked, bool releaseAfterLook, float seconds, bool followTarget)
    {
        if (cameraTurn != null) StopCoroutine(cameraTurn);
        cameraTurn = StartCoroutine(TurnCamera(item, onLooked, releaseAfterLook, seconds, followTarget));
    }

    private IEnumerator TurnCamera(LookAtFromCar.CameraLookAtItems item, Action onLooked, bool releaseAfterLook, float seconds, bool followTarget)
    {
        drivingCam.FreezeCam = true;
        Transform target = Array.Find(cameraLookAtItems, l => l.thisLookAtItem == item).transform;
        Vector3 point = target.position;
        float fromX = drivingCam.xRotation, fromY = drivingCam.yRotation;
        for (float t = 0f; t < seconds; t += Time.deltaTime)
        {
            if (followTarget) point = target.position;
            AimCarCamera(point, fromX, fromY, t / seconds);
            yield return null;
        }
        AimCarCamera(followTarget ? target.position : point, fromX, fromY, 1f);
        cameraTurn = null;
        onLooked?.Invoke();
        if (releaseAfterLook) ResumeCamera(item);
    }

    /// <summary>
    /// Sets the car camera's pitch and yaw part way (t) from the given angles to those facing point.
    /// </summary>
    private void AimCarCamera(Vector3 point, float fromX, float fromY, float t)
    {
        Transform body = drivingCam.playerBody;
        Vector3 dir = point - drivingCam.transform.position;
        if (body.parent != null) dir = body.parent.InverseTransformDirection(dir);
        float yaw = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
        float pitch = -Mathf.Atan2(dir.y, new Vector2(dir.x, dir.z).magnitude) * Mathf.Rad2Deg;
        drivingCam.xRotation = fromX + ShortestAngle(pitch - fromX) * t;
        drivingCam.yRotation = fromY + ShortestAngle(yaw - fromY) * t;
    }

    private static float ShortestAngle(float degrees)
    {
        degrees %= 360f;
        if (degrees > 180f) degrees -= 360f;
        else if (degrees < -180f) degrees += 360f;
        return degrees;
    }

    protected void ResumeCamera(LookAtFromCar.CameraLookAtItems item)
    {
        if (cameraTurn != null) StopCoroutine(cameraTurn);
        cameraTurn = null;
        switch (item)
        {
            case LookAtFromCar.CameraLookAtItems.Mike: drivingCam.ResumeRotationFromMike(); break;
            case LookAtFromCar.CameraLookAtItems.Bus: drivingCam.ResumeRotationFromBus(); break;
            case LookAtFromCar.CameraLookAtItems.Deer: drivingCam.ResumeRotationFromDeer(); break;
            case LookAtFromCar.CameraLookAtItems.Pizzeria: drivingCam.ResumeRotationFromPizzeria(); break;
        }
        drivingCam.FreezeCam = false;
    }
    #endregion
}
