/*
 * Holds the TextMeshPro UI element for an NPC name; the class has no behaviour of its own.
 */
using TMPro;
using UnityEngine;

public class DialogueNPCName : MonoBehaviour
{
    public TextMeshProUGUI textNPC;
}
