/*
 * Tracks whether one specific player object is inside this object's collider. On Awake it makes
 * that collider a trigger and moves the object to the Ignore Raycast layer.
 */
using UnityEngine;

public class PlayerInsideTrigger : MonoBehaviour
{
    public GameObject playerGameObject;

    public bool isPlayerInside;

    
    private void Awake()
    {
        GetComponent<Collider>().isTrigger = true;

        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == playerGameObject)
        {
            isPlayerInside = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject == playerGameObject)
        {
            isPlayerInside = false;
        }
    }
}
