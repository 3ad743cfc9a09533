/*
 * Keeps a pool of ten cars, made from random prefabs in Start, linked back to this controller and
 * left inactive. Each SendACar call picks a lane, choosing randomly between the two paths only
 * while the FPS controller object is active. It then draws a random idle car other than the last
 * one sent, activates it and places it on the path. EnterTraffic sends one car per entry in the
 * given list, so a list longer than the idle pool leaves some entries unsent.
 */
using UnityEngine;
using PathCreation;

public class TrafficController : MonoBehaviour {
    
    [SerializeField] private CarInALoop[] cars;
    [SerializeField] private PathCreator defaultPath;
    [SerializeField] private PathCreator oppositeLanePath;
    [SerializeField] private GameObject fpsControllerGO;

    private CarInALoop[] carInstances = new CarInALoop[10];
    
    /// <summary>
    /// -1 lets the first call accept any slot.
    /// </summary>
    private int previousIndex = -1;
    
    public bool canSpawnVehicle = true;
    
    private void Start() {
        // Instantiate cars and keep the reference
        for (int i = 0; i < carInstances.Length; i++) {
            int index = Random.Range(0, cars.Length);
            // instance car
            carInstances[i] = Instantiate(cars[index]);
            // Gives each car's MultipleObjectsInFrontOfVehicle a link back to this controller. Every prefab
            // needs that component in its children, or this line throws.
            carInstances[i].GetComponentInChildren<MultipleObjectsInFrontOfVehicle>().trafficController = this;
            carInstances[i].gameObject.SetActive(false);    // Ensure they are initially inactive
        }
    }
    
    public void SendACar(float splinePosition, float? carSpeed = null) {
        if (!canSpawnVehicle) {
            return;
        }
        
        PathCreator pathToUse = defaultPath;
        if (fpsControllerGO != null) {
            if (fpsControllerGO.activeSelf) {
                // If 1, then default path else opposite
                pathToUse = Random.Range(0, 2) == 1 ? defaultPath : oppositeLanePath;
            }
        }
        
        int c;
        int candidateIndex = -1;
        // Makes at most ten random draws. If all ten miss an inactive slot other than
        // previousIndex, c reaches 10 and only a log line results.
        for (c = 0; c < carInstances.Length; c++) {
            candidateIndex = Random.Range(0, carInstances.Length);
            if (candidateIndex !=previousIndex && carInstances[candidateIndex].gameObject.activeInHierarchy == false)
                break;
        }

        if (c < carInstances.Length) {
            carInstances[candidateIndex].gameObject.SetActive(true);
            carInstances[candidateIndex].SetCarInAPath(splinePosition, pathToUse, carSpeed);
            previousIndex = candidateIndex;
        }
        else {
            Debug.Log("No inactive cars available, need more cars.");
        }
    }
    
    /// <summary>
    /// Sends a car at spline position 0 with speed 7.
    /// </summary>
    public void SendACar() {
        SendACar(0, 7);
    }

    /// <summary>
    /// Calls are made in array order, and each call can land on any idle car.
    /// </summary>
    public void EnterTraffic(TrafficCars[] cars) {
        for (int i = 0; i < cars.Length; i++) {
            SendACar(cars[i].splineDisplacement, cars[i].carSpeed);
        }
    }
}
