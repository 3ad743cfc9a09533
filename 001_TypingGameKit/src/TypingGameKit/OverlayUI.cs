using UnityEngine;

namespace TypingGameKit
{
    public class OverlayUI : MonoBehaviour
    {
    }
}
