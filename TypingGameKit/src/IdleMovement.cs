using UnityEngine;
using UnityEngine.Animations.Rigging;
using System.Collections;
using System;

/// <summary>
/// Procedural idle sway for a head and two arms, plus blending a head-look rig in and out. Not a
/// MonoBehaviour, so a CoroutineRunner must be assigned for the rig blends to run.
/// </summary>
[System.Serializable]
public class IdleMovement
{
    public Rig headRigForIdleMovement;
    public Animator characterAnimator; 
    public Transform Head;
    public Transform LeftArm;
    public Transform RightArm;
    public Vector3 refAngleHead = Vector3.zero;
    public Vector3 refAngleArm1 = Vector3.zero;
    public Vector3 refAngleArm2 = Vector3.zero;
    public bool applyHeadMovement = false;

    /*Parameters that defines the head movement*/
    public float amplitudeHeadX = 0.3f;
    public float frequencyHeadX = 1.5f;

    public float amplitudeHeadY = 0.15f;
    public float frequencyHeadY = 1f;

    public float amplitudeHeadZ = 0.15f;
    public float frequencyHeadZ = 1f;

    /*Parameters that defines the arm movement*/
    public float frequencyArmX = 1.5f;
    public float amplitudeArmX = 1.5f;

    public float amplitudeArmY = 1.5f;
    public float frequencyArmY = 1.5f;

    /*Clamping values for the head movement*/
    public float clampX = 5f;
    public float clampY = 5f;
    public float clampZ = 2f;
    public CoroutineRunner coroutineHandler;

    /// <summary>
    /// Meant to be called every frame while the animator is off. Head noise accumulates onto the
    /// current rotation and is held in by the clamps, while arm noise is added to fixed reference
    /// angles and so never drifts.
    /// </summary>
    public void ApplyIdleMovement()
    {
        if (!applyHeadMovement)
            return;

        // Calculate procedural noise
        float noiseX = amplitudeHeadX * (Mathf.PerlinNoise(Time.time * frequencyHeadX, 1f) - 0.5f);
        float noiseY = amplitudeHeadY * (Mathf.PerlinNoise(1f, Time.time * frequencyHeadY) - 0.5f);
        float noiseZ = amplitudeHeadZ * (Mathf.PerlinNoise(1f, Time.time * frequencyHeadZ) - 0.5f);

        // Add noise to the head's current rotation
        Vector3 newRotation = Head.localEulerAngles + new Vector3(noiseX, noiseY, noiseZ);

        // Clamp the rotation values to within the clamp range of the reference rotation
        newRotation.x = refAngleHead.x + Mathf.Clamp(Mathf.DeltaAngle(refAngleHead.x, newRotation.x), -clampX, clampX);
        newRotation.y = refAngleHead.y + Mathf.Clamp(Mathf.DeltaAngle(refAngleHead.y, newRotation.y), -clampY, clampY);
        newRotation.z = refAngleHead.z + Mathf.Clamp(Mathf.DeltaAngle(refAngleHead.z, newRotation.z), -clampZ, clampZ);

        // Apply the clamped rotation to the head
        Head.localRotation = Quaternion.Euler(newRotation);

        // Calculate procedural noise
        float noiseArmX = amplitudeArmX * (Mathf.PerlinNoise(Time.time * frequencyArmX, 1f) - 0.5f);
        float noiseArmY = amplitudeArmY * (Mathf.PerlinNoise(1f, Time.time * frequencyArmY) - 0.5f);
        // Z uses the head's amplitude and frequency. Both arms also sample the same Perlin
        // coordinates at the same time, so they sway identically.
        float noiseArmZ = amplitudeHeadZ * (Mathf.PerlinNoise(1f, Time.time * frequencyHeadZ) - 0.5f);

        // Add noise to the reference rotation
        Vector3 newRotationArm1 = new Vector3(
            refAngleArm1.x + noiseArmX,
            refAngleArm1.y + noiseArmY,
            refAngleArm1.z + noiseArmZ
        );
        // Apply the rotation to the arm
        LeftArm.localRotation = Quaternion.Euler(newRotationArm1);

        // Calculate procedural noise
        float noiseArmX1 = amplitudeArmX * (Mathf.PerlinNoise(Time.time * frequencyArmX, 1f) - 0.5f);
        float noiseArmY1 = amplitudeArmY * (Mathf.PerlinNoise(1f, Time.time * frequencyArmY) - 0.5f);
        float noiseArmZ1 = amplitudeHeadZ * (Mathf.PerlinNoise(1f, Time.time * frequencyHeadZ) - 0.5f);

        // Add noise to the reference rotation
        Vector3 newRotationArm2 = new Vector3(
            refAngleArm2.x + noiseArmX1,
            refAngleArm2.y + noiseArmY1,
            refAngleArm2.z + noiseArmZ1
        );
        // Apply the rotation to the arm
        RightArm.localRotation = Quaternion.Euler(newRotationArm2);
    }

    public void LookAtPlayer()
    {
        UpdateHeadRig(headRigForIdleMovement, 1f, 0.5f, true);
    }

    public void LookReset()
    {
        UpdateHeadRig(headRigForIdleMovement, 0f, 0.5f);
    }

    /// <summary>
    /// Fire and forget. Overlapping calls run in parallel and both write the rig weight each frame.
    /// </summary>
    public void UpdateHeadRig(Rig head, float weight, float duration, bool disableAnim = false)
    {
        coroutineHandler.StartTheCoroutine(
            _UpdateHeadRig(head, weight, duration, disableAnim)
        );
    }

    private IEnumerator _UpdateHeadRig(Rig head, float weight, float duration, bool disableAnim = false)
    {
        // If the animator was already off, the idle sway was running. Turning the animator back on
        // and stopping the sway lets the rig blend over animated poses. animatorWasOn, false then,
        // blocks the disable step below, so a look that starts from the sway state does not
        // switch the animator off again.
        bool animatorWasOn = true;
        if (!characterAnimator.enabled)
        {
            characterAnimator.enabled = true;
            animatorWasOn = false;
            applyHeadMovement = false;
        }

        float timer = 0;
        float initialWeight = head.weight;
        // A duration of 0 skips the loop and sets the final weight directly. Otherwise the blend
        // runs from the weight at start time, not from 0.
        while (timer < duration)
        {
            timer += Time.deltaTime;
            head.weight = Mathf.Lerp(initialWeight, weight, timer / duration);
            yield return null;
        }
        head.weight = weight;
        if (disableAnim)
        {
            // The reference angles are captured right after the animator stops, so the sway and
            // its clamps are centred on the last animated pose.
            if (animatorWasOn)
            {
                characterAnimator.enabled = false;
                applyHeadMovement = true;
                refAngleHead = Head.localEulerAngles;
                refAngleArm1 = LeftArm.localEulerAngles;
                refAngleArm2 = RightArm.localEulerAngles;
            }
        }
    }
}
