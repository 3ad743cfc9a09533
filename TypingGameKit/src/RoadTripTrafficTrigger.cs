/*
 * Sends a car when the assigned playerTruck enters this trigger. The car starts at
 * splineDisplacement, with carSpeed when overrideSpeed is set and a null speed otherwise. With
 * onlyOnce, this trigger object is deactivated so it fires a single time.
 */
using UnityEngine;
using PathCreation;

public class RoadTripTrafficTrigger : MonoBehaviour
{
    [SerializeField] private RoadTripTrafficController roadTripTrafficController;
    [SerializeField] private GameObject playerTruck;
    public float splineDisplacement;
    public float carSpeed = 7;
    public bool overrideSpeed = true;
    public bool onlyOnce = true;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == playerTruck)
        {
            Debug.Log("Vehicle Spawned!");
            if (overrideSpeed)
            {
                roadTripTrafficController.SendACar(splineDisplacement, carSpeed); 
                
                if (onlyOnce)
                    gameObject.SetActive(false);
            }
            else
            {
                roadTripTrafficController.SendACar(splineDisplacement);    
                
                if (onlyOnce)
                    gameObject.SetActive(false);
            }
        }
    }
}
