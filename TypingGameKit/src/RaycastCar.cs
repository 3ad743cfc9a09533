using UnityEngine;
using UnityEngine.UI;

public class RaycastCar : MonoBehaviour
{
    public delegate void InteractionEventHandler(Iinteractable interactable);
    public event InteractionEventHandler FoundInteractObject;

    private Ray ray; // A variable to handle a raycast
    private Image dot; // A variable to handle our dot

    public LayerMask mask;

    // Stores our raycast length
    [SerializeField][Range(0.0f, 10.0f)]

    private float rayLength;

    // Stores our interactobject
    Iinteractable lastInteracted;

    [SerializeField] private GameObject thisCamera;

    // Start is called before the first frame update
    void Start()
    {
        dot = GetComponent<Image>(); // Sets our dot
        dot.enabled = false; // And makes it invisible
    }

    /// <summary>
    /// Reports every frame, not only on change: either the Iinteractable under the ray, or null
    /// when nothing is hit or the hit has none.
    /// </summary>
    void Update()
    {
        // Copies the camera rotation so the ray points where the player looks, while starting from
        // this object's position.
        transform.rotation = thisCamera.transform.rotation;

       
        RaycastHit hitInfo; // Sets the raycast hit
        // Emits a raycast that comes out from the object this script is attached to and for the length specified within the raylength variable, also filters results with just the specified layer mask
        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hitInfo, rayLength, (int)mask))
        {
            Debug.DrawRay(transform.position, transform.TransformDirection(Vector3.forward));
            // If an object is detected with the raycast and that object has an Iinteractable component
            if (hitInfo.collider.GetComponent<Iinteractable>() != null)
            {          
                    dot.enabled = true; // Make dot visible
                    FoundInteractObject.Invoke(hitInfo.collider.GetComponent<Iinteractable>());



            }
            // Else report that nothing interactable is in view
            else
            {
                dot.enabled = false; // Make dot invisible
                FoundInteractObject.Invoke(null);
            }

        }

        // If we're not looking at anything report that nothing interactable is in view
        else
        {
            
            dot.enabled = false; // Make dot invisible
            FoundInteractObject.Invoke(null);
        }

    }
}
