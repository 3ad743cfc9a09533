using PathCreation;
using UnityEngine;

/// <summary>
/// Mike's truck arriving at the pizzeria: it drives along the path from its start and slows down
/// over the last brakeDistance to stop at parkDistance, where Mike's truck-stop conversation starts.
/// The testing starts put it there at once.
/// </summary>
public class MikeDrivingInPizzeriaScene : MonoBehaviour
{
    [SerializeField] private PathCreator path;
    [SerializeField] private float driveSpeed = 8f;
    [SerializeField] private float minSpeed = 0.5f;
    [SerializeField] private float brakeDistance = 10f;
    [SerializeField] private float parkDistance = 60f;
    [SerializeField] private MikePizzeria mike;

    private bool isDriving;
    private float distance;

    public void InitializeStartCar()
    {
        distance = 0f;
        isDriving = true;
        PlaceOnPath();
    }

    public void TestingModeStartOutsideAwake()
    {
        Park();
    }

    public void TestingModeStartInsideWithoutMike()
    {
        Park();
    }

    private void Update()
    {
        if (!isDriving)
            return;

        // Full speed until brakeDistance before the spot, then proportionally slower.
        float speed = Mathf.Max(minSpeed, driveSpeed * Mathf.Clamp01((parkDistance - distance) / brakeDistance));
        distance += speed * Time.deltaTime;
        if (distance >= parkDistance)
        {
            Park();
            StartCoroutine(mike.MikeTruckStopConversation());
            return;
        }
        PlaceOnPath();
    }

    private void Park()
    {
        isDriving = false;
        distance = parkDistance;
        PlaceOnPath();
    }

    private void PlaceOnPath()
    {
        transform.position = path.path.GetPointAtDistance(distance);
        transform.rotation = path.path.GetRotationAtDistance(distance);
    }
}
