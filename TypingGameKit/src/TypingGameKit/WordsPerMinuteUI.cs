using System.Collections;
using UnityEngine;
using TMPro;

namespace TypingGameKit
{
    public class WordsPerMinuteUI : MonoBehaviour
    {
        [Tooltip("The wpm timer object.")]
        [SerializeField]
        private InputSpeedTimer _wpmTimer;

        [Tooltip("The UI text that displays the wpm")]
        [SerializeField]
        private TMP_Text _text;

        [Tooltip("The interval at which the display is updated")]
        [SerializeField]
        private float _updateInterval = 1f;
          
        private void Start()
        {
            // updates the wpm UI
            StartCoroutine(UpdateWPM());
        }

        private IEnumerator UpdateWPM()
        {
            // waits a bit then gets the smoothWPM from the timer and displays it on a text
            while (true)
            {
                // Realtime wait ignores Time.timeScale, so updates continue while the game is
                // paused; the text changes first only after one interval.
                yield return new WaitForSecondsRealtime(_updateInterval);
                // F0 rounds to a whole number, e.g. 42.6 shows as "43 WPM".
                _text.text = string.Format("{0:F0} WPM", _wpmTimer.SmoothWPM);
            }
        }
    }
}
