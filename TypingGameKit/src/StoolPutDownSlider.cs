/*
 * Runs a per-frame progress fill from 0 to 1 over the given duration, then hides the slider's
 * parent and resets the fill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoolPutDownSlider : MonoBehaviour
{
    public GameObject sliderParent;
    public Image slider;
    private bool opened = false;
    public void Slider(float duration)
    {
        StartCoroutine(_SetValue(duration));
    }

    public IEnumerator _SetValue(float duration)
    {
        opened = true;
        sliderParent.gameObject.SetActive(true);
        slider.fillAmount = 0f;
        float timer = 0;

        while (timer < duration)
        {
            timer += Time.deltaTime;
            // For a duration of 4, one second elapsed gives a fill of 0.25. A duration of 0 or
            // less never enters the loop.
            slider.fillAmount = timer / duration;
            yield return null;
        }

        slider.fillAmount = 1f;
        opened = false;

        if (!opened)
        {
            sliderParent.gameObject.SetActive(false);
            slider.fillAmount = 0f;
        }
    }
}
