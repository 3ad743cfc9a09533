using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LerpBetweenTransforms : MonoBehaviour
{
    public List<Transform> targetTransforms; // List of target transforms

    /// <summary>
    /// lerpSpeed is a MoveTowards step in units per second, not a lerp fraction. At 0.5 the object
    /// covers 0.5 units each second.
    /// </summary>
    [Header("Lerp Settings")]
    [Range(0f, 1f)]
    public float lerpSpeed = 5f; // Speed of the lerp
    public float waitTime = 1f; // Time to wait at each transform position before moving to the next one

    /// <summary>
    /// At 0 the arrival check never passes, because a distance is never below zero. The object then
    /// never leaves its first target.
    /// </summary>
    [Range(0f, 1f)]
    public float minDistance = 0.01f; // Minimum distance to snap to the target transform

    private int currentTargetIndex = 0;
    private Transform currentTarget;
    private bool isWaiting = false;

    void Start()
    {
        if (targetTransforms.Count > 0)
        {
            currentTarget = targetTransforms[currentTargetIndex];
            StartCoroutine(LerpToNextTransform());
        }
        else
        {
            Debug.LogWarning("No target transforms set.");
        }
    }

    IEnumerator LerpToNextTransform()
    {
        while (true)
        {
            // A null entry halts movement at that point for good, because the index only advances
            // after arriving.
            if (!isWaiting && currentTarget != null)
            {
                // Move towards the current target transform position at a constant speed
                transform.position = Vector3.MoveTowards(transform.position, currentTarget.position, lerpSpeed * Time.deltaTime);

                // Check if we are close to the target transform position
                if (Vector3.Distance(transform.position, currentTarget.position) < minDistance)
                {
                    transform.position = currentTarget.position; // Snap to the target position

                    // Wait for a while before moving to the next one
                    isWaiting = true;
                    yield return new WaitForSeconds(waitTime);
                    // Wraps to the first target after the last. With three targets the order is 0,
                    // 1, 2, 0.
                    currentTargetIndex = (currentTargetIndex + 1) % targetTransforms.Count;
                    currentTarget = targetTransforms[currentTargetIndex];
                    isWaiting = false;
                }
            }

            yield return null;
        }
    }

    void OnDrawGizmos()
    {
        if (targetTransforms != null && targetTransforms.Count > 0)
        {
            Gizmos.color = Color.red;
            for (int i = 0; i < targetTransforms.Count; i++)
            {
                if (i < targetTransforms.Count - 1)
                {
                    Gizmos.DrawLine(targetTransforms[i].position, targetTransforms[i + 1].position);
                }
                else
                {
                    // Closing segment back to the first target, matching the wrap-around in the
                    // coroutine.
                    Gizmos.DrawLine(targetTransforms[i].position, targetTransforms[0].position);
                }
            }
        }
    }
}
