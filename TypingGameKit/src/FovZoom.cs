using UnityEngine;

/// <summary>
/// Eases camera FOV toward zoomFOV while the right mouse button is held, and back to the FOV read
/// at Start otherwise.
/// </summary>
public class FovZoom : MonoBehaviour
{
    [SerializeField]
    private GameManager gameManager;

    [HideInInspector]
    public bool dontZoom = false;
    public float zoomSpeed = 5f;
    public float zoomFOV = 40f;
    public float initialFOV;
    float fov;
    public Camera childCam;
    public Camera thisCam;
    public bool carCam;
    public bool disableFov;

    private void Start()
    {
        //Get the starting FOV set on the camera
        initialFOV = gameObject.transform.GetChild(0).GetComponent<Camera>().fieldOfView;
        
    }
    private void Update()
    {
        if(disableFov)
        {
            return;    
        }

        if(gameManager!= null)
        {
            if (gameManager.isPaused)
            {
                return;
            }
        }
        
        // Pressing the right button holds off the return-to-initial easing below until it is
        // released.
        if (Input.GetMouseButtonDown(1))
        {
            dontZoom = true;
        }

        /*Checks if rigt mouse button is being held, then smoothly changes the FOV to the zooming FOV which can be set in the panel on the FovZoom
        script */
        if (Input.GetMouseButton(1))
        {
            
            // Each frame closes a fixed fraction of the gap: with zoomSpeed 5 at 60 fps, t is
            // about 0.083, so about 8% of the remaining distance.
            fov = Mathf.Lerp(gameObject.transform.GetChild(0).GetComponent<Camera>().fieldOfView, zoomFOV, zoomSpeed * Time.deltaTime);
            thisCam.fieldOfView = fov;
            if (childCam)
            {
                childCam.fieldOfView = fov;
            }   
        }

        if (Input.GetMouseButtonUp(1))
        {
            dontZoom = false;
        }

        //When not pressing right mouse button, smoothly sests FOV back to the initial (startFOV)
        if (!dontZoom && !Input.GetMouseButton(1))
        {
            fov = Mathf.Lerp(gameObject.transform.GetChild(0).GetComponent<Camera>().fieldOfView, initialFOV, zoomSpeed * Time.deltaTime);
            thisCam.fieldOfView = fov;
            if (childCam)
            {
                childCam.fieldOfView = fov;
            }
        }
    }
}
