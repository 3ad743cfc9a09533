/*
 * Runs in the editor as well as in play mode. Every frame it snaps this object onto the path at
 * distance, with roll removed. When preview is on, it also writes a spawn displacement into
 * whichever traffic triggers are assigned and moves the preview vehicle to that point. Editing
 * distance or vehicleOffset therefore updates the trigger values directly.
 */
using PathCreation;
using UnityEngine;

[ExecuteInEditMode]
public class TrafficSpawnerOnPathAndVehiclePreview : MonoBehaviour {
    [SerializeField] private PathCreator path;
    [SerializeField] private float distance;
    
    [Header("Spawned vehicle position preview")]
    [SerializeField] private Transform previewVehicleTransform;
    [Tooltip("How far the vehicle should spawn from this point")]
    [SerializeField] private float vehicleOffset = 222;
    [SerializeField] private RoadTripTrafficTrigger roadTripTrafficTrigger;
    [SerializeField] private CabinTrafficTrigger cabinTrafficTrigger;
    [SerializeField] private CabinTimedTrafficSpawner cabinTimedTrafficSpawner;
    [SerializeField] private bool alsoPreviewVehiclePostion = true;
    [SerializeField] private bool disableZRotation;
    
    void Update() {
        transform.position = path.path.GetPointAtDistance(distance);
        Vector3 pointRotation = path.path.GetRotationAtDistance(distance).eulerAngles;
        pointRotation.z = 0;
        transform.rotation = Quaternion.Euler(pointRotation);

        if (alsoPreviewVehiclePostion) {
            if (previewVehicleTransform == null) {
                // Returning here also skips updating cabinTimedTrafficSpawner while no preview
                // vehicle is set.
                return;
            }
            
            #region RoadTrip

            if (roadTripTrafficTrigger != null) {
                // The spawn point is placed behind the marker. With distance 30 or -30 and offset
                // 222, the displacement is -(30 + 222) = -252.
                roadTripTrafficTrigger.splineDisplacement = -(Mathf.Abs(distance) + vehicleOffset);
                previewVehicleTransform.position = path.path.GetPointAtDistance(roadTripTrafficTrigger.splineDisplacement);
                Vector3 vehicleRotation = path.path.GetRotationAtDistance(roadTripTrafficTrigger.splineDisplacement).eulerAngles;
                if (disableZRotation) {
                    vehicleRotation.z = 0;
                }
                previewVehicleTransform.eulerAngles = vehicleRotation;
            }
            #endregion

            #region Cabin

            // If both triggers are assigned, this block runs last, so the preview shows the cabin
            // trigger's position.
            if (cabinTrafficTrigger != null) {
                cabinTrafficTrigger.splineDisplacement = -(Mathf.Abs(distance) + vehicleOffset);
                previewVehicleTransform.position = path.path.GetPointAtDistance(cabinTrafficTrigger.splineDisplacement);
                Vector3 vehicleRotation = path.path.GetRotationAtDistance(cabinTrafficTrigger.splineDisplacement).eulerAngles;
                if (disableZRotation) {
                    vehicleRotation.z = 0;
                }
                previewVehicleTransform.eulerAngles = vehicleRotation;
            }

            if (cabinTimedTrafficSpawner != null) {
                // The timed spawner gets the raw distance, without the offset or sign change.
                cabinTimedTrafficSpawner.splineDisplacement = distance;
            }

            #endregion
        }
    }
}
