/*
 * Filters a TMP input field as the user types: after each value change, the last character is
 * dropped if it appears in blockedCharacters, and the result is written back to the field.
 */
using UnityEngine;
using TMPro;
public class CharacterBlocker : MonoBehaviour
{
    [SerializeField]
    private TypeMasterManager typeMasterManager;

    public TMP_InputField inputField;
    public string blockedCharacters = "!@#$%^&*().,1234567890`~{}?'[]|`~*-+.";

    private void Start()
    {
        if (inputField != null)
        {
            inputField.onValueChanged.AddListener(OnInputChanged);
        }
    }

    private void OnInputChanged(string text)
    {
        string modifiedText = text;
        // Empty text, for example after the field is cleared, has no last character to check.
        if (text.Length < 1)
        {
            return;
        }
        // Check if the last character is a blocked character
        char lastChar = text[text.Length - 1];
        if (text.Length > 0 && blockedCharacters.Contains(lastChar.ToString()))
        {
            // Remove the last character if it's blocked
            modifiedText = text.Substring(0, text.Length - 1);
        }

        inputField.text = modifiedText;
    }
}
