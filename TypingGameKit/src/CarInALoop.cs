using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathCreation;

/// <summary>
/// This script is attached to a "Vehicle" that is added to a car. This script moves the "Vehicle" along a spline. 
/// </summary>
public class CarInALoop : MonoBehaviour
{
    /// <summary>
    /// Moves the car by distance along a spline each frame; when stopped or started gradually, the
    /// coroutine moves it instead while carIsActive is false.
    /// </summary>
    public bool carIsActive = false;
    private PathCreator pathCreator;
    private float distanceAlongPath; // Current position along the spline
    [SerializeField]
    private float speed = 1f;
    [SerializeField]
    private float currentPoint;
    private float currentSpeed;
    private float timer; // This is the time after which car will go to sleep. 
    public float disableTimer = 10f; // This is the time after which car will go to sleep.
    public bool disableZRotation;
    [HideInInspector]
    public bool disableOnReachingThisSplineDistance = false;
    [HideInInspector]
    public float endOfSplineDistance;

    /// <summary>
    /// Without carSpeed, the car runs at its own serialized speed.
    /// </summary>
    public void SetCarInAPath(float carPoint, PathCreator path,float? carSpeed = null)
    {
        if (carSpeed != null)
        {
            speed = (float)carSpeed;
        }
        currentSpeed = speed;
        distanceAlongPath = carPoint;
        pathCreator = path;
        transform.position = pathCreator.path.GetPointAtDistance(distanceAlongPath);
        carIsActive = true;
        // The lifetime countdown restarts on every placement.
        timer = disableTimer;
    }

    public void Update()
    {
        if (carIsActive)
        {
            // Move the vehicle forward along the spline
            distanceAlongPath += currentSpeed * Time.deltaTime;
            transform.position = pathCreator.path.GetPointAtDistance(distanceAlongPath);

            // Distance-limited cars ignore the timer and disable only at endOfSplineDistance.
            if (disableOnReachingThisSplineDistance && distanceAlongPath >= endOfSplineDistance) { carIsActive = false; gameObject.SetActive(false); }

            // Rotate the vehicle to align with the spline's tangent
            Vector3 currentRotation = pathCreator.path.GetRotationAtDistance(distanceAlongPath).eulerAngles;
            if (disableZRotation)
            {
                currentRotation.z = 0;
            }
            transform.eulerAngles = currentRotation;

            //These cars are existing only for a set amount of time. After th timer finishes, cars will be disabled. 
            if (timer < 0 && !disableOnReachingThisSplineDistance){ carIsActive = false; gameObject.SetActive(false); }
            else { timer -= Time.deltaTime; }
        }
    }

    public void DespawnVehicle()
    {
        carIsActive = false; 
        gameObject.SetActive(false);
    }

    #region Gradually Controlling Speed Methods

    /// <summary>
    /// StopAllCoroutines cancels any start or stop ramp still running, so the newest ramp always
    /// wins.
    /// </summary>
    public void GraduallyStopTheVehicle(float seconds, System.Action callback)
    {
        StopAllCoroutines();
        StartCoroutine(StopVehicleInSeconds(seconds,callback));
    }

    /// <summary>
    /// Takes some seconds to completely halt the car.
    /// </summary>
    /// <param name="seconds"></param>
    /// <returns></returns> 
    private IEnumerator StopVehicleInSeconds(float seconds, System.Action callback)
    {
        float thisTimer = 0;
        carIsActive = false; // Disable new car in a loop. We already have 1 car that needs to halt.
        float initialSpeed = currentSpeed;

        while (thisTimer < seconds)
        {
            // Move the vehicle forward along the spline
            distanceAlongPath += currentSpeed * Time.deltaTime;
            transform.position = pathCreator.path.GetPointAtDistance(distanceAlongPath);

            // Rotate the vehicle to align with the spline's tangent
            Vector3 currentRotation = pathCreator.path.GetRotationAtDistance(distanceAlongPath).eulerAngles;
            if (disableZRotation)
            {
                currentRotation.z = 0;
            }
            transform.eulerAngles = currentRotation;
            
            currentSpeed = initialSpeed - ((initialSpeed * thisTimer) / seconds); 
            thisTimer += Time.deltaTime;
            yield return null;
        }

        currentSpeed = 0;
        // Move the vehicle forward along the spline
        distanceAlongPath += currentSpeed * Time.deltaTime;
        transform.position = pathCreator.path.GetPointAtDistance(distanceAlongPath);

        // Rotate the vehicle to align with the spline's tangent
        Vector3 finalRotation = pathCreator.path.GetRotationAtDistance(distanceAlongPath).eulerAngles;
        if (disableZRotation)
        {
            finalRotation.z = 0;
        }
        transform.eulerAngles = finalRotation;

        callback?.Invoke();
    }

    public void GraduallyStartTheVehicle(float seconds, System.Action callback)
    {
        StopAllCoroutines();
        StartCoroutine(StartVehicleInSeconds(seconds, callback));
    }

    /// <summary>
    /// Takes some seconds to completely start the car.
    /// </summary>
    /// <param name="seconds"></param>
    /// <returns></returns> 
    private IEnumerator StartVehicleInSeconds(float seconds, System.Action callback)
    {
        float thisTimer = 0;
        carIsActive = false; // The coroutine moves the car while it ramps up.
        float initialSpeed = currentSpeed;

        while (currentSpeed < speed)
        {
            // Move the vehicle forward along the spline
            distanceAlongPath += currentSpeed * Time.deltaTime;
            transform.position = pathCreator.path.GetPointAtDistance(distanceAlongPath);

            // Rotate the vehicle to align with the spline's tangent
            Vector3 currentRotation = pathCreator.path.GetRotationAtDistance(distanceAlongPath).eulerAngles;
            if (disableZRotation)
            {
                currentRotation.z = 0;
            }
            transform.eulerAngles = currentRotation;

            currentSpeed = Mathf.Lerp(initialSpeed, speed, thisTimer / seconds);
            thisTimer += Time.deltaTime;
            yield return null;
        }
        currentSpeed = speed;
        // Move the vehicle forward along the spline
        distanceAlongPath += currentSpeed * Time.deltaTime;
        transform.position = pathCreator.path.GetPointAtDistance(distanceAlongPath);

        // Rotate the vehicle to align with the spline's tangent
        Vector3 finalRotation = pathCreator.path.GetRotationAtDistance(distanceAlongPath).eulerAngles;
        if (disableZRotation)
        {
            finalRotation.z = 0;
        }
        transform.eulerAngles = finalRotation;

        carIsActive = true;
        callback?.Invoke();
    }
    #endregion

}
