using System;
using UnityEngine;

/// <summary>
/// The road trip passenger: the car camera turns toward Mike or a roadside sighting and is given back
/// afterwards, the phone toggles the look input, and road bumps shake the camera.
/// </summary>
public class RoadTripPlayerController : PlayerController
{
    [SerializeField] private PerlinCameraShake perlinCameraShake;
    [SerializeField] private float bumpShakeDuration = 0.2f;

    public void SetCameraForPlayer(LookAtFromCar.CameraLookAtItems item, Action onLooked, bool releaseAfterLook)
    {
        // The target's live position: Mike rides in the moving truck with the player.
        TurnCameraTo(item, onLooked, releaseAfterLook, 1f, true);
    }

    public void ResumeCameraControlFrom(LookAtFromCar.CameraLookAtItems item)
    {
        ResumeCamera(item);
    }

    public void ToggleCameraInput()
    {
        drivingCam.FreezeCam = !drivingCam.FreezeCam;
    }

    public void ShakeCamera()
    {
        StartCoroutine(perlinCameraShake.BurstShake(bumpShakeDuration));
    }
}
