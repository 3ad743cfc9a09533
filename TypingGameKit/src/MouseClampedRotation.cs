using UnityEngine;

/// <summary>
/// Rotates with the mouse, clamped to an area around the starting rotation.
/// </summary>
public class MouseClampedRotation : MonoBehaviour
{
    public float sensitivity = 1.0f;
    public float minX = -30.0f;
    public float maxX = 30.0f;
    public float minY = -30.0f;
    public float maxY = 30.0f;
    private Quaternion originalRotation;
    private float rotationX;
    private float rotationY;

    void Start()
    {
        // Store the original rotation
        originalRotation = transform.rotation;

        // Calculate the initial rotation angles
        Vector3 currentEulerAngles = transform.eulerAngles;
        // The starting Euler angles are the centre of the clamp.
        rotationX = currentEulerAngles.x;
        rotationY = currentEulerAngles.y;
    }

    void Update()
    {
        // Get mouse input
        float mouseX = Input.GetAxis("Mouse X") * sensitivity;
        float mouseY = Input.GetAxis("Mouse Y") * sensitivity;

        // Update rotation angles
        rotationY += mouseX;
        rotationX -= mouseY;

        // Clamp the rotation angles within the specified range
        rotationX = Mathf.Clamp(rotationX, originalRotation.eulerAngles.x + minX, originalRotation.eulerAngles.x + maxX);
        rotationY = Mathf.Clamp(rotationY, originalRotation.eulerAngles.y + minY, originalRotation.eulerAngles.y + maxY);

        // Apply the clamped rotation
        transform.rotation = Quaternion.Euler(rotationX, rotationY, 0f);
    }
}
