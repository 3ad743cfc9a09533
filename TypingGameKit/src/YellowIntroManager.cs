/*
 * YellowTextInstance switches the TMP text on its own object on and off. YellowIntroManager shows
 * its texts in order, one every 30 seconds, and any key cuts the current wait short. A text marked
 * clearText first hides the earlier ones. The callback runs once the last text is shown.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class YellowTextInstance : MonoBehaviour
{
    TMPro.TMP_Text text;
    public bool clearText;

    public void Enabled(bool enable)
    {
        // Looked up once and reused on later calls.
        if (text is null)
            text = GetComponent<TMPro.TMP_Text>();

        text.enabled = enable;
    }
}

public class YellowIntroManager : MonoBehaviour
{
    [SerializeField] private InputManager inputManager;

    [SerializeField] private YellowTextInstance[] introTexts;

    /// <summary>
    /// Seconds each text waits before the next is shown, counted down by Update.
    /// </summary>
    private const float interval = 30;
    private float timer = 0;
    private int currentTextIndex = 0;

    /// <summary>
    /// Not changed anywhere in the class, so clearing always starts from index 0.
    /// </summary>
    int lastDisabledIndex = 0;

    private void OnEnable()
    {
        // Any key zeros the timer, so the loop shows the next text on its next frame.
        inputManager.OnAnyKey += SkipText;

        for (int i = 0; i < introTexts.Length; i++)
            introTexts[i].Enabled(false);
    }

    private void OnDisable()
    {
        inputManager.OnAnyKey -= SkipText;
    }

    public void StartYellowText(System.Action onComplete = null)
    {
        StartCoroutine(StartDisplayingYellowTexts(onComplete));
    }

    void Update()
    {
        if (timer > 0)
            timer -= Time.deltaTime;
    }

    public IEnumerator StartDisplayingYellowTexts(System.Action Callback = null)
    {
        while (currentTextIndex < introTexts.Length)
        {
            while (timer > 0)
                yield return null;

            // For example, clearText on index 3 hides texts 0, 1 and 2 before text 3 appears.
            if (currentTextIndex > 0 && introTexts[currentTextIndex].clearText)
                ClearTextBeforeIt();

            introTexts[currentTextIndex].Enabled(true);
            timer = interval;
            currentTextIndex++;
        }

        // The callback runs right after the last text is shown, without waiting out its interval.
        Callback?.Invoke();
        yield return null;
    }

    void ClearTextBeforeIt()
    {
        for (int i = lastDisabledIndex; i < currentTextIndex; i++)
            introTexts[i].Enabled(false);
    }

    public void SkipText()
    {
        timer = 0;
    }
}
