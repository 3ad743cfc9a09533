/*
 * Watches the rendered height of a heading text. When the height changes to one of a fixed set of
 * values, it sets a layout element's preferred height to the matching value.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NameHeightUpdate : MonoBehaviour
{
    public TMP_Text headingText;
    public LayoutElement npcText;

    private int renderedHeightLastframe;
    void Update()
    {
        // The height is truncated to an int, so a rendered height of 18.7 counts as 18.
        int currentHeight = (int)headingText.renderedHeight;
        if (currentHeight != renderedHeightLastframe)
        {
            // The switch runs only on frames where the height changed; heights not listed leave
            // the preferred height as it was.
            switch(currentHeight)
            {
                case 18: npcText.preferredHeight = 23.06f; break;
                case 38: npcText.preferredHeight = 42.0f; break;
                case 40: npcText.preferredHeight = 45.6f; break;
                case 58: npcText.preferredHeight = 60.0f; break;
                case 61: npcText.preferredHeight = 69.4f; break;
                case 78: npcText.preferredHeight = 83.0f; break;
                case 83: npcText.preferredHeight = 90.04f; break;
                case 98: npcText.preferredHeight = 99.0f; break;
                case 105: npcText.preferredHeight = 113.5f; break;
                case 118: npcText.preferredHeight = 122.0f; break;
                case 126: npcText.preferredHeight = 130.9f; break;
                default: break;
            }
        }

        renderedHeightLastframe = currentHeight;
    }
}
