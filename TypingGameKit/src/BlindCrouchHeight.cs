/*
 * When the player enters this trigger, it sets the player controller's crouch height and, if the
 * player is crouching, re-runs the controller's crouch adjustment.
 */
using UnityEngine;

public class BlindCrouchHeight : MonoBehaviour
{
    [SerializeField] private float crouchHeight = 1.8f;
    [SerializeField] private FirstPersonController firstPersonController;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == firstPersonController.gameObject) {
            firstPersonController.crouchHeight = crouchHeight;
            if (firstPersonController.isCrouching) {
                // The coroutine is started on this component, so it stops if this object is
                // disabled.
                StartCoroutine(firstPersonController.CrouchStandFromBlinds());
            }
        }
    }
}
