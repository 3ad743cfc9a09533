using UnityEngine;

/// <summary>
/// Toggles between two fixed world rotations given as Euler angles.
/// </summary>
public class SwitchRotation : MonoBehaviour
{
    [SerializeField] private Vector3 originalRotation; // The original rotation values
    [SerializeField] private Vector3 customRotation; // The custom rotation values

    private Quaternion originalRotationQuaternion; // Quaternion representation of the original rotation
    private Quaternion customRotationQuaternion; // Quaternion representation of the custom rotation

    private bool isCustomRotation = false; // Flag to track if the object is currently in custom rotation

    private void Start()
    {
        originalRotationQuaternion = Quaternion.Euler(originalRotation);
        customRotationQuaternion = Quaternion.Euler(customRotation);

        // Apply the original rotation
        transform.rotation = originalRotationQuaternion;
    }

    public void SwitchToCustomRotation()
    {
        if (!isCustomRotation)
        {
            transform.rotation = customRotationQuaternion;
            isCustomRotation = true;
        }
    }

    public void SwitchToOriginalRotation()
    {
        if (isCustomRotation)
        {
            transform.rotation = originalRotationQuaternion;
            isCustomRotation = false;
        }
    }
}
