/*
 * Tracks whether the floater is inside the assigned stream collider, setting insideWater on
 * trigger enter and clearing it on exit.
 */
using UnityEngine;

public class Floater : MonoBehaviour
{
    public bool insideWater;
    public GameObject stream;

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject == stream)
        {
            insideWater = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.gameObject == stream)
        {
            insideWater = false;
        }
    }
}
