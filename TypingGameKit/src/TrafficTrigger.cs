/*
 * Whenever a collider tagged Player enters, this trigger hands its list of TrafficCars to the
 * controller, which sends one car per entry.
 */
using UnityEngine;

public class TrafficTrigger : MonoBehaviour
{
    [SerializeField] private TrafficController trafficController;
    [SerializeField] private TrafficCars[] traffic;

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "Player") {
            Debug.Log("In traffic Zone");
            trafficController.EnterTraffic(traffic);
        }
    }
}


[System.Serializable]
public class TrafficCars {
    public float splineDisplacement;
    public float carSpeed;
}
