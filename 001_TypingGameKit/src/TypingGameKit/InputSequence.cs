using UnityEngine;

namespace TypingGameKit
{
    public class InputSequence : MonoBehaviour
    {
    }
}
