// Test helper: the day cabin scene (CabinScene) as its scene file holds and wires it: the story
// coordinator and its UI, the cabin player (body and first-person rig apart, as the seated views need),
// the driving rig, the truck with its radio and back door, Mike, the host, the house with its doors,
// the cooler, the subtitles and the scene's audio references. The player starts in the truck.
using System;
using System.Collections.Generic;
using System.Linq;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations.Rigging;
using UnityEngine.Video;
using Object = UnityEngine.Object;

namespace Tests.CabinDay
{
    /// <summary>A fresh game process: the game's static state starts as it would.</summary>
    public abstract class CabinTest : GameTest
    {
        protected CabinTest()
        {
            UIManager.OpenPhone = null;
            ToiletTowel.usedTowel = false;
            CabinDoor.hostWillClose = CabinDoor.mikeWillClose = CabinDoor.hostSetsNonInteractive = false;
        }
    }

    public class CabinDayScene
    {
        public CabinGameManager manager;
        public CabinUIManager ui;
        public Phone phone;
        public CabinPlayerController player;
        public FirstPersonController body;
        public InputManager input;
        public GameObject driving;
        public CabinHouseManager house;
        public TruckController truck;
        public Radio radio;
        public MikeCabin mike;
        public Host host;
        public MiniCooler cooler;
        public CabinSuitcase suitcase;
        public CabinDoor mainDoor, toiletDoor;
        public SubTextManager subtitles;
        public TMP_Text controls;

        /// <summary>Builds the scene inside Engine.Build; more adds a test's own objects before Awake.</summary>
        public static CabinDayScene Build(Action<CabinDayScene> more = null)
        {
            var scene = new CabinDayScene();
            Engine.Build(() =>
            {
                scene.Make();
                more?.Invoke(scene);
                GiveClips();
            });
            return scene;
        }

        /// <summary>Makes the objects (for a scene builder, which awakes them itself).</summary>
        public CabinDayScene Make()
        {
            manager = SceneKit.Make<CabinGameManager>("CabinGameManager");
            MakePlayer();
            MakeUI();
            SceneKit.Make<GenericAudioReferences>();

            driving = new GameObject("PlayerDriving");
            SceneKit.Make<Camera>("DrivingCamera", driving.transform).tag = "MainCamera";
            Set(manager, "playerDriving", driving);

            house = SceneKit.Make<CabinHouseManager>("CabinHouseManager");
            house.mainDoor = mainDoor = Door("MainDoor");
            house.toiletDoor = toiletDoor = Door("ToiletDoor");
            house.upstairsBedroomDoor = Door("UpstairsBedroomDoor");
            Set(house, "cabinGameManager", manager);

            MakeTruck();
            MakeCooler();
            suitcase = SceneKit.Make<CabinSuitcase>("Suitcase");
            suitcase.gameObject.AddComponent<Rigidbody>();
            suitcase.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.7f, 0.2f);
            suitcase.cabinGameManager = manager;
            suitcase.truckBackDoor = truck.truckBackDoor;
            Set(suitcase, "holdingScale", Vector3.one);
            foreach (GameObject zone in new[] { suitcase.insideCollider, suitcase.outsideCollider, suitcase.truckCollider })
                zone.AddComponent<BoxCollider>().isTrigger = true;
            house.cabinSuitcase = suitcase;
            mike = Character<MikeCabin>("Mike");
            Get<MultiAimConstraint>(mike, "aimConstraint").data.sourceObjects = new WeightedTransformArray(1);
            Set(mike, "minicooler", cooler);
            Set(mike, "cooler", cooler.transform);
            mike.gameObject.AddComponent<AudioSource>();
            Set(mike, "truckTalkCollider", mike.gameObject.AddComponent<BoxCollider>());
            Set(mike, "couchTalkCollider", mike.gameObject.AddComponent<BoxCollider>());
            Set(mike, "walkingTalkCollider", mike.gameObject.AddComponent<CapsuleCollider>());
            mike.footstepSystem = mike.gameObject.AddComponent<FootstepSystem>();
            Set(mike.footstepSystem, "navAgent", mike.GetComponent<NavMeshAgent>());
            mike.footstepSystem.GroundTypes.Add(new FirstPersonController.GroundType
                { name = "CabinFloor", footstepSounds = new[] { Clip("Step1", 0.3f), Clip("Step2", 0.3f) } });
            Set(house, "mike", mike);
            host = Character<Host>("Host");
            host.headTransform.SetParent(host.transform, false);
            host.headTransform.localPosition = new Vector3(0f, 1.7f, 0f);
            house.host = host;

