// Test helper: the OfficeLayout scene's core objects (player, managers, UI, the desk with its chair,
// monitor, phone and seated camera, the computer), wired as the scene file would wire them.
using System;
using Player;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;

namespace Tests.Office
{
    /// <summary>
    /// Holds the core objects of one built office, so tests reach the player, desk, phone, computer
    /// and UI by field and drive them through Start, GetUp and Click.
    /// </summary>
    public class OfficeRig
    {
        public OfficeLayoutPlayerController Player;
        public FirstPersonController Fpc;
        /// <summary>
        /// Both cameras are tagged MainCamera. The table camera sits under a holder that Build
        /// leaves inactive, so Camera.main is the eyes until the desk code turns the holder on.
        /// </summary>
        public Camera Eyes, TableCamera;
        public InputManager Input;
        public OfficeLayoutGameManager Game;
        public OfficeLayoutUIManager Ui;
        public TMP_Text Subtitle;
        public TableManager Table;
        /// <summary>
        /// TableClick is the desk's Table child, clicked to sit down. PhoneCallTrigger is the
        /// OnTrigger object the phone test enters.
        /// </summary>
        public GameObject TableClick, DialogueCamera, PhoneCallTrigger;
        public Monitor Monitor;
        public OfficePhone Phone;
        public SwitchRotation Chair;
        public ComputerManager Computer;
        public TypingShooterComputerManager Shooter;
        public AllOfficeToiletsManager Toilets;
        public AudioMixer Mixer;
        public PixelCrushers.DialogueSystem.Wrappers.DialogueSystemController Dialogue;
        public DialogueNPCName NpcName;

