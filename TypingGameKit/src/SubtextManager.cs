/*
 * Shows one subtitle string with a background shadow and hides both after a duration, 5 seconds by
 * default. A static instance set in Awake is returned by GetInstance. Each ShowSubText call
 * replaces the text and restarts the hide timer, so only the latest call's duration counts.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(TMP_Text))]
public class SubTextManager : MonoBehaviour
{
    private Coroutine subTexRoutine;
    private const float defaultDuration = 5f;
    private TMP_Text subText;

    [SerializeField]
    private Image backgroundShadow;

    private static SubTextManager instance;

    void Awake()
    {
        instance = this;
    }

    public static SubTextManager GetInstance()
    {
        return instance;
    }

    void Start()
    {
        subText = GetComponent<TMP_Text>();
        // The text and shadow start hidden, and every method here toggles them together.
        backgroundShadow.enabled = subText.enabled = false;
    }

    /// <summary>
    /// Set before each coroutine start, so WaitForSeconds reads the duration of the call that
    /// started it.
    /// </summary>
    private float duration;

    public void ShowSubText(string showText, float timer = defaultDuration)
    {
        duration = timer;
        subText.text = showText;
        backgroundShadow.enabled = subText.enabled = true;
        if (subTexRoutine == null)
            subTexRoutine = StartCoroutine(DeactivateSubAfterTime());
        else
        {
            // Stops the running timer first, so an earlier call cannot hide the new text before
            // its own duration ends.
            StopCoroutine(subTexRoutine);
            subTexRoutine = null;
            subTexRoutine = StartCoroutine(DeactivateSubAfterTime());
        }
    }


    IEnumerator DeactivateSubAfterTime()
    {
        yield return new WaitForSeconds(duration);
        // Cleared here, so the next ShowSubText starts a fresh timer without needing to stop one.
        subTexRoutine = null;
        backgroundShadow.enabled = subText.enabled = false;
        yield return null;
    }

    /// <summary>
    /// Immediately Resets SubText text
    /// </summary>
    public void HideSubText()
    {
        subText.text = "";
        backgroundShadow.enabled = subText.enabled = false;
    }
}
