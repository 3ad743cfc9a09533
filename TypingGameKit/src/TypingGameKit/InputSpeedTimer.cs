using System.Collections.Generic;
using UnityEngine;

namespace TypingGameKit
{
    /// <summary>
    /// Measures typing speed in words per minute (five characters a word) from the characters that
    /// went into sequences during the last sample window.
    /// </summary>
    public class InputSpeedTimer : MonoBehaviour
    {
        [Tooltip("Seconds of typing the speed is measured over.")]
        [SerializeField]
        private float _sampleWindow = 10f;

        [Tooltip("How fast SmoothWPM follows the measured speed, per second.")]
        [SerializeField]
        private float _smoothing = 2f;

        private readonly Queue<float> _inputTimes = new Queue<float>();
        private int _countedInputs;
        private float _startTime;

        public float SmoothWPM { get; private set; }

        private void OnEnable()
        {
            _inputTimes.Clear();
            _countedInputs = InputSequence.Manager.CorrectInputCount;
            _startTime = Time.unscaledTime;
            SmoothWPM = 0f;
        }

        /// <summary>
        /// Unscaled time, so a paused game does not change the speed.
        /// </summary>
        private void Update()
        {
            float now = Time.unscaledTime;
            for (; _countedInputs < InputSequence.Manager.CorrectInputCount; _countedInputs++)
            {
                _inputTimes.Enqueue(now);
            }
            while (_inputTimes.Count > 0 && _inputTimes.Peek() < now - _sampleWindow)
            {
                _inputTimes.Dequeue();
            }

            // Before a full window has passed, the time since enabling is used (at least 1 s).
            float seconds = Mathf.Clamp(now - _startTime, 1f, _sampleWindow);
            float wpm = _inputTimes.Count / 5f / (seconds / 60f);
            SmoothWPM = Mathf.Lerp(SmoothWPM, wpm, Mathf.Clamp01(_smoothing * Time.unscaledDeltaTime));
        }
    }
}
