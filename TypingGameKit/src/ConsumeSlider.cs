/*
 * Fills an Image's fillAmount from 0 to 1 over the given seconds while its parent object is shown,
 * then sets it to exactly 1 and hides the parent. Slider only starts the coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ConsumeSlider : MonoBehaviour
{
    public GameObject sliderParent;
    public Image slider;
    public bool opened;
    public void Slider(float duration)
    {
        StartCoroutine(_SetValue(duration));
    }

    public IEnumerator _SetValue(float duration)
    {
        opened=true;
       
        sliderParent.gameObject.SetActive(true);
        slider.fillAmount = 0;
        float timer = 0;
        while (timer < duration)
        {

            timer += Time.deltaTime;
            // With a duration of 2 seconds, half a second in gives a fill of 0.25. A duration of
            // zero or less skips the loop, so the bar goes straight to full and is hidden in the
            // same frame.
            slider.fillAmount = timer / duration;
            yield return null;
        }
        slider.fillAmount = 1;
        opened = false;
        
       if(!opened)
        sliderParent.gameObject.SetActive(false); 
    }
}
