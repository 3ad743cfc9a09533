/*
 * Mouse look for a seated player: vertical mouse movement pitches this transform and horizontal
 * movement yaws playerBody, each clamped to its own limits, and nothing moves while the game
 * manager is paused. ResetRotation eases both back with DOTween.
 */
using DG.Tweening;
using UnityEngine;

public class SittingCam : MonoBehaviour
{
    [SerializeField]
    private GameManager gameManager;

    public float mouseSensitivity = 100f;
    public float xRotation = 15f;
    public float defaultYRotation;
    public float yMin = -55f;
    public float yMax = 55f;
    public float xMin = -30f;
    public float xMax = 30f;
    public Transform playerBody;
    public float yRotation;
    [HideInInspector]
    public float rotationX;

    private void Update()
    {
        if (gameManager != null)
        { 
            if (gameManager.isPaused)
            {
                return;
            }
        }

        PerformMouseMove();
    }
    private void PerformMouseMove()
    {
        float mouseX = Input.GetAxis("Mouse X");
        float mouseY = Input.GetAxis("Mouse Y");

        // Subtracting mouseY makes moving the mouse up look up; for example, xRotation 15 with a
        // mouseY of 2 becomes 13, then it is clamped to xMin–xMax.
        xRotation -= mouseY;
        xRotation = Mathf.Clamp(xRotation, xMin, xMax);

        yRotation += mouseX;
        yRotation = Mathf.Clamp(yRotation, yMin, yMax);

        transform.localRotation = Quaternion.Euler(xRotation, 0f, 0f);
        // Yaw turns the body and pitch turns only this transform, so the body never tilts.
        playerBody.localRotation = Quaternion.Euler(0f, yRotation, 0f);
    }

    /// <summary>
    /// The stored angles are reset at once, and both transforms ease to a rotation with
    /// defaultYRotation yaw and no pitch over one second.
    /// </summary>
    public void ResetRotation()
    {
        Quaternion rot =Quaternion.Euler(0f, defaultYRotation, 0f);
        xRotation = 0f;
        yRotation = defaultYRotation;
        
        transform.DORotateQuaternion(rot, 1f);
        playerBody.DORotateQuaternion(rot, 1f);
    }
    
}
