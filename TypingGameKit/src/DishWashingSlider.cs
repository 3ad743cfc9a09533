/*
 * Shows a parent object and fills its Image's fillAmount from 0 to 1 across the given seconds,
 * frame by frame. It then sets the fill to exactly 1 and hides the parent. Slider just launches
 * the coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DishWashingSlider : MonoBehaviour
{
    public GameObject sliderParent;
    public Image slider;
    private bool opened;

    public void Slider(float duration)
    {
        StartCoroutine(_SetValue(duration));
    }

    public IEnumerator _SetValue(float duration)
    {
        opened = true;
       
        sliderParent.gameObject.SetActive(true);
        slider.fillAmount = 0;
        float timer = 0;
        while (timer < duration)
        {

            timer += Time.deltaTime;
            // The fill is elapsed time over duration; after 1.5 of 3 seconds it is 0.5. The last
            // frame can overshoot, so the fill is set to exactly 1 after the loop.
            slider.fillAmount = timer / duration;
            yield return null;
        }
        slider.fillAmount = 1;
        opened = false;
     
        if(!opened)
        sliderParent.gameObject.SetActive(false); 
    }
}
