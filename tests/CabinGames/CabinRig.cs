// Test helper: the cabin scene's core as its scene file holds it: the cabin player, the scene
// manager with its UI (phone, controls text, black fade), the subtitles and the crosshair reporter that
// the player's clicks go through. A test adds its own objects in the scene callback, before Awake.
using System;
using System.Reflection;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Tests.CabinGames
{
    public sealed class CabinRig
    {
        public CabinPlayerController Player;
        public CabinGameManager Manager;
        public CabinUIManager Ui;
        public InputManager Input;
        public TMP_Text Subtitle;
        public InteractablePhysicsObjectUI Crosshair;

        public Transform Eye => Player.firstPersonController.playerCamera.transform;
        public string Controls => GameTest.Get<TMP_Text>(Ui, "controlsText").text;

        public static CabinRig Build(Action<CabinRig> scene = null)
        {
            var rig = new CabinRig();
            Engine.Build(() =>
            {
                // The cabin player: the walking body (FPS controller and its camera) and the sitting
                // camera rig are objects of their own, switched in turn under the player controller.
                rig.Input = SceneKit.Make<InputManager>();
                rig.Player = SceneKit.Make<CabinPlayerController>("Player");
                var fpc = new GameObject("FPSController").AddComponent<FirstPersonController>();
                fpc.transform.SetParent(rig.Player.transform, false);
                fpc.playerCamera = Camera("PlayerCamera", fpc.transform);
                fpc.playerCamera.transform.localPosition = new Vector3(0f, 1.6f, 0f);
                rig.Player.firstPersonController = fpc;
                foreach (string hand in new[] { "rightHand", "leftHand" })
                {
                    var t = new GameObject(hand).transform;
                    t.SetParent(fpc.playerCamera.transform, false);
                    GameTest.Set(rig.Player, hand, t);
                }
                GameTest.Set(rig.Player, "inputManager", rig.Input);
                var sittingRig = new GameObject("SittingRig").transform;
                sittingRig.SetParent(rig.Player.transform, false);
                Camera sitting = Camera("SittingCamera", sittingRig);
                sitting.transform.localPosition = new Vector3(0f, 1.2f, 0f);
                rig.Player.sittingCam = sitting.gameObject.AddComponent<SittingCam>();
                rig.Player.sittingCam.playerBody = sittingRig;
                rig.Player.sittingCamFov = sitting.gameObject.AddComponent<FovZoom>();
                rig.Player.sittingCamFov.thisCam = sitting;
                rig.Player.sittingCamFov.childCam = Camera("SittingOverlay", sitting.transform, false);
                sittingRig.gameObject.SetActive(false);
                var crosshair = rig.Crosshair = new GameObject("Crosshair", typeof(RectTransform), typeof(Image)).AddComponent<InteractablePhysicsObjectUI>();
                crosshair.mask = 1 | 1 << 18; // Default and the interactable layer
                GameTest.Set(crosshair, "rayLength", 3f);
                GameTest.Set(rig.Player, "interactableObjectUI", crosshair);
                rig.Ui = SceneKit.Make<CabinUIManager>("CabinUI");
                rig.Ui.phoneUI = SceneKit.Make<Phone>("Phone", new GameObject("PhoneCanvas").transform);
                rig.Ui.disableIntro = true;
                GameTest.Set(rig.Ui, "controlsText", new GameObject("ControlsText").AddComponent<TextMeshProUGUI>());
                rig.Manager = SceneKit.Make<CabinGameManager>("CabinGameManager");
                rig.Manager.uiManager = rig.Ui;
                rig.Manager.playerController = rig.Player;
                rig.Manager.inputManager = rig.Input;
                GameTest.Set(rig.Player, "cabinGameManager", rig.Manager);
                rig.Subtitle = new GameObject("Subtitle").AddComponent<TextMeshProUGUI>();
                SceneKit.Fill(rig.Subtitle.gameObject.AddComponent<SubTextManager>());
                scene?.Invoke(rig);
            });
            Engine.MoveMouse(new Vector3(Screen.width / 2f, Screen.height / 2f));
            Engine.Step();
            // The day scene starts in the truck; these tests come after the drive, on foot.
            rig.Manager.ChangePlayerState(CabinGameManager.PlayerState.Normal);
            return rig;
        }

        static Camera Camera(string name, Transform parent, bool main = true)
        {
            var camera = new GameObject(name).AddComponent<Camera>();
            if (main) camera.tag = "MainCamera";
            camera.transform.SetParent(parent, false);
            return camera;
        }

        /// <summary>Fills the object's serialized engine references and gives its sounds clips (played when the game asks), as the scene's have.</summary>
        public static T Sounding<T>(T component) where T : Component
        {
            SceneKit.Fill(component);
            for (Type t = component.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(component);
                    AudioClip clip = Engine.CreateAsset<AudioClip>(f.Name, 30f);
                    if (value is AudioSource source && source.clip == null)
                    {
                        source.clip = clip;
                        source.playOnAwake = false;
                    }
                    else if (f.FieldType == typeof(AudioClip) && value == null) f.SetValue(component, clip);
                    else if (f.FieldType == typeof(AudioClip[]) && (value as AudioClip[])?.Length is null or 0) f.SetValue(component, new[] { clip });
                }
            return component;
        }

        /// <summary>Puts the object in front of the eyes until the crosshair reports it.</summary>
        public void Aim(GameObject target, float distance = 1.5f)
        {
            target.transform.position = Eye.position + Eye.forward * distance;
            if (target.GetComponent<Collider>() == null) target.AddComponent<BoxCollider>();
            Engine.Run(0.05f);
        }

        /// <summary>Clicks the object in view, then puts it back where it stood unless the click took it.</summary>
        public void Click(GameObject target)
        {
            Vector3 place = target.transform.position;
            Transform parent = target.transform.parent;
            Aim(target);
            Press(KeyCode.Mouse0);
            if (target != null && target.transform.parent == parent) target.transform.position = place;
        }

        public static void Press(KeyCode key)
        {
            Engine.Press(key);
            Engine.Step();
            Engine.Release(key);
            Engine.Step();
        }

        /// <summary>The talk's last node, as the dialogue database ends it: the conversation closes and the scene hears of it.</summary>
        public void EndTalk(Action sceneEnd = null)
        {
            PackageHost.EndConversation();
            (sceneEnd ?? Manager.ConvoOver)();
            Engine.Step();
        }
    }
}
