using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// This script is attached to button to deselect (remove highlight) the highlight from the button.
/// For example. After user clicks "new sentence" button, it gets highlighted. Then if the user presses enter key, it triggers
/// another "new sentence" and that in turn finishes the game. SO in order to prevent this. We remove the highlight/focus on the button after use press click so
/// when they press enter. It doesn't adversely affect the result.
/// </summary>
public class DeselectButtonOnClick : MonoBehaviour
{
    // Serialize the Button via the Inspector
    [SerializeField] private Button button;

    /// <summary>
    /// Listener is added once here; if the button is assigned after Start, clicks will not deselect
    /// it.
    /// </summary>
    void Start()
    {
        if (button == null)
        {
            Debug.LogError("Button is not assigned.");
            return;
        }

        // Add listener to invoke OnButtonClick when the button is clicked
        button.onClick.AddListener(OnButtonClick);
    }

    // This method is called when the Button is clicked
    void OnButtonClick()
    {
       
        // Passing the serialized field keeps the check tied to the button this component was set
        // up for.
        DeselectThisButton(button);
    }

    // This method deselects the specified button
    private void DeselectThisButton(Button _button)
    {
        // Deselect the specific button
        if (EventSystem.current.currentSelectedGameObject == _button.gameObject)
        {
            // Only clears selection when this button still holds it, so focus moved elsewhere by
            // the click is left alone.
            EventSystem.current.SetSelectedGameObject(null);
        }
    }
}
