/*
 * Free-fly camera read every frame: axis input moves it in local space, mouse deltas turn it, Q
 * and E move it along world up, and the scroll wheel changes the stored move speed within limits.
 */
using UnityEngine;

namespace DirectorCamera {
    /// <summary>
    /// Director Camera moves the camera with WASD,
    /// moves it up & down with Q&E
    /// and rotates with right-click and mouse.
    /// </summary>
    public class DirectorCamera : MonoBehaviour {
        public float rotationSpeed = 2.0f;
        public float moveSpeed = 2.0f;
        public float minMoveSpeed = 1.0f;
        public float maxMoveSpeed = 20.0f;
        public float shiftMultiplier = 2.0f;

        void Update() {
            float horizontal = Input.GetAxis("Horizontal");
            float vertical = Input.GetAxis("Vertical");

            // Holding left Shift multiplies both the speed and its cap by shiftMultiplier; with
            // moveSpeed 2 and multiplier 2 the camera moves at 4.
            float actualMoveSpeed = Input.GetKey(KeyCode.LeftShift) ? moveSpeed * shiftMultiplier : moveSpeed;
            float actualMaxMoveSpeed = Input.GetKey(KeyCode.LeftShift) ? maxMoveSpeed * shiftMultiplier : maxMoveSpeed;

            // Normalizing keeps diagonal input from moving faster than straight input, and it also
            // raises partial axis values to full length.
            Vector3 translation = new Vector3(horizontal, 0, vertical).normalized;
            transform.Translate(translation * actualMoveSpeed * Time.deltaTime, Space.Self);

            float mouseX = Input.GetAxis("Mouse X");
            Vector3 rotation = new Vector3(-Input.GetAxis("Mouse Y"), mouseX, 0) * rotationSpeed;

            transform.Rotate(rotation, Space.Self);
            // Zeroing the z angle after each rotation stops yaw and pitch from building up into
            // roll.
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0f);

            if (Input.GetKey(KeyCode.E)) {
                transform.Translate(Vector3.up * actualMoveSpeed * Time.deltaTime, Space.World);
            }
            if (Input.GetKey(KeyCode.Q)) {
                transform.Translate(Vector3.down * actualMoveSpeed * Time.deltaTime, Space.World);
            }

            moveSpeed = moveSpeed + Input.mouseScrollDelta.y;
            // Scroll deltas add to moveSpeed. With Shift held the cap is maxMoveSpeed times
            // shiftMultiplier (40 by default), and the next frame without Shift clamps the speed
            // back to 20.
            moveSpeed = Mathf.Clamp(moveSpeed, minMoveSpeed, actualMaxMoveSpeed);
        }
    }
}
