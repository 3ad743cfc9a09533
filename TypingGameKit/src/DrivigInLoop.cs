/*
 * Places an object on a PathCreator spline, in edit mode as well as in play mode. While looping
 * and not paused, it moves forward by runningSpeed units per second. Otherwise it sits at the
 * fixed serialized distance, taking both position and rotation from the path.
 */
using PathCreation;
using UnityEngine;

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

    private float distanceTravelled;

    // Update is called once per frame
    void Update()
    {
        if (runningOnLoop && !pauseRunning)
        {
            // distanceTravelled restarts at 0 whenever looping is paused or turned off.
            distanceTravelled += runningSpeed * Time.deltaTime;
            transform.position = path.path.GetPointAtDistance(distanceTravelled);
            transform.rotation = path.path.GetRotationAtDistance(distanceTravelled);
        }
        else
        {
            distanceTravelled = 0;
            transform.position = path.path.GetPointAtDistance(distance);
            transform.rotation = path.path.GetRotationAtDistance(distance);
        }
    }
}
