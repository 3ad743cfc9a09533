using UnityEngine;

namespace TypingGameKit
{
    /// <summary>
    /// Base of the kit's UI overlays.
    /// </summary>
    public abstract class OverlayUI : MonoBehaviour
    {
    }
}
