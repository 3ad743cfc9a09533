// Test helper: the pizzeria scene's shared objects, built as the scene file would set them up.
using System.Reflection;
using Player;
using TMPro;
using UnityEngine;

namespace Tests.Pizzeria
{
    public static class PizzeriaKit
    {
        /// <summary>SceneKit.Make, with each empty text field (TMP_Text is abstract) given a TextMeshProUGUI.</summary>
        public static T Make<T>(string name = null) where T : Component
        {
            T component = SceneKit.Make<T>(name);
            for (var t = typeof(T); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.FieldType == typeof(TMP_Text) && f.GetValue(component) == null)
                        f.SetValue(component, SceneKit.Make<TextMeshProUGUI>(f.Name));
            return component;
        }

        /// <summary>The scene's UI: the phone under its canvas, the hint text, the dialogue camera (off) that both
        /// UIManager and PizzerriaUIManager name, and the subtitle line.</summary>
        public static PizzerriaUIManager UI(PizzeriaPlayerController player)
        {
            var ui = Make<PizzerriaUIManager>("UIManager");
            ui.phoneUI = SceneKit.Make<Phone>("Phone", new GameObject("PhoneCanvas").transform);
            ui.dialogCam = ui.dialogueCamera;
            ui.dialogueCamera.SetActive(false);
            Get<GameObject>(ui, "fadeCanvas").SetActive(false);
            GameTest.Set(ui, "pizzeriaPlayerController", player);
            var subtitles = new GameObject("Subtitles");
            subtitles.AddComponent<TextMeshProUGUI>();
            SceneKit.Fill(subtitles.AddComponent<SubTextManager>());
            return ui;
        }

        /// <summary>Puts the object in front of the view the player looks through (walking or seated) and clicks
        /// it, then puts it back where it stood unless the click moved it.</summary>
        public static void Click(PizzeriaPlayerController player, GameObject target)
        {
            Transform eye = player.firstPersonController.gameObject.activeInHierarchy ? player.firstPersonController.playerCamera.transform : player.sittingDownCamera.transform;
            Vector3 position = target.transform.position, shown = eye.position + eye.forward * 1.5f;
            Transform parent = target.transform.parent;
            target.transform.position = shown;
            if (target.GetComponent<Collider>() == null) target.AddComponent<BoxCollider>();
            Engine.Press(KeyCode.Mouse0);
            Engine.Step();
            Engine.Release(KeyCode.Mouse0);
            Engine.Step();
            if (target.transform.parent == parent && target.transform.position == shown) target.transform.position = position;
        }

        public static string Subtitle => SubTextManager.GetInstance().GetComponent<TMP_Text>().text;

        public static string Controls(UIManager ui) => Get<TMP_Text>(ui, "controlsText").text;

        static T Get<T>(object target, string field) => GameTest.Get<T>(target, field);
    }
}
