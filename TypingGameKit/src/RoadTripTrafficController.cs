/*
 * Keeps a pool of ten cars, made from random prefabs in Start and left inactive, and sends one
 * into traffic on each SendACar call. A call picks a lane, choosing randomly between the two paths
 * only while the FPS controller object is active. It then draws a random idle car other than the
 * last one sent, activates it, gives it this controller's disable timer and Z-rotation setting,
 * and places it on the path. Start must run before SendACar.
 */
using UnityEngine;
using PathCreation;

public class RoadTripTrafficController : MonoBehaviour {
    
    [SerializeField] private float disableVehicleAfterSeconds = 10;
    [SerializeField] private bool disableZRotation = true;
    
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
        // Makes at most ten random draws. If none lands on an inactive slot other than
        // previousIndex, c reaches 10 and no car is sent, even when one is free.
        for (c = 0; c < carInstances.Length; c++) {
            candidateIndex = Random.Range(0, carInstances.Length);
            if (candidateIndex !=previousIndex && carInstances[candidateIndex].gameObject.activeInHierarchy == false)
                break;
        }

        if (c < carInstances.Length) {
            carInstances[candidateIndex].gameObject.SetActive(true);
            carInstances[candidateIndex].disableTimer = disableVehicleAfterSeconds;
            carInstances[candidateIndex].disableZRotation = disableZRotation;
            carInstances[candidateIndex].SetCarInAPath(splinePosition, pathToUse, carSpeed);
            previousIndex = candidateIndex;
        }
        else {
            Debug.Log("No inactive cars available, need more cars.");
        }
    }
    
    public void SendACar() {
        SendACar(0, 7);
    }
}
