using UnityEngine;

/// <summary>
/// Toggles between two named layers; switched stops repeated calls from reapplying.
/// </summary>
public class SwitchObjectLayer : MonoBehaviour
{
    [SerializeField] private string originalLayer = "Default"; // Name of the original layer
    [SerializeField] private string customLayer = "Ignore Raycast"; // Name of the custom layer

    private int originalLayerIndex; // Index of the original layer
    private int customLayerIndex; // Index of the custom layer

    public bool switched = false;

    private void Awake()
    {
        originalLayerIndex = LayerMask.NameToLayer(originalLayer);
        customLayerIndex = LayerMask.NameToLayer(customLayer);

        // A missing name gives index -1, and assigning that as a layer later will fail.
        if (originalLayerIndex == -1 || customLayerIndex == -1)
        {
            Debug.LogError("One or both of the specified layers do not exist.");
        }
    }

    public void SwitchToCustomLayer()
    {
        if (!switched)
        {
            gameObject.layer = customLayerIndex;
            switched = true;
        }
    }

    public void SwitchToOriginalLayer()
    {
        if (switched)
        {
            gameObject.layer = originalLayerIndex;
            switched = false;
        }
    }
}
