using UnityEngine;

/// <summary>
/// Spins by objectRotation degrees per second times rotateSpeed. For example, (0, 90, 0) at speed 2
/// gives 180 degrees a second.
/// </summary>
public class KeepRotatingEuler : MonoBehaviour
{
    // Rotational orientation of the cube
    [Tooltip("Changes orientation of the cube")]
    public Vector3 objectRotation;

    // Speed of cube's rotation
    [Tooltip("Changes the rotation speed of the cube")]
    public float rotateSpeed = 1;

    // Update is called once per frame
    void Update()
    {
        // Rotates the cube along its desired roation setting, multiplied by how long the current frame has lasted and the speed of the cube
        transform.Rotate(objectRotation * Time.deltaTime * rotateSpeed);
    }


}
