/*
 * Makes a TextMeshPro label pulse by swinging its character spacing between minValue and maxValue
 * on a sine wave driven by time.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class ReloadedTextAnimate : MonoBehaviour
{
    public float minValue = 50;
    public float maxValue = 70;
    public float speed = 1;
    private float oscillatingValue = 0;
    private float charSpacing = 0;
    private TextMeshProUGUI text;

    void Start()
    {
        text = GetComponent<TextMeshProUGUI>();
        charSpacing = text.characterSpacing; 
    }

    void Update()
    {
        // Calculate the oscillating value using Mathf.Sin
        float sinValue = Mathf.Sin(Time.time * speed);

        // Normalize the sinValue to be between 0 and 1
        charSpacing = Mathf.Lerp(minValue, maxValue, (sinValue + 1) / 2);

        Debug.Log("Oscillating Value: " + oscillatingValue);
        // With the default values, a sine of 0 gives a blend factor of 0.5 and a spacing of 60,
        // and a sine of 1 gives 70.
        text.characterSpacing = charSpacing;
    }
}