            manager.hostFixingSink = SceneKit.Make<HostFixingSink>();
            manager.hostFixingSink.gameObject.SetActive(false);
            manager.playerController = player;
            manager.uiManager = ui;
            manager.inputManager = input;
            manager.cabinHouseManager = house;
            manager.truckController = truck;
            manager.mikeCabin = mike;
            manager.mikeObject = mike.gameObject;
            manager.hostObject = host.gameObject;
            GiveClips();
            return this;
        }

        /// <summary>The scene's content: each sound source has its clip (named after its object) to play
        /// when the game asks, each UI text its font.</summary>
        public static void GiveClips()
        {
            foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>(true))
            {
                if (source.clip != null) continue;
                source.clip = Clip(source.name, 3f);
                source.playOnAwake = false;
            }
            foreach (UnityEngine.UI.Text text in Object.FindObjectsOfType<UnityEngine.UI.Text>(true))
                if (text.font == null) text.font = new Font("Arial");
        }

        static AudioClip Clip(string name, float seconds) => Engine.CreateAsset<AudioClip>(name, seconds);

        void MakePlayer()
        {
            input = SceneKit.Make<InputManager>();
            player = SceneKit.Make<CabinPlayerController>("Player");
            body = new GameObject("FirstPersonPlayer").AddComponent<FirstPersonController>();
            var camera = new GameObject("PlayerCamera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.transform.SetParent(body.transform, false);
            camera.transform.localPosition = new Vector3(0f, 1.6f, 0f);
            body.playerCamera = camera;
            player.firstPersonController = body;
            player.lookAt = null;
            foreach (string hand in new[] { "rightHand", "leftHand" })
            {
                var t = new GameObject(hand).transform;
                t.SetParent(camera.transform, false);
                Set(player, hand, t);
            }
            Set(player, "inputManager", input);
            // The Default layer and 22, where the cooler's groceries wait to be taken.
            Set(player, "interactableMask", (LayerMask)(1 | 1 << 22));
            Set(player, "cabinGameManager", manager);

            // The seated view: a rig that is put on the sit point, its camera a child of it.
            var rig = SceneKit.Make<FovZoom>("SittingRig");
            var sitting = SceneKit.Make<SittingCam>("SittingCamera", rig.transform);
            var sittingCamera = sitting.gameObject.AddComponent<Camera>();
            sittingCamera.tag = "MainCamera";
            rig.thisCam = sittingCamera;
            sitting.playerBody = rig.transform;
            player.sittingCam = sitting;
            player.sittingCamFov = rig;
            rig.gameObject.SetActive(false);
            body.gameObject.SetActive(false);
        }

        void MakeUI()
        {
            ui = SceneKit.Make<CabinUIManager>("UIManager");
            var phoneCanvas = new GameObject("PhoneCanvas");
            phone = SceneKit.Make<Phone>("Phone", phoneCanvas.transform);
            ui.phoneUI = phone;
            controls = SceneKit.Make<TextMeshProUGUI>("ControlsText");
            Set(ui, "controlsText", controls);
            Set(ui, "whiteIntroManager", SceneKit.Make<WhiteIntroManager>());
            ui.eyesUI = SceneKit.Make<EyesClosingUI>();
            var subtitle = new GameObject("SubText", typeof(RectTransform));
            subtitle.AddComponent<TextMeshProUGUI>();
            subtitles = subtitle.AddComponent<SubTextManager>();
            SceneKit.Fill(subtitles);
        }

        void MakeTruck()
        {
            truck = SceneKit.Make<TruckController>("Truck");
            truck.gameObject.AddComponent<Rigidbody>();
            truck.cabinGameManager = manager;
            truck.cabinPlayerController = player;
            truck.cabinUIManager = ui;
            truck.rvExternal.sharedMaterial = truck.rvExternalEmissive;
            radio = SceneKit.Make<Radio>("Radio", truck.transform);
            radio.cabinGameManager = manager;
            radio.radioClips = new[] { Clip("RadioSong1", 30f), Clip("RadioSong2", 30f) };
            radio.beSincereRadioClip = Clip("BeSincere", 20f);
            Set(truck, "radio", radio);
            truck.truckBackDoor = SceneKit.Make<TruckBackDoor>("TruckBackDoor", truck.transform);
        }

        /// <summary>The cooler in the truck with the eight groceries the fridge has a slot for.</summary>
        void MakeCooler()
        {
            cooler = SceneKit.Make<MiniCooler>("MiniCooler");
            cooler.gameObject.AddComponent<Rigidbody>();
            Set(cooler, "cabinGameManager", manager);
            Set(cooler, "cabinUIManager", ui);
            Set(cooler, "holdingScale", Vector3.one);
            cooler.turnOffWhenPickUp = cooler.gameObject.AddComponent<BoxCollider>();
            cooler.turnOffWhenPickUp.size = new Vector3(0.6f, 0.4f, 0.4f);
            cooler.layerMask = 1;
            var kinds = Enum.GetValues(typeof(IMiniCoolerItem.MiniCoolerItem)).Cast<IMiniCoolerItem.MiniCoolerItem>().Skip(1).ToArray();
            cooler.miniCoolerItems = kinds.Select(kind =>
            {
                var item = SceneKit.Make<MiniCoolerItems>(kind.ToString(), cooler.transform);
                item.gameObject.AddComponent<Rigidbody>();
                item.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
                GameTest.Set(item, "holdingScale", Vector3.one);
                item.miniCoolerItem = kind;
                return item;
            }).ToArray();
        }

        T Character<T>(string name) where T : MonoBehaviour
        {
            var character = SceneKit.Make<T>(name);
            character.gameObject.AddComponent<Animator>();
            character.gameObject.AddComponent<NavMeshAgent>();
            Set(character, "cabinGameManager", manager);
            return character;
        }

        /// <summary>The living-room TV with its shows (three clips) and its eating-time clips (two); Mike
        /// turns it on after the tour.</summary>
        public InteractableTV LivingRoomTV()
        {
            var tv = SceneKit.Make<InteractableTV>("LivingRoomTV");
            Set(tv, "type", InteractableTV.Type.LivingRoom);
            Set(tv, "nonEatingSequenceVideos", new List<VideoClip> { Video("Show1", 20f), Video("Show2", 30f), Video("Show3", 40f) });
            Set(tv, "eatingSequenceVideos", new List<VideoClip> { Video("Eating1", 20f), Video("Eating2", 25f) });
            Set(mike, "livingRoomTv", tv);
            return tv;
        }

        static VideoClip Video(string name, float seconds) => Engine.CreateAsset<VideoClip>(name, seconds);

        /// <summary>The kitchen fridge with its door (and light) and a slot for each grocery.</summary>
        public CabinFridge Fridge()
        {
            var fridge = SceneKit.Make<CabinFridge>("Fridge");
            fridge.fridgeDoor = SceneKit.Make<CabinDoorWithLight>("FridgeDoor");
            fridge.fridgeDoor.cabinGameManager = manager;
            Set(fridge, "cabinGameManager", manager);
            Set(fridge, "miniCooler", cooler);
            house.cabinFridge = fridge;
            return fridge;
        }

        /// <summary>The phone's chat with Rick, whose first batch is the player's reply.</summary>
        public List<GameObject> RickChat()
        {
            var notifications = SceneKit.Make<NotifSystem>("NotifSystem");
            notifications.phone = phone;
            var reply = new List<GameObject> { new GameObject("PlayerToRick1"), new GameObject("PlayerToRick2") };
            notifications.characters.Add(new global::Character
            {
                characterName = global::Character.CharacterName.Rick,
                characterPanel = SceneKit.Make<setAsLastSibling>("RickPanel"),
                batches = new List<BatchOfMessages> { new BatchOfMessages { message = reply, replyBatch = true } },
            });
            phone.notifSystem = notifications;
            return reply;
        }

        /// <summary>An object of the game's own class, wired to the coordinator when it has that field and
        /// to the given references (field name, value, ...).</summary>
        public T Part<T>(string name, params object[] references) where T : Component
        {
            T part = SceneKit.Make<T>(name);
            for (Type t = typeof(T); t != typeof(MonoBehaviour); t = t.BaseType)
                if (t.GetField("cabinGameManager", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly) != null)
                    Set(part, "cabinGameManager", manager);
            for (int i = 0; i < references.Length; i += 2) Set(part, (string)references[i], references[i + 1]);
            return part;
        }

        public CabinDoor Door(string name) => Part<CabinDoor>(name);

        /// <summary>Runs the scene's start: the drive begins, the intro (no texts) fades in.</summary>
        public CabinDayScene Start()
        {
            Engine.Run(1.7f);
            return this;
        }

        /// <summary>Drives into the parking zone and stops there, as the player does at the end of the road.</summary>
        public CabinDayScene Park()
        {
            var zone = new GameObject("ParkingArea", typeof(BoxCollider)) { tag = "ParkingArea" };
            Engine.SetAxis("Vertical", 1f);
            Engine.Run(0.2f);
            Engine.Trigger(truck.gameObject, zone.GetComponent<Collider>());
            Engine.SetAxis("Vertical", 0f);
            Engine.Run(0.2f);
            return this;
        }

        /// <summary>The player as the story has it once out of the truck: walking, in first person.</summary>
        public CabinDayScene OutOfTruck(Vector3 position = default)
        {
            driving.SetActive(false);
            body.transform.position = position;
            body.gameObject.SetActive(true);
            body.enabled = true;
            manager.ChangePlayerState(CabinGameManager.PlayerState.Normal);
            return this;
        }

        /// <summary>Ends the running conversation as its last entry does; the conversation end event
        /// that the scene wires to the coordinator's ConvoOver then runs.</summary>
        public void EndConversation()
        {
            PackageHost.EndConversation();
            manager.ConvoOver();
        }

        /// <summary>Puts the object at the distance in front of the player's eyes and clicks it; an
        /// object that stays where it was put goes back to its place afterwards.</summary>
        public void Click(GameObject target, float distance = 1.5f)
        {
            Transform eye = body.playerCamera.transform, parent = target.transform.parent;
            Vector3 place = target.transform.position, front = eye.position + eye.forward * distance;
            target.transform.position = front;
            if (target.GetComponent<Collider>() == null) target.AddComponent<BoxCollider>();
            Engine.Tap(KeyCode.Mouse0);
            if (target.transform.parent == parent && target.transform.position == front) target.transform.position = place;
        }

        /// <summary>The first-person cursor: locked in the middle of the screen.</summary>
        public static void CenterMouse() => Engine.MoveMouse(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));

        /// <summary>Turns the first-person view by the degrees to the right, as the mouse does.</summary>
        public void Turn(float degrees)
        {
            Engine.SetAxis("Mouse X", degrees / body.mouseSensitivity);
            Engine.Step();
        }

        /// <summary>Puts the mouse over a point of the world as the main camera sees it.</summary>
        public static void PointAt(Vector3 world)
        {
            Vector3 viewport = Camera.main.WorldToViewportPoint(world);
            Engine.MoveMouse(new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, 0f));
        }

        /// <summary>Clicks with the mouse over a point of the world (the views that use the cursor).</summary>
        public static void ClickAt(Vector3 world)
        {
            PointAt(world);
            Engine.Tap(KeyCode.Mouse0);
        }

        public string Subtitle => Get<TMP_Text>(subtitles, "subText")?.text;

        static void Set(object target, string field, object value) => GameTest.Set(target, field, value);
        static T Get<T>(object target, string field) => GameTest.Get<T>(target, field);
    }
}
