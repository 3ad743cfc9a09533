/*
 * Stops a looping car while any listed object is inside this trigger and restarts it when none
 * remain. The first relevant entry stops spawning on both traffic controllers, starts a repeating
 * honk and slows the car over timeToStop. The last exit does the reverse, as does an object being
 * deactivated or destroyed while inside: the car speeds back up over timeToStart and spawning
 * resumes in its completion callback. objectsInTrigger is the count both paths share.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultipleObjectsInFrontOfVehicle : MonoBehaviour {
    public TrafficController trafficController;
    public TrafficController cabinTrafficController;
    [SerializeField] private CarInALoop movingCarScript;
    [SerializeField] private AudioSource honkAS;

    private List<GameObject> objectsInTrigger = new List<GameObject>();

    [SerializeField] private AudioClip honkingClip;
    [SerializeField] private float delayAfterHonk = 3f;

    public float timeToStop = 2f;
    public float timeToStart = 3f;

    public List<GameObject> gameObjectsThatStop;

    bool honking = false;

    void Start() {
        honkAS.clip = honkingClip;
    }

    void Update() {
        // Iterates over a copy because matching entries are removed from the list inside the loop.
        // Objects disabled or destroyed while inside are treated like an exit.
        foreach (GameObject obj in new List<GameObject>(objectsInTrigger)) {
            // Check if the object is still active
            if (obj == null || !obj.activeSelf) {
                // Perform your desired action here
                Debug.Log("Game object toggled after entering traffic stopping trigger: " + (obj != null ? obj.name : "destroyed object"));

                // Optionally, remove the object from the list if it's no longer needed
                if (objectsInTrigger.Remove(obj)) {
                    // Call the function to turn the vehicle back on
                    if (objectsInTrigger.Count == 0) {
                        Debug.Log("All objects left stopping range");
                        honking = false;
                        movingCarScript.GraduallyStartTheVehicle(timeToStart, () => {
                            SetVehicleSpawning(true); // Allow vehicles to spawn
                            Debug.Log("Back to normal speed");
                        });
                    }
                }
            }
        }
    }

    void OnTriggerEnter(Collider other) {
        if (IsRelevantObject(other.gameObject)) {
            objectsInTrigger.Add(other.gameObject);
            // Only the change from empty to one object stops the car; later entries just add to
            // the list.
            if (objectsInTrigger.Count == 1) { // Only trigger for the first object
                Debug.Log("Object entered stopping range");
                SetVehicleSpawning(false); // Stop spawning vehicles
                honking = true;
                // Ends any honk loop still waiting from an earlier stop before a new one starts,
                // so only one loop honks.
                StopAllCoroutines(); // Stop any ongoing coroutines
                StartCoroutine(HonkCoroutine()); // Start honking
                movingCarScript.GraduallyStopTheVehicle(timeToStop, () => {
                    Debug.Log("Completely stopped");
                });
            }
        }
    }

    void OnTriggerExit(Collider other) {
        if (objectsInTrigger.Remove(other.gameObject)) {
            // Spawning resumes only in the restart callback, once the car is back to speed, not
            // when the last object leaves.
            if (objectsInTrigger.Count == 0) { // Only trigger when all objects are out
                Debug.Log("All objects left stopping range");
                honking = false;
                movingCarScript.GraduallyStartTheVehicle(timeToStart, () => {
                    SetVehicleSpawning(true); // Allow vehicles to spawn
                    Debug.Log("Back to normal speed");
                });
            }
        }
    }

    /// <summary>
    /// Compares by reference against each entry, so only the exact objects listed in
    /// gameObjectsThatStop count.
    /// </summary>
    bool IsRelevantObject(GameObject obj) {
        foreach (var gameObj in gameObjectsThatStop) {
            if (gameObj == obj) return true;
        }
        return false;
    }

    void SetVehicleSpawning(bool canSpawn) {
        // Either controller may be unassigned; a null one is skipped.
        if (trafficController != null) {
            trafficController.canSpawnVehicle = canSpawn;
        }
        if (cabinTrafficController != null) {
            cabinTrafficController.canSpawnVehicle = canSpawn;
        }
    }

    private System.Collections.IEnumerator HonkCoroutine() {
        while (honking) {
            honkAS.Play();
            // The next honk waits for the clip length plus delayAfterHonk, so a 1 s clip with the
            // default 3 s gives honks 4 s apart. Setting honking to false ends the loop only after
            // the current wait.
            yield return new WaitForSeconds(honkAS.clip.length + delayAfterHonk);
        }
    }
}
