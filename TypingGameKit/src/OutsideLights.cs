/*
 * Fades two outside lights in or out over about one second using coroutines. lightsOn guards the
 * full enable and disable, so repeated calls do nothing, and the lock-light methods guard on light
 * 2's active state instead. Each public method stops all running coroutines before it starts one,
 * so a new fade replaces an unfinished one rather than fighting it. Fade-ins activate the lights
 * first, and fade-outs deactivate them at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OutsideLights : MonoBehaviour
{
    public bool lightsOn = true;
    public Light outsideLight1;
    /// <summary>
    /// Target level for a normal fade-in and the starting level for a fade-out.
    /// </summary>
    public float light1Intensity;
    public Light outsideLight2;
    public float light2Intensity;

    public void DisableLights()
    {
        if (lightsOn)
        {
            lightsOn = false;
            StopAllCoroutines();
            StartCoroutine(DisableLightsCoroutine());
        }
    }

    public void EnableLights()
    {
        if (!lightsOn)
        {
            lightsOn = true;
            StopAllCoroutines();
            StartCoroutine(EnableLightsCoroutine());
        }
    }

    /// <summary>
    /// Changes only light 2 and leaves lightsOn untouched.
    /// </summary>
    public void DisableLockLight()
    {
        if(outsideLight2.gameObject.activeSelf)
        {
            StopAllCoroutines();
            StartCoroutine(DisableLockLightCoroutine());
        }
    }

    public void EnableLockLight()
    {
        if (!outsideLight2.gameObject.activeSelf)
        {
            StopAllCoroutines();
            StartCoroutine(EnableLockLightCoroutine());
        }
    }

    /// <summary>
    /// Fades both lights to a fixed 0.7 instead of the inspector intensities, using the same
    /// lightsOn guard.
    /// </summary>
    public void EnableLightsHigh()
    {
        if (!lightsOn)
        {
            lightsOn = true;
            StopAllCoroutines();
            StartCoroutine(EnableLightsCoroutineHigh());
        }
    }

    IEnumerator DisableLightsCoroutine()
    {
        float timer = 0;
        // The timer counts seconds, and Lerp clamps t to 1, so the last frame lands exactly on the
        // end value; at a deltaTime of 0.016 that takes about 63 frames.
        while (timer < 1)
        {
            timer += Time.deltaTime;
            // Starts from the stored intensity, not the current one, so cutting off a
            // half-finished fade-in first jumps to full brightness.
            outsideLight1.intensity = Mathf.Lerp(light1Intensity, 0, timer);
            outsideLight2.intensity = Mathf.Lerp(light2Intensity, 0, timer);
            yield return null;
        }
        outsideLight1.gameObject.SetActive(false);
        outsideLight2.gameObject.SetActive(false);
    }

    IEnumerator EnableLightsCoroutine()
    {
        // The lights are activated before fading so that the fade can be seen.
        outsideLight1.gameObject.SetActive(true);
        outsideLight2.gameObject.SetActive(true);
        float timer = 0;
        while (timer < 1)
        {
            timer += Time.deltaTime;
            outsideLight1.intensity = Mathf.Lerp(0, light1Intensity, timer);
            outsideLight2.intensity = Mathf.Lerp(0, light2Intensity, timer);
            yield return null;
        }
    }

    IEnumerator DisableLockLightCoroutine()
    {
        float timer = 0;
        while (timer < 1)
        {
            timer += Time.deltaTime;
            outsideLight2.intensity = Mathf.Lerp(light2Intensity, 0, timer);
            yield return null;
        }

        outsideLight2.gameObject.SetActive(false);
    }

    IEnumerator EnableLockLightCoroutine()
    {
        outsideLight2.gameObject.SetActive(true);
        float timer = 0;
        while (timer < 1)
        {
            timer += Time.deltaTime;
            outsideLight2.intensity = Mathf.Lerp(0, light2Intensity, timer);
            yield return null;
        }
    }

    IEnumerator EnableLightsCoroutineHigh()
    {
        outsideLight1.gameObject.SetActive(true);
        outsideLight2.gameObject.SetActive(true);
        float timer = 0;
        while (timer < 1)
        {
            timer += Time.deltaTime;
            outsideLight1.intensity = Mathf.Lerp(0, 0.7f, timer);
            outsideLight2.intensity = Mathf.Lerp(0, 0.7f, timer);
            yield return null;
        }
    }
}
