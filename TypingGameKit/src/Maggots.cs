using UnityEngine;

/// <summary>
/// Empty behaviour, probably used only as a marker component.
/// </summary>
public class Maggots : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
