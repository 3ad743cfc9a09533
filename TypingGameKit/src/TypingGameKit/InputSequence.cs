using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace TypingGameKit
{
    /// <summary>
    /// A text the player types out. Typed characters go to the targeted sequences (those already
    /// begun), or, when none is targeted, to every sequence whose next character matches; a
    /// sequence that is typed to its end raises its completed event.
    /// </summary>
    public class InputSequence : MonoBehaviour
    {
        [SerializeField]
        private string _text = "";

        [SerializeField]
        private UnityEvent _onCompleted = new UnityEvent();

        private int _typedCount;

        public string RemainingText
        {
            get { return _text.Substring(_typedCount); }
        }

        private void OnEnable()
        {
            _typedCount = 0;
            Manager.Add(this);
        }

        private void OnDisable()
        {
            Manager.Remove(this);
        }

        /// <summary>
        /// The first enabled sequence reads the frame's input on behalf of all of them, so it is
        /// read once a frame.
        /// </summary>
        private void Update()
        {
            if (Manager.Sequences.FirstOrDefault() == this)
            {
                InputHandler.ReadFrameInput();
            }
        }

        private bool Accepts(char input)
        {
            return _typedCount < _text.Length && _text[_typedCount] == input;
        }

        /// <summary>
        /// Counts the character; returns true once the whole text is typed.
        /// </summary>
        private bool Advance()
        {
            _typedCount++;
            if (_typedCount < _text.Length)
            {
                return false;
            }
            _onCompleted.Invoke();
            return true;
        }

        public static class InputHandler
        {
            private static string _pending = "";

            /// <summary>
            /// What reached the sequences this frame: the keys typed plus the characters added
            /// since the previous frame's read.
            /// </summary>
            public static string ReceivedInputs { get; private set; } = "";

            /// <summary>
            /// The character is handled with the next frame's input, as if typed then.
            /// </summary>
            public static void AddInput(char input)
            {
                _pending += input;
            }

            internal static void ReadFrameInput()
            {
                ReceivedInputs = _pending + Input.inputString;
                _pending = "";
                foreach (char input in ReceivedInputs)
                {
                    // Backspace and Enter arrive as control characters; no text holds them.
                    if (!char.IsControl(input))
                    {
                        Manager.HandleInput(input);
                    }
                }
            }
        }

        public static class Manager
        {
            private static readonly List<InputSequence> _sequences = new List<InputSequence>();
            private static readonly List<InputSequence> _targeted = new List<InputSequence>();

            public static IEnumerable<InputSequence> Sequences
            {
                get { return _sequences; }
            }

            public static IEnumerable<InputSequence> TargetedSequences
            {
                get { return _targeted; }
            }

            /// <summary>
            /// Characters that went into a sequence, ever; InputSpeedTimer measures from it.
            /// </summary>
            internal static int CorrectInputCount { get; private set; }

            internal static void Add(InputSequence sequence)
            {
                // Destroyed objects never stay listed, even if they went without OnDisable.
                _sequences.RemoveAll(s => s == null);
                _targeted.RemoveAll(s => s == null);
                _sequences.Add(sequence);
            }

            internal static void Remove(InputSequence sequence)
            {
                _sequences.Remove(sequence);
                _targeted.Remove(sequence);
            }

            /// <summary>
            /// A wrong character changes nothing. A right one moves on every candidate that takes
            /// it; targeted sequences that do not take it drop back to the start.
            /// </summary>
            internal static void HandleInput(char input)
            {
                List<InputSequence> candidates = _targeted.Count > 0 ? _targeted.ToList() : _sequences.ToList();
                List<InputSequence> matching = candidates.Where(s => s.Accepts(input)).ToList();
                if (matching.Count == 0)
                {
                    return;
                }

                foreach (InputSequence sequence in _targeted.Except(matching))
                {
                    sequence._typedCount = 0;
                }
                _targeted.Clear();
                CorrectInputCount++;

                foreach (InputSequence sequence in matching)
                {
                    if (!sequence.Advance())
                    {
                        _targeted.Add(sequence);
                    }
                }
            }
        }
    }
}
