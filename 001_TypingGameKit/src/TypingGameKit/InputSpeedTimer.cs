using UnityEngine;

namespace TypingGameKit
{
    public class InputSpeedTimer : MonoBehaviour
    {
    }
}
