/*
 * Gives an overlay read-only access to an InputSequence assigned in the Unity editor; code cannot
 * replace it at runtime.
 */
using UnityEngine;

namespace TypingGameKit
{
    public sealed class OverlaySequence : OverlayUI
    {
#pragma warning disable 0649 // fields are assigned through the editor
        [SerializeField]
        private InputSequence _inputSequence;
#pragma warning restore 0649

        public InputSequence InputSequence
        {
            get { return _inputSequence; }
        }
    }
}
