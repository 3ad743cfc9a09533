/*
 * Lets the player look around from a seated view with the mouse, within limits measured from the
 * starting rotation. Input is ignored while the game manager reports a pause. With no game manager
 * assigned, input is never paused.
 */
using UnityEngine;

public class SittingCameraV2 : MonoBehaviour
{
    [SerializeField] private GameManager gameManager;

    public float sensitivity = 1f;
    public float minX = -30f;
    public float maxX = 30f;
    public float minY = -30f;
    public float maxY = 30f;

    private Quaternion originalRotation;
    private float rotationX = 0f;
    private float rotationY = 0f;
    void Start()
    {
        originalRotation = transform.rotation;
        Vector3 eulerAngles = transform.eulerAngles;
        // The Euler angles are stored separately and accumulated so that the clamps below work on
        // plain numbers.
        rotationX = eulerAngles.x;
        rotationY = eulerAngles.y;
    }

    private void Update()
    {
        if (gameManager != null)
        {
            if (gameManager.isPaused)
            {
                return;
            }
        }

        PerformMouseRotation();
    }

    private void PerformMouseRotation()
    {
        float mouseX = Input.GetAxis("Mouse X") * sensitivity;
        float mouseY = Input.GetAxis("Mouse Y") * sensitivity;

        rotationY += mouseX;
        // Mouse Y is subtracted so that moving the mouse up tilts the view up.
        rotationX -= mouseY;

        // Each axis is kept within its limits around the start angle. With a start X of 10 and
        // limits of -30 and 30, X stays between -20 and 40. A start Y of 350 gives a range of 320
        // to 380, which Quaternion.Euler accepts.
        rotationX = Mathf.Clamp(rotationX, originalRotation.eulerAngles.x + minX, originalRotation.eulerAngles.x + maxX);
        rotationY = Mathf.Clamp(rotationY, originalRotation.eulerAngles.y + minY, originalRotation.eulerAngles.y + maxY);

        // Roll is always zero, so any starting Z rotation is lost on the first frame.
        transform.rotation = Quaternion.Euler(rotationX, rotationY, 0f);
    }
}