        /// <summary>Builds the office; more adds the test's own objects in the same scene build.</summary>
        public static OfficeRig Build(Action<OfficeRig> more = null, params string[] introTexts)
        {
            // Everything below runs in one Engine.Build step. The objects are all made first and
            // wired afterwards, because the game manager, UI manager, desk and computer refer to
            // one another.
            var o = new OfficeRig();
            Engine.Build(() =>
            {
                // The main mixer is loaded from Resources, and its two volume parameters are
                // handed to Engine.Expose by the names the office code and tests read and write.
                o.Mixer = Resources.Load<AudioMixer>("AudioMixer/Main");
                Engine.Expose(o.Mixer, "GameVolume", "AmbienceVolume");
                o.Input = SceneKit.Make<InputManager>();
                o.Dialogue = SceneKit.Make<PixelCrushers.DialogueSystem.Wrappers.DialogueSystemController>("Dialogue Manager");
                o.NpcName = SceneKit.Make<DialogueNPCName>("NPCName", o.Dialogue.transform);
                // The NPC name label and the dialogue camera start hidden; the phone test expects
                // the call to show them.
                o.NpcName.gameObject.SetActive(false);
                o.DialogueCamera = new GameObject("DialogueCamera", typeof(Camera));
                o.DialogueCamera.SetActive(false);

                // The body walks (with the eyes tagged MainCamera); the controller lives beside it, so
                // it still clicks through the seated camera while the body is switched off.
                o.Fpc = SceneKit.Make<FirstPersonController>("Player");
                o.Fpc.gameObject.AddComponent<CapsuleCollider>();
                // The Ignore Raycast layer keeps the body out of clicks. interactableMask 1 is bit
                // 0, the Default layer, so only Default-layer objects are clickable.
                o.Fpc.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
                o.Eyes = SceneKit.Make<Camera>("PlayerCamera", o.Fpc.transform);
                o.Eyes.tag = "MainCamera";
                o.Eyes.transform.localPosition = new Vector3(0f, 1.6f, 0f);
                o.Fpc.playerCamera = o.Eyes;
                o.Player = SceneKit.Make<OfficeLayoutPlayerController>("PlayerController");
                o.Player.firstPersonController = o.Fpc;
                // The hand anchors hang under the eyes and are set into the private rightHand and
                // leftHand fields by name.
                foreach (string hand in new[] { "rightHand", "leftHand" })
                {
                    var t = new GameObject(hand).transform;
                    t.SetParent(o.Eyes.transform, false);
                    GameTest.Set(o.Player, hand, t);
                }
                GameTest.Set(o.Player, "inputManager", o.Input);
                GameTest.Set(o.Player, "interactableMask", (LayerMask)1);

                var subtitles = new GameObject("Subtitles", typeof(RectTransform));
                o.Subtitle = subtitles.AddComponent<TextMeshProUGUI>();
                SceneKit.Fill(subtitles.AddComponent<SubTextManager>());
                var checklist = SceneKit.Make<OfficeLayoutChecklist>();

                o.Game = SceneKit.Make<OfficeLayoutGameManager>("GameManager");
                o.Ui = SceneKit.Make<OfficeLayoutUIManager>("UI");
                var white = SceneKit.Make<WhiteIntroManager>("WhiteIntro");
                // Each intro string becomes its own unparented TextMeshProUGUI, in order. With no
                // strings the array is empty.
                GameTest.Set(white, "textsToShow", Array.ConvertAll(introTexts, t => Text(t)));
                var yellow = SceneKit.Make<YellowIntroManager>("YellowIntro");
                // This stays inactive until the day ends; the print test waits for it to turn on.
                yellow.gameObject.SetActive(false);
                GameTest.Set(yellow, "inputManager", o.Input);
                var ambience = SceneKit.Make<OfficeSceneAmbienceUpdater>("Ambience");

                o.Table = SceneKit.Make<TableManager>("Desk");
                // Child adds a BoxCollider to each desk part so clicks and triggers can hit it.
                o.TableClick = Child<OfficeTable>(o.Table, "Table").gameObject;
                o.Monitor = Child<Monitor>(o.Table, "Monitor");
                o.Phone = Child<OfficePhone>(o.Table, "Phone");
                // These are thirty-second clips that don't play on awake, so isPlaying reflects
                // the phone code's own Play and Stop calls.
                foreach (AudioSource sound in new[] { o.Phone.ringingAS, o.Phone.phonePickupAS, o.Phone.phoneHangupAS, o.Phone.phoneBeepAS })
                    Sound(sound, 30f);
                o.Chair = SceneKit.Make<SwitchRotation>("Chair");
                // Yaw 90 is the seated chair angle the sitting test checks.
                GameTest.Set(o.Chair, "customRotation", new Vector3(0f, 90f, 0f));
                var holder = new GameObject("TableCameraHolder");
                var fovZoom = holder.AddComponent<FovZoom>();
                o.TableCamera = SceneKit.Make<Camera>("TableCamera", holder.transform);
                o.TableCamera.tag = "MainCamera";
                o.TableCamera.transform.localPosition = new Vector3(0f, 1.2f, 0f);
                var sittingCam = o.TableCamera.gameObject.AddComponent<SittingCam>();
                sittingCam.playerBody = holder.transform;
                fovZoom.thisCam = o.TableCamera;
                GameTest.Set(fovZoom, "gameManager", o.Game);
                GameTest.Set(sittingCam, "gameManager", o.Game);
                // The seated camera rig starts switched off, which leaves the eyes as Camera.main
                // until sitting.
                holder.SetActive(false);

                o.Computer = SceneKit.Make<ComputerManager>("Computer");
                var canvas = new GameObject("DesktopCanvas", typeof(RectTransform));
                o.Computer.parentCanvas = canvas.AddComponent<Canvas>();
                o.Computer.keyboardSounds = new[] { Engine.CreateAsset<AudioClip>("key", 0.1f) };
                o.Computer.clicks = new[] { Engine.CreateAsset<AudioClip>("click", 0.1f) };
                var windows = new GameObject("Windows", typeof(RectTransform)).transform;
                windows.SetParent(o.Computer.parentObject.transform, false);
                foreach (string window in new[] { "browserWindow", "sheetWindow", "typeMasterWindow" })
                {
                    var w = new GameObject(window, typeof(RectTransform));
                    w.transform.SetParent(windows, false);
                    // Each name wires two fields. For example, browserWindow gets the GameObject
                    // and browserWindowRect gets its Transform.
                    Wire(o.Computer, (window, w), (window + "Rect", w.transform));
                }
                // The windows are parented under parentObject before it is switched off; the
                // computer test expects it active once the desktop is on.
                o.Computer.parentObject.SetActive(false);
                o.Shooter = SceneKit.Make<TypingShooterComputerManager>("TypeMasterMiniGame");
                o.Shooter.computerManager = o.Computer;
                o.Computer.typingShooterComputerManager = o.Shooter;
                var phoneUi = SceneKit.Make<PhoneNoBattery>("PhoneNoBattery");
                o.Toilets = SceneKit.Make<AllOfficeToiletsManager>("Toilets");
                // The toilet list is empty, so no toilet objects exist in the office.
                GameTest.Set(o.Toilets, "toiletManager", new OfficeToiletManager[0]);
                GameTest.Set(o.Toilets, "officeLayoutChecklist", checklist);

                Wire(o.Game, ("playerController", o.Player), ("uiManager", o.Ui), ("officeLayoutUIManager", o.Ui),
                    ("startingSubText", "StartSub"), ("officeLayoutPlayerController", o.Player), ("firstPersonController", o.Fpc),
                    ("inputManager", o.Input), ("yellowIntroManager", yellow), ("tableManager", o.Table), ("audioMixer", o.Mixer),
                    ("ambienceUpdater", ambience));
                Wire(o.Ui, ("controlsText", Text("")), ("dialogueManager", o.Dialogue), ("dialogCam", o.DialogueCamera), ("officeLayoutGameManager", o.Game),
                    ("officeLayoutPlayerController", o.Player), ("whiteIntroManager", white), ("computerManager", o.Computer));
                Wire(o.Table, ("officeLayoutGameManager", o.Game), ("inputManager", o.Input), ("computerManager", o.Computer),
                    ("firstPersonController", o.Fpc), ("officeLayoutUIManager", o.Ui), ("tableCameraHolder", holder),
                    ("sittingCam", sittingCam), ("fovZoom", fovZoom), ("switchChairRotation", o.Chair), ("phoneNoBatteryUI", phoneUi),
                    ("monitorLayer", o.Monitor.gameObject.AddComponent<SwitchObjectLayer>()), ("tableClickTriggers", new[] { o.TableClick }),
                    ("monitorTrigger", o.Monitor.gameObject), ("officePhone", o.Phone), ("DialogueCam", o.DialogueCamera));
                Wire(o.Computer, ("ambienceUpdater", ambience), ("tableManager", o.Table), ("officeLayoutGameManager", o.Game),
                    ("phone", phoneUi), ("inputManager", o.Input));
                Wire(phoneUi, ("inputManager", o.Input), ("tableManager", o.Table), ("officeLayoutGameManager", o.Game),
                    ("officeLayoutUIManager", o.Ui), ("officeLayoutPlayerController", o.Player));
                Wire(o.Player, ("tableManager", o.Table), ("computerManager", o.Computer), ("allOfficeToiletsManager", o.Toilets));

                // The call trigger the janitor switches on; the scene wires its event to the desk phone.
                var callTrigger = SceneKit.Make<OnTrigger>("PhoneCallTrigger");
                callTrigger.enterGameObject = o.Fpc.gameObject;
                // With onlyOnce set, a second entry doesn't fire again. The ring comes from the
                // listener added below.
                callTrigger.onlyOnce = true;
                callTrigger.triggerEvent.AddListener(o.Phone.StartPhoneRinging);
                o.PhoneCallTrigger = callTrigger.gameObject;
                // This runs last inside the same build step, after every field is set and wired,
                // so the callback can read o.Player, o.Fpc and the rest.
                more?.Invoke(o);
            });
            return o;
        }

