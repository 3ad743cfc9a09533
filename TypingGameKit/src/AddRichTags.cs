using UnityEngine;
using TMPro;

/// <summary>
/// Wraps this TextMeshPro text in a font and highlight tag each time it changes.
/// </summary>
public class AddRichTags : MonoBehaviour
{
    private TextMeshProUGUI thisText;

    private void OnEnable()
    {
        thisText = GetComponent<TextMeshProUGUI>();
        TMPro_EventManager.TEXT_CHANGED_EVENT.Add(OnTextChanged);
    }

    private void OnDisable()
    {
        TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(OnTextChanged);
    }

    private void OnTextChanged(Object objectChanged)
    {
        if (objectChanged == thisText)
        {
            string originalText = this.thisText.text;
            // Setting text inside the change handler raises the changed event again, so wrapped text is left alone.
            if (originalText.StartsWith("<font=dogicapixelbold SDF>")) return;
            this.thisText.text = "<font=dogicapixelbold SDF><mark=#00000090>" + originalText + "</mark>";
        }
    }
}
