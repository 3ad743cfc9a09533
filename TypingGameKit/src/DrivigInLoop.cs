using PathCreation;
using UnityEngine;

/// <summary>
/// ExecuteInEditMode lets the car be placed on the path at the set distance while editing.
/// </summary>
[ExecuteInEditMode]
public class DrivigInLoop : MonoBehaviour
{
    [SerializeField]
    private PathCreator path;
    [SerializeField]
    private float distance;
    [SerializeField]
    private bool runningOnLoop;
    [SerializeField]
    private bool pauseRunning;
    [SerializeField]
    private float runningSpeed;

    private float movingSpeed;

    // Update is called once per frame
    void Update()
    {
        if (runningOnLoop && !pauseRunning)
        {
            // movingSpeed holds the distance travelled, not a speed, and restarts at 0 whenever
            // looping is paused or turned off.
            movingSpeed += runningSpeed * Time.deltaTime;
            transform.position = path.path.GetPointAtDistance(movingSpeed);
            transform.rotation = path.path.GetRotationAtDistance(movingSpeed);
        }
        else
        {
            movingSpeed = 0;
            transform.position = path.path.GetPointAtDistance(distance);
            transform.rotation = path.path.GetRotationAtDistance(distance);
        }
    }
}
