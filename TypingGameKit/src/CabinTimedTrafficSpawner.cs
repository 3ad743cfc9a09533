using UnityEngine;

/// <summary>
/// Sends a car from the cabin traffic controller every spawnInterval seconds, starting
/// splineDisplacement along the road (set by TrafficSpawnerOnPathAndVehiclePreview).
/// </summary>
public class CabinTimedTrafficSpawner : MonoBehaviour {
    [SerializeField] private TrafficController cabinTrafficController;
    [SerializeField] private float spawnInterval = 20f;

    public float carSpeed = 7f;
    public bool overrideSpeed = true;
    public float splineDisplacement;

    private float timer;

    private void Update() {
        timer += Time.deltaTime;
        if (timer < spawnInterval) {
            return;
        }
        timer = 0f;

        // With overrideSpeed off, the controller's own default speed applies.
        if (overrideSpeed) {
            cabinTrafficController.SendACar(splineDisplacement, carSpeed);
        } else {
            cabinTrafficController.SendACar(splineDisplacement);
        }
    }
}
