// Test helper: what both cabin scenes hold for the night's tests (player, game and UI managers, the house,
// its rooms, the shared sounds, the death manager at night), built as the scene file sets it up.
using System;
using System.Collections;
using System.Reflection;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;

namespace Tests.CabinNight
{
    public class Night
    {
        static void Set(object target, string field, object value) => GameTest.Set(target, field, value);
        static T Get<T>(object target, string field) => GameTest.Get<T>(target, field);

        public CabinGameManager game;
        public CabinPlayerController player;
        public CabinUIManager ui;
        public CabinHouseManager house;
        public CabinPosition position;
        public InputManager input;
        public GenericAudioReferences audio;
        public DeathManager death;
        public Camera eye;
        public MikeRizzlerController rizzler;
        public HikerCabinController hiker;
        public CabinDoor bedroomDoor;

        /// <summary>
        /// Builds the scene; `scene` adds the test's own objects (inside the same build, so all wake together).
        /// The dark scene starts at the chapter given (CabinSceneDarkChecklist.TestingMode), as the main menu's
        /// chapter select does; the day scene starts on its own.
        /// </summary>
        public static Night Build(bool dark, Action<Night> scene, int chapter = -1)
        {
            if (chapter >= 0)
            {
                PlayerPrefs.SetInt(PlayerPrefKeys.FROM_MENU, 1);
                PlayerPrefs.SetInt(PlayerPrefKeys.START_SEQ, chapter);
            }
            var n = new Night();
            Engine.Expose(Mixer, "GameVolume", "AmbienceVolume", "FootstepsVolume");
            UnityEngine.Random.InitState(65); // the same night every run
            Engine.Build(() =>
            {
                n.player = Rigs.Player<CabinPlayerController>();
                n.input = Get<InputManager>(n.player, "inputManager");
                n.eye = n.player.firstPersonController.playerCamera;
                n.game = Make<CabinGameManager>();
                n.ui = Make<CabinUIManager>();
                n.house = Make<CabinHouseManager>();
                n.position = Make<CabinPosition>();
                n.audio = Make<GenericAudioReferences>();
                Clips(n.audio);
                Clips(n.game);
                var sub = new GameObject("SubText", typeof(TextMeshProUGUI)).AddComponent<SubTextManager>();
                Fill(sub);

                n.ui.phoneUI = Make<Phone>("Phone", new GameObject("PhoneCanvas").transform);
                n.ui.eyesUI = Make<EyesClosingUI>();
                n.ui.disableIntro = true;
                n.game.playerController = n.player;
                n.game.uiManager = n.ui;
                n.game.inputManager = n.input;
                n.game.cabinHouseManager = n.house;
                n.game.currentCabinSceneType = dark ? CabinGameManager.CabinSceneType.CabinSceneDark : CabinGameManager.CabinSceneType.CabinScene;
                Set(n.house, "cabinGameManager", n.game);
                Set(n.player, "cabinGameManager", n.game);
                n.player.sittingCam = Disabled<SittingCam>();
                n.player.sittingCamFov = Disabled<FovZoom>();
                n.player.cameraShake = n.eye.gameObject.AddComponent<CameraShake>();
                n.house.outsideLights = Make<OutsideLights>();
                n.house.closetLightSwitch = Make<LightSwitch>();
                Set(n.house, "toiletShower", Make<ToiletShower>());
                if (dark)
                {
                    n.death = Make<DeathManager>();
                    n.death.cabinGameManager = n.game;
                    n.death.cameraShake = n.eye.gameObject.AddComponent<JumpscareCameraShake>();
                    n.death.cameraShake.enabled = false;
                    // The music the earlier scenes left playing (kept across scene loads).
                    var music = Make<DontDestroyCreditsMusic>().audioSource = Make<AudioSource>("Music");
                    music.clip = Engine.CreateAsset<AudioClip>("Music", 60f);
                    n.Cast();
                }
                scene(n);
            });
            return n;
        }

