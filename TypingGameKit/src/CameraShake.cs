/*
 * Jitters the attached transform's local position with random offsets for a set time. Both methods
 * are coroutines that the caller starts with StartCoroutine. Shake moves only x and y, while
 * ShakeWithZ also moves z and then runs an optional callback. Each one puts the transform back at
 * its start position when time runs out.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour
{
    public IEnumerator Shake(float duration, float magnitude)
    {
        // Each frame's offset is measured from this captured position, so the shake does not
        // drift. A shake started during another one begins from the already-displaced position.
        Vector3 orignalPosition = transform.localPosition;
        float elapsed = 0.0f;

        while (elapsed < duration)
        {
            float x = Random.Range(-1f, 1f) * magnitude;
            float y = Random.Range(-1f, 1f) * magnitude;

            transform.localPosition = new Vector3(orignalPosition.x + x, orignalPosition.y + y, orignalPosition.z);

            elapsed += Time.deltaTime;

            yield return 0;
        }
        transform.localPosition = orignalPosition;
    }

    public IEnumerator ShakeWithZ(float duration, float magnitude, System.Action onComplete = null)
    {
        Vector3 orignalPosition = transform.localPosition;
        float elapsed = 0.0f;

        while (elapsed < duration)
        {
            float x = Random.Range(-1f, 1f) * magnitude;
            float y = Random.Range(-1f, 1f) * magnitude;
            float z = Random.Range(-1f, 1f) * magnitude;

            transform.localPosition = new Vector3(orignalPosition.x + x, orignalPosition.y + y, orignalPosition.z + z);

            elapsed += Time.deltaTime;

            yield return 0;
        }

        transform.localPosition = orignalPosition;

        // Invokes the method when the shake is complete
        onComplete?.Invoke();
    }

    /// <summary>
    /// Stopping a shake mid-way skips its restore step, so the transform stays at its last offset.
    /// </summary>
    public void StopAllCors()
    {
        StopAllCoroutines();
    }
}
