using UnityEngine;

/// <summary>
/// Sends one car from the cabin traffic controller when the player truck enters. Other colliders
/// are ignored.
/// </summary>
public class CabinTrafficTrigger : MonoBehaviour {
    [SerializeField] private TrafficController cabinTrafficController;
    [SerializeField] private GameObject playerTruck; // Reference to the player truck object  

    public float carSpeed = 7f;
    public bool overrideSpeed = true;
    public float splineDisplacement;
    public bool onlyOnce = true;

    private void OnTriggerEnter(Collider other) {
        // Check if the object entering the trigger is the player truck  
        if (other.gameObject == playerTruck) {
            // Call the SendACar function in the TrafficController  
            Debug.Log("Vehicle Spawned!");
            // With overrideSpeed off, carSpeed is not passed, so the car's own speed applies.
            if (overrideSpeed) {
                cabinTrafficController.SendACar(splineDisplacement, carSpeed);
                if (onlyOnce) {
                    // Deactivating the whole object stops any further trigger callbacks until
                    // something reactivates it.
                    gameObject.SetActive(false); // Deactivate the trigger to prevent multiple triggers
                }
            } else {
                cabinTrafficController.SendACar(splineDisplacement); // Use default speed
                if (onlyOnce) {
                    gameObject.SetActive(false); // Deactivate the trigger to prevent multiple triggers
                }
            }      
        }
    }
}
