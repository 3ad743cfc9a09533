/*
 * Each physics step, casts a ray from the main camera through the mouse position against the
 * masked layers, up to rayLength. A hit on a collider carrying an Iinteractable shows the dot and
 * raises FoundInteractObject with it; a miss hides the dot and raises the event with null.
 */
using UnityEngine;
using UnityEngine.UI;

public class InteractablePhysicsObjectUI : MonoBehaviour
{
    private Ray ray;
    public LayerMask mask;
    [SerializeField] [Range(0, 10)]
    private float rayLength;
    private Iinteractable lastInteracted;
    internal Image dot;

    public delegate void InteractionEventHandler(Iinteractable interactable);
    public event InteractionEventHandler FoundInteractObject;

    private void Start()
    {
        dot = GetComponent<Image>();
        dot.enabled = false;
    }

    private void FixedUpdate()
    {
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Debug.DrawRay(ray.origin, ray.direction);
        if(Physics.Raycast(ray, out RaycastHit raycastHit, rayLength, mask))
        {
            // A hit on a collider without an Iinteractable raises no event and leaves the dot as
            // it was on the previous step.
            if (raycastHit.collider.GetComponent<Iinteractable>() != null)
            {
                dot.enabled = true;
                FoundInteractObject(raycastHit.collider.GetComponent<Iinteractable>());
            }
        }
        else
        {
            dot.enabled = false;
            FoundInteractObject(null);
        }
    }
}
