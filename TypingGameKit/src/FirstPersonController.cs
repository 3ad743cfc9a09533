using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walks the player's body by moving its transform from the movement axes (Shift sprints), turns the
/// body with "Mouse X" and the camera with "Mouse Y", crouches with Left Control, zooms the camera with
/// the right mouse button and bobs it while walking. Entering a ground's trigger takes that ground's
/// sprint values.
/// </summary>
public class FirstPersonController : MonoBehaviour
{
    [Serializable]
    public class GroundType
    {
        public string name;
        public PhysicMaterial phyMat;
        public AudioClip[] footstepSounds;
        public float sprintSpeed = 3f;
        public float sprintBobSpeed = 14f;
        public float sprintBobAmount = 0.05f;
    }

    public Camera playerCamera;
    public List<GroundType> GroundTypes = new List<GroundType>();

    [Header("Movement")]
    public float walkSpeed = 2f;
    public float sprintSpeed = 3f;
    public float crouchSpeed = 1f;
    public float mouseSensitivity = 2f;
    public float maxLookAngle = 80f;

    [Header("Head bob")]
    public float walkBobSpeed = 10f;
    public float walkBobAmount = 0.03f;
    public float sprintBobSpeed = 14f;
    public float sprintBobAmount = 0.05f;

    [Header("Crouch")]
    public float standHeight = 2f;
    public float crouchHeight = 1.2f;
    public float heightChangeSpeed = 4f;
    public bool isCrouching;

    [Header("Zoom")]
    public bool canZoomIn = true;
    /// <summary>
    /// While set (a can in hand: right click sips), the camera stays at the normal field of view.
    /// </summary>
    public bool resetZoomIn;
    public float normalFOV = 60f;
    public float zoomFOV = 40f;
    public float zoomSpeed = 5f;

    private float pitch;
    private float yaw;
    private float height;
    private float cameraBaseY;
    private float bobTimer;

    private void Awake()
    {
        height = standHeight;
        cameraBaseY = playerCamera.transform.localPosition.y;
    }

    /// <summary>
    /// Takes over the view as it is, so a camera turned by a conversation does not snap back.
    /// </summary>
    private void OnEnable()
    {
        Vector3 forward = playerCamera.transform.forward;
        if (transform.parent != null) forward = transform.parent.InverseTransformDirection(forward);
        yaw = Mathf.Atan2(forward.x, forward.z) * Mathf.Rad2Deg;
        pitch = -Mathf.Atan2(forward.y, new Vector2(forward.x, forward.z).magnitude) * Mathf.Rad2Deg;
        ApplyLook();
    }

    private void Update()
    {
        yaw += Input.GetAxis("Mouse X") * mouseSensitivity;
        pitch = Mathf.Clamp(pitch - Input.GetAxis("Mouse Y") * mouseSensitivity, -maxLookAngle, maxLookAngle);
        ApplyLook();

        Vector3 move = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical"));
        if (move.magnitude > 1f) move = move.normalized;
        bool moving = move.magnitude > 0.01f;
        bool sprinting = moving && !isCrouching && Input.GetKey(KeyCode.LeftShift);
        float speed = isCrouching ? crouchSpeed : sprinting ? sprintSpeed : walkSpeed;
        transform.position += transform.TransformDirection(move) * speed * Time.deltaTime;

        if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            isCrouching = !isCrouching;
            StartCoroutine(CrouchStandFromBlinds());
        }

        float bob = 0f;
        if (moving)
        {
            bobTimer += Time.deltaTime * (sprinting ? sprintBobSpeed : walkBobSpeed);
            bob = Mathf.Sin(bobTimer) * (sprinting ? sprintBobAmount : walkBobAmount);
        }
        Vector3 cameraPosition = playerCamera.transform.localPosition;
        cameraPosition.y = cameraBaseY + height - standHeight + bob;
        playerCamera.transform.localPosition = cameraPosition;

        bool zooming = canZoomIn && !resetZoomIn && Input.GetMouseButton(1);
        playerCamera.fieldOfView = resetZoomIn ? normalFOV
            : Mathf.Lerp(playerCamera.fieldOfView, zooming ? zoomFOV : normalFOV, zoomSpeed * Time.deltaTime);
    }

    private void ApplyLook()
    {
        transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
        playerCamera.transform.localRotation = Quaternion.Euler(pitch, 0f, 0f);
    }

    /// <summary>
    /// Moves the eye height to crouchHeight or standHeight, whichever isCrouching asks for; run again
    /// when crouchHeight changes (the blinds) so a crouching player takes the new height.
    /// </summary>
    public IEnumerator CrouchStandFromBlinds()
    {
        float target = isCrouching ? crouchHeight : standHeight;
        while (height != target)
        {
            float step = heightChangeSpeed * Time.deltaTime;
            height = Mathf.Abs(target - height) <= step ? target : height + (target > height ? step : -step);
            yield return null;
            target = isCrouching ? crouchHeight : standHeight;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        foreach (GroundType ground in GroundTypes)
        {
            if (other.sharedMaterial == ground.phyMat)
            {
                sprintSpeed = ground.sprintSpeed;
                sprintBobSpeed = ground.sprintBobSpeed;
                sprintBobAmount = ground.sprintBobAmount;
            }
        }
    }
}
