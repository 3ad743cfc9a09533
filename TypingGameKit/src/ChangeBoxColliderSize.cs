/*
 * Switches a box collider between the center and size read in Awake and a custom pair set in the
 * inspector. It tracks which pair is applied so ToggleColliderValues can flip to the other one.
 */
using UnityEngine;

public class ChangeBoxColliderSize : MonoBehaviour
{
    [SerializeField]
    private BoxCollider objectCollider;

    [SerializeField]
    private Vector3 newCenter;
    [SerializeField]
    private Vector3 newSize;

    private Vector3 oldCenter;
    private Vector3 oldSize;



    /// <summary>
    /// Starts false because Awake stores the collider's current values as the original pair.
    /// </summary>
    private bool isUsingCustomValues = false;

    private void Awake()
    {
        oldCenter = objectCollider.center;
        oldSize = objectCollider.size;
    }


    public void ChangeSizeToCustomValues()
    {
        objectCollider.center = newCenter;
        objectCollider.size = newSize;

        isUsingCustomValues = true;
    }

    public void ChangeSizeToOriginalValues()
    {
        objectCollider.center = oldCenter;
        objectCollider.size = oldSize;

        isUsingCustomValues = false;
    }

    // used in unity events 
    public void ToggleColliderValues()
    {
        // change to opposites since it begins as false
        if (isUsingCustomValues)
        {
            ChangeSizeToOriginalValues();
        }
        else
        {
            ChangeSizeToCustomValues();
        }
    }
}
