// Test helper: the parts the parking lot and road trip scenes share (UI manager base fields, the pause
// phone with its chat notifications, subtitles, the main mixer), set up as the scene files set them.
using System.Collections.Generic;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using static Tests.GameTest;

namespace Tests.ParkingRoad
{
    public static class SceneParts
    {
        /// <summary>The scene's UI manager with its fade, controls hint and phone; the dialogue camera starts off.</summary>
        public static T Ui<T>(out Phone phone, int batches) where T : UIManager
        {
            var ui = SceneKit.Make<T>("UIManager");
            Set(ui, "controlsText", Text("ControlsText"));
            ui.dialogCam.SetActive(false);
            ui.phoneUI = phone = Phone(batches);
            Set(ui, "phoneUI", phone); // the road trip's UI manager repeats the field under its own name
            ui.dockManager = Dock();
            return ui;
        }

        public static TextMeshProUGUI Text(string name, string text = "")
        {
            var t = SceneKit.Make<TextMeshProUGUI>(name);
            t.text = text;
            return t;
        }

        /// <summary>The phone under its canvas parent, and its notifications: one character whose batches each hold one message.</summary>
        static Phone Phone(int batches)
        {
            var phone = SceneKit.Make<Phone>("Phone", new GameObject("PhoneUI").transform);
            var notifs = phone.notifSystem = SceneKit.Make<NotifSystem>("NotifSystem");
            notifs.phone = phone;
            var character = new Character { characterNameString = "Mike", characterPanel = SceneKit.Make<setAsLastSibling>("MikePanel"), batches = new List<BatchOfMessages>() };
            for (int i = 0; i < batches; i++)
                character.batches.Add(new BatchOfMessages { message = new List<GameObject> { new GameObject("Message" + i) }, numberOfMessages = 1 });
            notifs.characters.Add(character);
            return phone;
        }

        /// <summary>The chat windows dock: group, Mike, Nora, Rick and the extra last window.</summary>
        static DockManager Dock()
        {
            var dock = SceneKit.Make<DockManager>("Dock");
            var windows = new DockUI[5];
            for (int i = 0; i < windows.Length; i++)
            {
                var window = new GameObject("Window" + i, typeof(RectTransform));
                window.transform.SetParent(dock.transform, false);
                SceneKit.Fill(windows[i] = window.AddComponent<DockUI>());
            }
            Set(dock, "dockUI", windows);
            return dock;
        }

        public static SubTextManager Subtitles()
        {
            var go = new GameObject("SubText");
            go.AddComponent<TextMeshProUGUI>();
            var subs = go.AddComponent<SubTextManager>();
            SceneKit.Fill(subs);
            return subs;
        }

        /// <summary>Gives the scene's UI texts the font a scene gives them (the font plug-in reads it).</summary>
        public static void Fonts()
        {
            foreach (var text in Object.FindObjectsOfType<UnityEngine.UI.Text>(true))
                if (text.font == null) text.font = new Font("Arial");
        }

        public static float Level(this AudioMixer mixer, string parameter)
        {
            mixer.GetFloat(parameter, out float value);
            return value;
        }
    }
}
