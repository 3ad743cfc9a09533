/*
 * Mouse-look for a seated camera: vertical mouse motion pitches this transform and horizontal
 * motion yaws playerBody, each clamped to its own range. The angles are kept in xRotation and
 * yRotation, and Update writes them to both transforms every frame, even while FreezeCam stops
 * input from being read. The Resume methods set those angles to fixed presets. ResetRotation
 * tweens both transforms to an identity rotation with DOTween.
 */
using DG.Tweening;
using UnityEngine;

public class DrivingCam : MonoBehaviour
{
    public Transform playerBody;
    public float yRotation;
    public float mouseSensitivity = 100f;

    public float xRotation = 15f;
    [HideInInspector] public float rotationX;
    public float yMin = -55f, yMax = 55f;
    public float xMin = -30f, xMax = 30f;
    [SerializeField] private bool freezeCam;

    float resumeMikeRotX = 8.6f, resumeMikeRotY = -56.35f;
    float resumePassengerMikeRotX = -11.15f, resumePassengerMikeRotY = 79.85f;
    float resumeBusRotX = 1.95f, resumeBusRotY = 68.95f;
    float resumeDeerRotX = -1f, resumeDeerRotY = -8f;
    float resumePizzeriaRotX = 1.95f, resumePizzeriaRotY = -53f;
    private float mouseX;
    private float mouseY;

    public bool FreezeCam
    {
        get
        {
            return freezeCam;
        }
        set
        {
            freezeCam = value;
        }
    }

    private void Update()
    {
        PerformMouseMove();
    }

    void PerformMouseMove()
    {
        // While the camera is frozen, input is ignored, but the stored angles are still applied
        // below.
        if(!freezeCam)
        {
            mouseX = Input.GetAxis("Mouse X");
            mouseY = Input.GetAxis("Mouse Y");

            // Mouse Y is subtracted, so moving the mouse up lowers the pitch angle and tilts the
            // view up. For example, xRotation 29 with mouseY -3 becomes 32, which clamps to 30.
            xRotation -= (mouseY);

            xRotation = Mathf.Clamp(xRotation, xMin, xMax);

            yRotation += (mouseX);
            yRotation = Mathf.Clamp(yRotation, yMin, yMax);
        }

        transform.localRotation = Quaternion.Euler(xRotation, 0f, 0f);

        playerBody.localRotation = Quaternion.Euler(0f, yRotation, 0f);
    }

    /// <summary>
    /// This preset and the passenger preset only change the stored angles; the transforms pick them
    /// up on the next Update.
    /// </summary>
    public void ResumeRotationFromMike()
    {
        xRotation = resumeMikeRotX;
        yRotation = resumeMikeRotY;
    }

    public void ResumeRotationFromMikePassenger()
    {
        xRotation = resumePassengerMikeRotX;
        yRotation = resumePassengerMikeRotY;
    }


    /// <summary>
    /// Applies the preset at once as well as storing it, so the view is correct on this frame.
    /// </summary>
    public void ResumeRotationFromBus()
    {
        xRotation = resumeBusRotX;
        yRotation = resumeBusRotY;
        transform.localRotation = Quaternion.Euler(xRotation, 0f, 0f);
        playerBody.localRotation = Quaternion.Euler(0f, yRotation, 0f);
    }

    public void ResumeRotationFromDeer()
    {
        xRotation = resumeDeerRotX;
        yRotation = resumeDeerRotY;
        transform.localRotation = Quaternion.Euler(resumeDeerRotX, 0f, 0f);
        playerBody.localRotation = Quaternion.Euler(0f, resumeDeerRotY, 0f);
    }

    public void ResumeRotationFromPizzeria()
    {
        xRotation = -8.1f;
        yRotation = 68.22f;

        transform.localRotation = Quaternion.Euler(xRotation, 0f, 0f);
        playerBody.localRotation = Quaternion.Euler(0f, yRotation, 0f);
    }

    public void ResetRotation()
    {
        Quaternion newRot = Quaternion.Euler(0f, 0f, 0f);
        // Both tweens target the world rotation over one second; xRotation and yRotation keep
        // their current values.
        transform.DORotateQuaternion(newRot, 1f);
        playerBody.DORotateQuaternion(newRot, 1f);
    }
}
