/*
 * Snaps the object back to where it stood when Start ran, once a per-frame check finds it
 * distanceToReset or farther from that spot.
 */
using UnityEngine;

public class ResetPosition : MonoBehaviour
{
    public float distanceToReset = 5f;
    Vector3 startPosition;

    void Start()
    {
        startPosition = this.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if(Vector3.Distance(startPosition, this.transform.position) >= distanceToReset)
        {
            this.transform.position = startPosition;
        }
    }
}
