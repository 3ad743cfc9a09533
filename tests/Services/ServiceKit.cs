// Test helper: the shared scene objects the service tests build, as the scenes hold them.
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;

namespace Tests.Services
{
    static class ServiceKit
    {
        /// <summary>The subtitle line of a scene's canvas: a TMP text with SubTextManager and its background shadow.</summary>
        public static SubTextManager Subtitles()
        {
            var text = new GameObject("SubText", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            var subtitles = text.gameObject.AddComponent<SubTextManager>();
            SceneKit.Fill(subtitles);
            return subtitles;
        }

        public static float Level(string parameter)
        {
            Resources.Load<AudioMixer>("AudioMixer/Main").GetFloat(parameter, out float value);
            return value;
        }

        public static TMP_Text Text(SubTextManager subtitles) => subtitles.GetComponent<TMP_Text>();
    }
}
