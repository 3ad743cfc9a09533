using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the alpha of the material's _EmissionColor to zero and back to its value at Awake. If this
/// is a material asset, changes made in Play mode remain on it.
/// </summary>
public class EmissionLerper : MonoBehaviour {
    public Material material;

    [SerializeField] private float mDuration = 1;

    [SerializeField] private float fadedIntensity;

    private float originalIntensity;

    private void Awake() {
        // Initialize original emission color  
        originalIntensity = material.GetColor("_EmissionColor").a;
    }

    // Coroutine to lerp the emission color to completely hidden  
    private IEnumerator LerpToHidden(float duration) {
        // Durations under 0.01 s, zero and negatives included, fall back to mDuration, which also
        // keeps the division below nonzero.
        if (duration < 0.01f) duration = mDuration;

        float elapsedTime = 0f;

        // Starting from the current alpha lets a fade resume from a partly faded state, e.g. 0.5
        // down to 0 over the duration.
        float startIntensity = material.GetColor("_EmissionColor").a;

        while (elapsedTime < duration) {
            // Adding before computing t lets the last frame reach t = 1 through the clamp.
            elapsedTime += Time.deltaTime;

            // Calculate normalized time t (0 to 1)  
            float t = Mathf.Clamp01(elapsedTime / duration);

            // The colour is re-read each frame so only alpha changes and any RGB set elsewhere is
            // kept.
            Color newEmissionColor = material.GetColor("_EmissionColor");
            newEmissionColor.a = Mathf.Lerp(startIntensity, 0, t);
            material.SetColor("_EmissionColor", newEmissionColor);

            yield return null;
        }
    }

    private IEnumerator LerpToOriginal(float duration) {
        if (duration < 0.01f) duration = mDuration;

        float elapsedTime = 0f;

        float startIntensity = material.GetColor("_EmissionColor").a;

        while (elapsedTime < duration) {
            elapsedTime += Time.deltaTime;

            // Calculate normalized time t (0 to 1)  
            float t = Mathf.Clamp01(elapsedTime / duration);

            Color newEmissionColor = material.GetColor("_EmissionColor");
            newEmissionColor.a = Mathf.Lerp(startIntensity, originalIntensity, t);
            material.SetColor("_EmissionColor", newEmissionColor);

            yield return null;
        }
    }

    // Function to start the lerp to hidden emission with a custom duration  
    public void StartLerpToHidden(float duration) {
        // Coroutines need Play mode, so the context-menu entries do nothing in edit mode.
        if (!Application.isPlaying) return;
        StartCoroutine(LerpToHidden(duration));
    }

    [ContextMenu("Lerp to Hidden")]
    // Function to start the lerp to hidden emission using the default duration  
    public void StartLerpToHidden() {
        if (!Application.isPlaying) return;
        StartLerpToHidden(mDuration);
    }

    // Function to start the lerp to original emission with a custom duration  
    public void StartLerpToOriginal(float duration) {
        if (!Application.isPlaying) return;
        StartCoroutine(LerpToOriginal(duration));
    }

    [ContextMenu("Lerp to Original")]
    // Function to start the lerp to original emission using the default duration  
    public void StartLerpToOriginal() {
        if (!Application.isPlaying) return;
        StartLerpToOriginal(mDuration);
    }

    private void OnApplicationQuit() {

    }
}