        /// <summary>
        /// The night's visitors before the host: Mike outside the player's bedroom door, and the hiker,
        /// whose part of the scene is off until he comes to the door.
        /// </summary>
        void Cast()
        {
            var hideout = Make<UnderStairsDoorDark>();
            hideout.cabinGameManager = game;
            hideout.basementDoor = house.basementDoor = Make<CabinDoor>("BasementDoor");
            bedroomDoor = Make<CabinDoor>("BedroomDoor");
            bedroomDoor.cabinGameManager = game;
            rizzler = Walker<MikeRizzlerController>(new Vector3(0f, 0f, 3f));
            Set(rizzler, "bedroomDoor", bedroomDoor);
            Set(rizzler, "frontMainDoor", Make<CabinDoor>("MainDoor"));
            Set(rizzler, "truckPoint", Point(0f, 8f));
            Set(game, "mikeRizzlerController", rizzler);
            Set(ui, "mikeRizzlerController", rizzler);
            Get<SkinnedMeshRenderer>(rizzler, "meshRenderer").sharedMaterial = Engine.CreateAsset<Material>("Mike");
            rizzler.SetPlayerTransform(player.transform); // the scene's start event hands Mike the player

            hiker = Walker<HikerCabinController>(new Vector3(0f, 0f, 12f));
            Set(hiker, "uiManager", ui);
            Set(hiker, "hikerCellarDoorWalkPoint", Point(5f, 12f));
            Set(hiker, "hikerScreamRunAwayPoint", Point(20f, 12f));
            Set(hiker, "hikerConvoTriggerOnDoor", Make<TriggerActionOnInteract>("HikerDoorTrigger"));
            var steps = Make<FootstepSystem>("HikerSteps", hiker.transform);
            steps.gameObject.AddComponent<AudioSource>();
            Set(steps, "navAgent", hiker.GetComponent<NavMeshAgent>());
            foreach (string sounds in new[] { "doorKnockSounds", "doorBellSounds", "cellarDoorKickSounds", "cellarDoorSFX" })
                Set(hiker, sounds, new[] { Engine.CreateAsset<AudioClip>(sounds, 1f), Engine.CreateAsset<AudioClip>(sounds, 1f) });
            hiker.gameObject.SetActive(false);
            Set(game, "hikerCabinController", hiker);
            Set(ui, "hikerCabinController", hiker);
            ui.disableHikerIntro = true;
            foreach (string texts in new[] { "yellowIntroManager", "yellowIntroManager2" })
            {
                var monologue = Make<YellowIntroManager>(texts);
                Set(monologue, "inputManager", input);
                monologue.gameObject.SetActive(false);
                Set(ui, texts, monologue);
            }
        }

        /// <summary>
        /// A component with its engine references filled, its arrays empty and its strings blank, as a
        /// scene file's serialized fields always are.
        /// </summary>
        public static T Make<T>(string name = null, Transform parent = null) where T : Component
        {
            T component = SceneKit.Make<T>(name, parent);
            Fill(component);
            return component;
        }

        public static T Make<T>(Vector3 position, string name = null) where T : Component
        {
            T component = Make<T>(name);
            component.transform.position = position;
            return component;
        }

        /// <summary>
        /// A character that walks: its animator and navmesh agent on its own object (its serialized
        /// references point at them), and the scene's game manager.
        /// </summary>
        public T Walker<T>(Vector3 position) where T : MonoBehaviour
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.position = position;
            var parts = new Component[] { go.AddComponent<Animator>(), go.AddComponent<NavMeshAgent>() };
            T walker = go.AddComponent<T>();
            for (Type t = typeof(T); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    foreach (Component part in parts)
                        if (f.FieldType == part.GetType()) f.SetValue(walker, part);
                    if (f.FieldType == typeof(CabinGameManager)) f.SetValue(walker, game);
                }
            Fill(walker);
            return walker;
        }

        /// <summary>Gives the object's sound sources the clips the scene gives them.</summary>
        static void Clips(object target)
        {
            for (Type t = target.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(target) is AudioSource source) source.clip = Engine.CreateAsset<AudioClip>(f.Name, 2f);
        }

        static T Disabled<T>() where T : Behaviour
        {
            T component = Make<T>();
            component.enabled = false;
            return component;
        }

        static void Fill(object target)
        {
            SceneKit.Fill(target);
            for (Type t = target.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(target) != null) continue;
                    if (f.FieldType == typeof(string)) f.SetValue(target, "");
                    else if (f.FieldType == typeof(TMP_Text)) f.SetValue(target, new GameObject(f.Name).AddComponent<TextMeshProUGUI>());
                    else if (f.FieldType.IsArray) f.SetValue(target, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (typeof(IList).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract) f.SetValue(target, Activator.CreateInstance(f.FieldType));
                }
        }

        /// <summary>A waypoint (or look-at point) of the scene.</summary>
        public static Transform Point(float x, float z, float y = 0f)
        {
            Transform point = new GameObject("Point").transform;
            point.position = new Vector3(x, y, z);
            return point;
        }

        /// <summary>The main mixer that the game's AudioMixerManager loaded (once, for the process).</summary>
        static AudioMixer Mixer => (AudioMixer)typeof(AudioMixerManager).GetField("mainMixer", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        public static float Ambience => Volume("AmbienceVolume");

        public static float Volume(string parameter)
        {
            Mixer.GetFloat(parameter, out float value);
            return value;
        }

        /// <summary>A Lua variable of the dialogue system as it was set (bool, number or text).</summary>
        public static object Lua(string variable) => GameTest.Get<object>(PixelCrushers.DialogueSystem.DialogueLua.GetVariable(variable), "value");

        /// <summary>Turns the player round by the mouse, for one frame.</summary>
        public void Turn(float degrees)
        {
            Engine.SetAxis("Mouse X", degrees / player.firstPersonController.mouseSensitivity);
            Engine.Step();
            Engine.SetAxis("Mouse X", 0f);
        }

        /// <summary>Moves the player (the first-person body) to a place on the floor.</summary>
        public void Walk(Vector3 place) => player.transform.position = place;
    }
}
