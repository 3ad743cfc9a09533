using UnityEngine;

/// <summary>
/// Mouse-look with clamped pitch and yaw, plus a hold-right-button zoom.
/// </summary>
public class LockCameraMovement : MonoBehaviour
{
    public float yRotation = 0;
    public float speed = 1f;
    public float xRotation = 15f;
    public float yMin = -55;
    public float yMax = 55;
    public float xMin = -30f;
    public float xMax = 30f;

    [HideInInspector]
    public float rotationX;

    float initialFOV = 60f;

    [SerializeField]
    private GameManager gameManager;

    //used for zooming in the scene
    [HideInInspector]
    public bool dontZoom;
    public float zoomSpeed = 5f;
    public float zoomFOV = 40f;
    private float fov;

    public Camera thisCam;
    public bool disableFov;

    // Start is called before the first frame update
    void Start()
    {
        initialFOV = 60f;
    }

    // Update is called once per frame
    void Update()
    {
        if (gameManager != null && gameManager.isPaused)
        {
            return;
        }

        PerformMouseMove();

        if (disableFov)
        {
            return;
        }

        // Pressing the right button stops the automatic return to the normal field of view until
        // it is released.
        if (Input.GetMouseButtonDown(1))
        {
            dontZoom = true;
        }

        if (Input.GetMouseButton(1))
        {
            // Lerping by zoomSpeed * deltaTime eases toward zoomFOV and slows down as it gets
            // close. At 5 and 60 fps it covers about 8 percent of the gap each frame.
            fov = Mathf.Lerp(thisCam.fieldOfView, zoomFOV, zoomSpeed * Time.deltaTime);
            thisCam.fieldOfView = fov;
        }

        if (Input.GetMouseButtonUp(1))
        {
            dontZoom = false;
        }

        // Eases back to the normal field of view while the right button is up.
        if (dontZoom == false && !Input.GetMouseButton(1))
        {
            fov = Mathf.Lerp(thisCam.fieldOfView, initialFOV, zoomSpeed * Time.deltaTime);
            thisCam.fieldOfView = fov;
        }
    }

    private void PerformMouseMove()
    {
        // Rotation is accumulated into absolute angles and clamped, so looking cannot drift past
        // the limits.
        float mouseX = Input.GetAxis("Mouse X");
        float mouseY = Input.GetAxis("Mouse Y");

        xRotation -= mouseY * speed;
        xRotation = Mathf.Clamp(xRotation, xMin, xMax);

        yRotation += mouseX * speed;
        yRotation = Mathf.Clamp(yRotation, yMin, yMax);
        transform.localRotation = Quaternion.Euler(xRotation, yRotation, 0);
    }
}
