/*
 * Pressing P toggles the Light on this object.
 */
using UnityEngine;

public class EnableLights : MonoBehaviour
{
    Light myLight;
    void Start()
    {
        // Update relies on this, so the object needs a Light component.
        myLight = GetComponent<Light>();
    }
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.P))
        {
            myLight.enabled = !myLight.enabled;
            
        }
    }
}
