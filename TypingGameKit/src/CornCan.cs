/*
 * Component whose Start and Update are empty, adding no behaviour of its own.
 */
using UnityEngine;

public class CornCan : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
