using UnityEngine;

/// <summary>
/// This script is attached to main menu Screen Canvas and attached to the camera in first person car game camera.
/// When ever we press one of the keys, camera looks at the object that is in it's field of view. 
/// </summary>
public class LookAtFromCar : MonoBehaviour
{
    /// <summary>
    /// A tag type: each camera target holds one value and nothing else.
    /// </summary>
    public enum CameraLookAtItems
    { 
        Mike,
        Bus,
        Deer,
        Pizzeria

    }

    public CameraLookAtItems thisLookAtItem;
}
