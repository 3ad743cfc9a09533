/*
 * Spins a UI element around z while isRotating is set, and colors its Image green when spinning
 * and white when not. SetRotation is the switch that keeps both in step.
 */
using UnityEngine;
using Lean;

public class DotRotate : MonoBehaviour
{

    public float rotationSpeed = 2f;
    RectTransform rectTransform;
    UnityEngine.UI.Image image;
    public bool isRotating;
    public Color green;

    // Start is called before the first frame update
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        image = GetComponent<UnityEngine.UI.Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isRotating)
        {
            // Adds rotationSpeed degrees per second, scaled by frame time, so the default of 2
            // turns it 2 degrees each second.
            rectTransform.eulerAngles = new Vector3(rectTransform.rotation.eulerAngles.x, rectTransform.rotation.eulerAngles.y, (rectTransform.rotation.eulerAngles.z + Time.deltaTime * rotationSpeed));
        }
    }

    public void SetRotation(bool isRotating)
    {
        // An unchanged state returns early, so the color is written only on a real change.
        if (this.isRotating == isRotating)
        {
            return;
        }

        this.isRotating = isRotating;
        if (isRotating)
        {
            image.color = green;
        }
        else
        {
            image.color = Color.white;
        }

    }

}