        /// <summary>A pick-up prefab: an asset, so it lies under an inactive holder and only its clones live.</summary>
        public static T Prefab<T>(string name) where T : Holdable
        {
            // The holder is inactive, so the item under it never runs. Object.Instantiate copies
            // only the item, not its holder, so clones come out active with a Rigidbody,
            // BoxCollider and AudioSource.
            var asset = new GameObject(name + " asset");
            asset.SetActive(false);
            T item = SceneKit.Make<T>(name, asset.transform);
            item.gameObject.AddComponent<Rigidbody>();
            item.gameObject.AddComponent<BoxCollider>();
            item.gameObject.AddComponent<AudioSource>();
            // holdingScale is set to Vector3.one only when reflection finds a non-public instance
            // field of that name on T.
            if (typeof(T).GetField("holdingScale", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic) != null)
                GameTest.Set(item, "holdingScale", Vector3.one);
            return item;
        }

        /// <summary>The coffee cup prefab, its coffee fill drawn with a foam material.</summary>
        public static CoffeeCup CupPrefab()
        {
            var cup = Prefab<CoffeeCup>("CoffeeCup");
            var fill = new GameObject("CoffeeFill", typeof(MeshRenderer));
            fill.GetComponent<MeshRenderer>().sharedMaterial = Engine.CreateAsset<Material>("Coffee");
            fill.transform.SetParent(cup.transform);
            // These set two private fields by name: the fill object and a foam strength of 10.
            GameTest.Set(cup, "coffeeFillObject", fill);
            GameTest.Set(cup, "coffeeFoamInitStrength", 10);
            return cup;
        }

