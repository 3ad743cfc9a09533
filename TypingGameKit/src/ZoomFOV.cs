/*
 * Zooms the first-person view while the right mouse button is held, moving this transform toward a
 * set local pose and narrowing the camera's field of view. When the button is released, it eases
 * everything back. One coroutine does both halves, and the zooming flag stops Update from starting
 * another while it runs.
 */
using System.Collections;
using UnityEngine;

public class ZoomFOV : MonoBehaviour
{
    [Header("Camera, Field of view")]
    [SerializeField] private Camera firstPersonCamera;
    [SerializeField] [Tooltip("FOV = Field of view")] private float normalFOV = 60f;
    [SerializeField] private float zoomedFOV = 44f;
    [Header("Zoom settings")]
    [SerializeField] private float animationSpeed = 0.15f;

    [SerializeField] private Vector3 zoomedPosition;
    [SerializeField] private Quaternion zoomedRotation;

    private Vector3 originalPosition;
    private Quaternion originalRotation;

    private bool zooming = false;

    private void Awake()
    {
        originalPosition = transform.localPosition;
        originalRotation = transform.localRotation;
    }

    void Update()
    {
        // Check if mouse button 1 (right button) is pressed
        if (Input.GetMouseButton(1) && !zooming) 
        {
            StartCoroutine(PlayZoomAnimation());
        }
    }

    private IEnumerator PlayZoomAnimation()
    {
        zooming = true;

        float timeElapsed = 0;

        // Holding keeps growing timeElapsed / animationSpeed past 1; the Lerp calls clamp t, so
        // the zoomed values hold. With speed 0.15, at 0.075 seconds the field of view is 52,
        // halfway from 60 to 44.
        while( Input.GetMouseButton(1) )
        {
            transform.localPosition = Vector3.Lerp(originalPosition, zoomedPosition, timeElapsed / animationSpeed);

            transform.localRotation = Quaternion.Lerp(originalRotation, zoomedRotation, timeElapsed / animationSpeed);
            
            // Change the FOV over time
            firstPersonCamera.fieldOfView = Mathf.Lerp(normalFOV, zoomedFOV, timeElapsed / animationSpeed);

            timeElapsed += Time.deltaTime;

            yield return null;
        }

        /* save last position of transform */
        Vector3 lastPos = transform.localPosition; Quaternion lastRot = transform.localRotation;

        // The position and rotation return from wherever the zoom stopped, always over the full
        // animationSpeed.
        timeElapsed = 0;
        while (timeElapsed < animationSpeed)
        {
            transform.localPosition = Vector3.Lerp(lastPos, originalPosition, timeElapsed / animationSpeed);
            transform.localRotation = Quaternion.Lerp(lastRot, originalRotation, timeElapsed / animationSpeed);

            // Change the FOV back to normal over time
            firstPersonCamera.fieldOfView = Mathf.Lerp(zoomedFOV, normalFOV, timeElapsed / animationSpeed);

            timeElapsed += Time.deltaTime;

            yield return null;
        }

        // The last loop frame ends with t below 1, so the original values are set exactly here.
        transform.localPosition = originalPosition;
        transform.localRotation = originalRotation;

        firstPersonCamera.fieldOfView = normalFOV;

        zooming = false;
    }
}
