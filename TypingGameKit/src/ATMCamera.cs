/*
 * Moves the camera between the player's view and a fixed ATM view, and hands control between the
 * player and the ATM. The ATM view is the pose this object has when it loads. SwitchToAtmCamera
 * blends from the player camera to that pose, hides the player and crosshair, frees the cursor and
 * starts the ATM. SwitchBackToPlayer, or Space while the ATM view is active, does the reverse. The
 * transitioning flag makes each request exit at once while a blend is running, so the two routines
 * never overlap.
 */
using UnityEngine;
using System.Collections;

public class ATMCamera : MonoBehaviour
{
    [SerializeField] private Transform playerCamera;
    [SerializeField] private GameObject playerController;
    [SerializeField] private GameObject atmCameraGO;
    [SerializeField] private GameObject crosshairGameobject;
    [SerializeField] private GameObject atmCollider;
    public ATMManager atmManager;
    [SerializeField] private PizzerriaUIManager pizzerriaUIManager;

    private Vector3 atmViewPosition;
    private Quaternion atmViewRotation;

    [SerializeField] private float lerpSeconds = 1f;
    public bool canUseATM = true;

    bool cameraIsActive = false;

    public bool CameraIsActive => cameraIsActive;

    bool transitioning = false;

    void Awake()
    {
        // The pose captured here is the blend target, so the object must be placed at the ATM view
        // in the scene before it loads.
        atmViewPosition = transform.position;
        atmViewRotation = transform.rotation;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // cameraIsActive turns true when the blend begins, so Space pressed during the inward
            // blend starts the return routine, which exits at once because transitioning is still
            // set.
            if (cameraIsActive)
            {
                SwitchBackToPlayer();
            }
        }
    }

    public void SwitchToAtmCamera()
    {
       StartCoroutine(SwitchToAtmCameraRoutine());
    }

    public void SwitchBackToPlayer()
    {
         StartCoroutine(SwitchBackToPlayerControllerRoutine());
    }

    private IEnumerator SwitchToAtmCameraRoutine()
    {
        if (!canUseATM)
        {
            yield break;
        }

        if (transitioning)
        {
            yield break;
        }

        atmManager.inUse = true;

        transitioning = true;
        cameraIsActive = true;

        atmCameraGO.SetActive(true);

        Vector3 startingPosition = playerCamera.position;
        Quaternion startingRotation = playerCamera.rotation;

        playerController.SetActive(false);
        crosshairGameobject.SetActive(false);

        atmManager.EnabledAndInsertCard();

        float elapsedTime = 0f;
        // The blend factor is elapsedTime / lerpSeconds. With lerpSeconds 1 and about 0.016 s per
        // frame, this runs for roughly 63 frames. If lerpSeconds is zero or negative the loop is
        // skipped and the pose snaps, so there is no division by zero.
        while (elapsedTime < lerpSeconds)
        {
            transform.position = Vector3.Lerp(startingPosition, atmViewPosition, elapsedTime / lerpSeconds);
            transform.rotation = Quaternion.Lerp(startingRotation, atmViewRotation, elapsedTime / lerpSeconds);

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // The loop stops before the factor reaches 1, so the exact target pose is set here.
        transform.position = atmViewPosition;
        transform.rotation = atmViewRotation;

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        pizzerriaUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls","SpaceGetBack"));

        transitioning = false;
    }

    private IEnumerator SwitchBackToPlayerControllerRoutine()
    {
        // While canUseATM is false the return is refused too, so the view stays at the ATM.
        if (!canUseATM)
        {
            yield break;
        }

        if (transitioning)
        {
            yield break;
        }

        transitioning = true;

        atmManager.inUse = false;

        pizzerriaUIManager.ClearControlsText();

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        atmManager.DisableCard();

        float elapsedTime = 0f;

        Vector3 startingPosition = transform.position;
        Quaternion startingRotation = transform.rotation;

        while (elapsedTime < lerpSeconds)
        {
            // The player camera pose is read again every frame, so if that camera moves, the blend
            // follows it.
            transform.position = Vector3.Lerp(startingPosition, playerCamera.position, elapsedTime / lerpSeconds);
            transform.rotation = Quaternion.Lerp(startingRotation, playerCamera.rotation, elapsedTime / lerpSeconds);

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        transform.position = playerCamera.position;
        transform.rotation = playerCamera.rotation;

        // The player and crosshair come back only after the blend has finished.
        playerController.SetActive(true);
        crosshairGameobject.SetActive(true);

        atmCameraGO.SetActive(false);
        cameraIsActive = false;

        transitioning = false;
    }
}
