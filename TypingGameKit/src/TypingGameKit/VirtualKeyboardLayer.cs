/*
 * Three keyboard layers, numbered 0 to 2 in declaration order.
 */
using UnityEngine;

namespace TypingGameKit
{
    public enum VirtualKeyboardLayer
    {
        First,
        Second,
        Third
    }
}
