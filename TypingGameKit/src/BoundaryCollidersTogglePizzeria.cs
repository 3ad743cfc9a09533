/*
 * Hides a set of boundary objects at load and turns them on once the first-person controller
 * object is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoundaryCollidersTogglePizzeria : MonoBehaviour
{
    [SerializeField] private List<GameObject> boundaryColliders;
    [SerializeField] private GameObject firstPersonController;

    private void Awake()
    {
        DisableBoundaryColliders();   
    }

    /// <summary>
    /// Runs every frame and reactivates all boundaries while the controller is active; nothing here
    /// turns them off again after Awake.
    /// </summary>
    private void Update()
    {
        /* toggle the boundaries */
        if (firstPersonController.activeSelf) {  EnableBoundaryColliders(); }
    }

    private void EnableBoundaryColliders()
    {
        foreach (var boundary in boundaryColliders)
        { boundary.SetActive(true); }
    }

    private void DisableBoundaryColliders()
    {
        foreach (var boundary in boundaryColliders)
        { boundary.SetActive(false); }
    }
}
