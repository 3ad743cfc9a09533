using PathCreation;
using UnityEngine;

/// <summary>
/// Mike's truck on the road-trip loop: it drives along the path at cruiseSpeed, brakes to a stop
/// for the bus talk and speeds up again afterwards.
/// </summary>
public class MikeTruckInLoopScene : MonoBehaviour
{
    [SerializeField] private PathCreator path;
    [SerializeField] private float cruiseSpeed = 15f;
    [SerializeField] private float brakeSeconds = 2f;
    [SerializeField] private float accelerateSeconds = 4f;
    [SerializeField] private bool disableZRotation = true;

    private bool isDriving;
    private float distance;
    private float currentSpeed;
    private float targetSpeed;
    private float speedChangePerSecond;

    /// <summary>
    /// Puts the truck startPoint along the path, already at cruise speed.
    /// </summary>
    public void InitializeStartCar(float startPoint)
    {
        distance = startPoint;
        currentSpeed = targetSpeed = cruiseSpeed;
        isDriving = true;
        PlaceOnPath();
    }

    public void BrakeOnBusConvo()
    {
        ChangeSpeed(0f, brakeSeconds);
    }

    public void AccelerateFromStop()
    {
        ChangeSpeed(cruiseSpeed, accelerateSeconds);
    }

    /// <summary>
    /// The speed ramps linearly from where it is now to the target within the given seconds.
    /// </summary>
    private void ChangeSpeed(float speed, float seconds)
    {
        targetSpeed = speed;
        speedChangePerSecond = Mathf.Abs(speed - currentSpeed) / seconds;
    }

    private void Update()
    {
        if (!isDriving)
            return;

        currentSpeed = Mathf.MoveTowards(currentSpeed, targetSpeed, speedChangePerSecond * Time.deltaTime);
        distance += currentSpeed * Time.deltaTime;
        PlaceOnPath();
    }

    private void PlaceOnPath()
    {
        transform.position = path.path.GetPointAtDistance(distance);
        Vector3 rotation = path.path.GetRotationAtDistance(distance).eulerAngles;
        if (disableZRotation)
        {
            rotation.z = 0;
        }
        transform.eulerAngles = rotation;
    }
}
