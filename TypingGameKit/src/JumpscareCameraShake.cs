using UnityEngine;

/// <summary>
/// Shakes the camera it sits on for as long as the component is enabled, then puts it back where
/// it was when enabled.
/// </summary>
public class JumpscareCameraShake : MonoBehaviour
{
    [SerializeField] private float magnitude = 0.05f;

    private Vector3 originalPosition;

    private void OnEnable()
    {
        originalPosition = transform.localPosition;
    }

    private void Update()
    {
        float x = Random.Range(-1f, 1f) * magnitude;
        float y = Random.Range(-1f, 1f) * magnitude;
        transform.localPosition = new Vector3(originalPosition.x + x, originalPosition.y + y, originalPosition.z);
    }

    private void OnDisable()
    {
        transform.localPosition = originalPosition;
    }
}
