/*
 * Moves and rotates its transform every physics step. Translation scales by fixed or real elapsed
 * time, and rotation either turns smoothly or jumps by a whole step about once per second.
 */
using UnityEngine;

public class ClockSeconds : MonoBehaviour {
    public Vector3 moveUnitsPerSecond;
    public Space moveSpace = Space.Self;
    public Vector3 rotateDegreesPerSecond = Vector3.forward * 6;
    [SerializeField] private bool tickInsteadOfSmoothRotation = true;
    public Space rotationSpace = Space.Self;
    public bool ignoreTimescale;
    private float m_LastRealTime;

    private float tickTimer;


    // Use this for initialization
    private void Start() {
        m_LastRealTime = Time.realtimeSinceStartup;
    }

    private void FixedUpdate() {
        float deltaTime = Time.fixedDeltaTime;

        if (ignoreTimescale) {
            // With ignoreTimescale on, the step is the real time since the previous call, measured
            // from the time recorded in Start; rotation still uses Time.deltaTime.
            deltaTime = (Time.realtimeSinceStartup - m_LastRealTime);
            m_LastRealTime = Time.realtimeSinceStartup;
        }

        transform.Translate(moveUnitsPerSecond * deltaTime, moveSpace);

        if (tickInsteadOfSmoothRotation) {
            tickTimer += Time.deltaTime;
            // The test is strictly greater than one second, and the reset to zero drops any
            // excess. With the default 6 degrees, each jump turns 6 degrees, so 60 jumps make a
            // full turn.
            if (tickTimer > 1f) {
                transform.Rotate(rotateDegreesPerSecond, rotationSpace);
                tickTimer = 0;
            }
        } else {
            transform.Rotate(rotateDegreesPerSecond * Time.deltaTime, rotationSpace);
        }
        
    }
}