        /// <summary>Gives a scene's audio source its clip; it plays when the code says so.</summary>
        public static void Sound(AudioSource source, float seconds)
        {
            // The clip is named after the source and lasts the given number of seconds. With
            // playOnAwake off, only game code starts it.
            source.clip = Engine.CreateAsset<AudioClip>(source.name, seconds);
            source.playOnAwake = false;
        }

        public static TextMeshProUGUI Text(string text)
        {
            // This makes a bare, unparented UI text, used for wired text fields such as
            // controlsText.
            var t = new GameObject("Text", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            t.text = text;
            return t;
        }

        public static T Child<T>(Component parent, string name) where T : Component
        {
            // The component goes on a new child with the given name, under parent, and gets a
            // BoxCollider so it can be clicked or triggered.
            T c = SceneKit.Make<T>(name, parent.transform);
            c.gameObject.AddComponent<BoxCollider>();
            return c;
        }

        public static void Wire(object target, params (string field, object value)[] fields)
        {
            // Fields are set in the order given, so a repeated name ends with its last value.
            foreach (var (field, value) in fields) GameTest.Set(target, field, value);
        }

        /// <summary>Runs the first frame (Start) and the office intro up to the seated start.</summary>
        public void Start() => Engine.RunUntil(() => Table.isSitting, 30f);

        /// <summary>Waits for the desk's get-up lock to end, gets up with Space and waits out the fade.</summary>
        public void GetUp()
        {
            // This waits up to 5 seconds for the controls hint to read GetUp, since Space does
            // nothing before then; the 2.2 seconds afterwards cover the stand-up.
            Engine.RunUntil(() => Controls == "GetUp", 5f);
            Engine.Tap(KeyCode.Space);
            Engine.Run(2.2f);
        }

        /// <summary>The controls hint the player reads.</summary>
        public string Controls => GameTest.Get<TMP_Text>(Ui, "controlsText").text;

        /// <summary>Puts the object in front of the camera the player looks through, and clicks it.</summary>
        public void Click(GameObject target)
        {
            // Camera.main is whichever tagged camera is active: the eyes when walking, the table
            // camera when seated.
            Transform eye = Camera.main.transform;
            Vector3 place = target.transform.position;
            Transform parent = target.transform.parent;
            // The target is placed 1.5 units along the camera's forward direction. The button is
            // held for exactly one Step.
            target.transform.position = eye.position + eye.forward * 1.5f;
            Engine.Press(KeyCode.Mouse0);
            Engine.Step();
            Engine.Release(KeyCode.Mouse0);
            // The old position is restored only if the click left the parent unchanged. An object
            // the click reparented keeps where it now is.
            if (target.transform.parent == parent) target.transform.position = place;
            // One more Step lets the click's effects run before the test's next assert.
            Engine.Step();
        }
    }
}
