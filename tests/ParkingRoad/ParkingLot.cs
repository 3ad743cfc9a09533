// Test helper: the ParkingLotScene's objects joined as the scene file joins them: the player in the
// elevator with the suitcase beside him, the elevator and its doors, the stranger and his car, the game,
// UI and lot managers with the phone, and Mike sitting in his truck (hidden until it drives in).
using System.Collections.Generic;
using System.Reflection;
using Player;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using static Tests.GameTest;

namespace Tests.ParkingRoad
{
    /// <summary>
    /// Build fills every public field, and the constructor hands Build to Engine.Build. Tests then
    /// reach any part through these fields and act through Click, Sound and Played.
    /// </summary>
    public class ParkingLot
    {
        public ParkingLotPlayerController player;
        public InputManager input;
        public ParkingLotGameManager game;
        public ParkingLotUIManager ui;
        public ParkingLotManager manager;
        public Phone phone;
        public SubTextManager subs;
        public AudioMixer mixer;
        public ParkingLotElevatorManager elevator;
        public ElevatorDoorManager doors;
        public ElevatorButtonOutside callButton;
        public ParkingLotAntiThrowZone doorZone;
        public ElevatorStranger stranger;
        public StrangerCar strangerCar;
        public GameObject truck;
        public MikeParkingLot mike;
        public Suitcase suitcase;
        public TruckBackDoor backDoor;
        public ParkingLotAntiThrowZone truckZone;
        public OnInteractableClicked truckDoor;

        /// <summary>
        /// Build reads this. A null value gives the intro an empty text array; any other value
        /// gives it one IntroText label.
        /// </summary>
        readonly string introText;

        /// <summary>With no intro text the white intro ends at once.</summary>
        public ParkingLot(string introText = "Parking lot")
        {
            // Stored before Engine.Build, because Build reads it when it sets the intro texts.
            this.introText = introText;
            Engine.Build(Build);
        }

        /// <summary>
        /// Shared parts come first: mixer, player, UI with phone, subtitles and the two managers,
        /// so the builders after them can refer to them. The joining loop runs last because it
        /// copies ui, player, game and manager, which must already be set. It also reads
        /// mike.parkingLotTruckDoor, which only BuildMikeAndTruck fills.
        /// </summary>
        void Build()
        {
            mixer = Scenes.MainMixer();
            player = Rigs.Player<ParkingLotPlayerController>();
            // The input manager comes from the player's own field and is set on the game manager
            // below.
            input = Get<InputManager>(player, "inputManager");
            ui = SceneParts.Ui<ParkingLotUIManager>(out phone, 1);
            subs = SceneParts.Subtitles();
            game = SceneKit.Make<ParkingLotGameManager>("GameManager");
            manager = SceneKit.Make<ParkingLotManager>("ParkingLotManager");
            game.playerController = player;
            game.uiManager = ui;
            Set(game, "inputManager", input);
            // The ringtone lasts 3 s and loops, so the ring goes on until the source is stopped.
            Sound(Get<AudioSource>(game, "phoneRingAS"), "Ringtone", 3f).loop = true;
            Sound(game.hangUpAS, "HangUp");
            var intro = SceneKit.Make<WhiteIntroManager>("WhiteIntro");
            // A null introText leaves the intro with nothing to show. Otherwise it shows one label
            // with the given text.
            Set(intro, "textsToShow", introText == null ? new TMPro.TMP_Text[0] : new TMPro.TMP_Text[] { SceneParts.Text("IntroText", introText) });
            Set(ui, "whiteIntroManager", intro);
            // dialogCam is set to the same object as dialogueCamera. The camera starts inactive,
            // so a test can read activeSelf to see whether a conversation switched it on.
            ui.dialogCam = ui.dialogueCamera;
            ui.dialogueCamera.SetActive(false);

            // BuildElevator must run before BuildMikeAndTruck, which writes the bag into doorZone.
            BuildElevator();
            BuildStranger();
            BuildMikeAndTruck();
            // The manager gets the stranger and the hidden truck here, after both builders have
            // made them.
            Set(manager, "elevatorStranger", stranger);
            manager.mikeTruck = truck;
            // Join gives ui, player, game or manager to each of these parts that declares a field
            // named for them. Parts without such fields are left as they are.
            foreach (object part in new object[] { game, ui, manager, elevator, doors, doorZone, truckZone, stranger, mike, suitcase, mike.parkingLotTruckDoor })
                Join(part);
            SceneParts.Fonts();
        }

        /// <summary>
        /// The elevator and its doors point at each other. The display material starts on a
        /// DisplayOff texture, and the emission planes get an end height of 9.
        /// </summary>
        void BuildElevator()
        {
            elevator = SceneKit.Make<ParkingLotElevatorManager>("Elevator");
            doors = SceneKit.Make<ElevatorDoorManager>("ElevatorDoors");
            Set(elevator, "isTesting", false);
            Set(elevator, "floorTMPText", SceneParts.Text("FloorText"));
            var floors = new List<FloorInfo>();
            Set(elevator, "floors", floors);
            // The floors are labelled 3, 2, 1 in riding order, each with a 0.5 s announcement
            // clip, a third argument of 1 and its own display texture. The ride test expects the
            // display to read 3 first and 1 last.
            foreach (string label in new[] { "3", "2", "1" })
                floors.Add(new FloorInfo(label, Engine.CreateAsset<AudioClip>("Floor" + label, 0.5f), 1f) { emissiveMap = Engine.CreateAsset<Texture2D>("Display" + label) });
            Get<Material>(elevator, "displayMaterial").SetTexture("_EmissionMap", Engine.CreateAsset<Texture2D>("DisplayOff"));
            Set(elevator, "emissionPlanesEndPos", new Vector3(0f, 9f, 0f));
            Set(elevator, "elevatorDoorManager", doors);
            // A null clip leaves the source's clip as it is and only turns off play on awake.
            Sound(Get<AudioSource>(elevator, "elevatorAudioSource"), null);
            Set(elevator, "elevatorMovingAmbience", Engine.CreateAsset<AudioClip>("ElevatorMoving", 5f));
            // The trigger at the doors keeps the bag from being thrown out during the ride.
            var trigger = new GameObject("DoorAntiThrowTrigger").AddComponent<BoxCollider>();
            Set(elevator, "doorAntiThrowTrigger", trigger);
            // The anti-throw zone is on the same object as the trigger collider, so a bag entering
            // the trigger reaches the zone.
            doorZone = trigger.gameObject.AddComponent<ParkingLotAntiThrowZone>();

            Set(doors, "parkingLotElevator", elevator);
            // The call button outside reaches the elevator only through the doors.
            callButton = SceneKit.Make<ElevatorButtonOutside>("ElevatorCallButton");
            callButton.elevatorDoorManager = doors;
            // The opened doors sit at plus or minus 1 on x. The ride test expects the left door at
            // (-1, 0, 0) once the doors are open.
            Set(doors, "openedLeft", new Vector3(-1f, 0f, 0f));
            Set(doors, "openedRight", new Vector3(1f, 0f, 0f));
            Sound(Get<AudioSource>(doors, "doorsAudioSource"), null);
        }

        void BuildStranger()
        {
            strangerCar = SceneKit.Make<StrangerCar>("StrangerCar");
            // The car stands at (6, 0, 8). The stranger's car waypoint set below is one unit
            // beside it, at (5, 0, 8).
            strangerCar.transform.position = new Vector3(6f, 0f, 8f);
            Sound(strangerCar.engineIdleAS, "EngineIdle", 2f).loop = true;
            Sound(Get<AudioSource>(strangerCar, "honkAS"), "Honk", 1f);

            // The agent, animator, collider, rigidbody and layer switcher are created with the
            // object, before ElevatorStranger is added to it.
            var body = new GameObject("Stranger", typeof(NavMeshAgent), typeof(Animator), typeof(CapsuleCollider), typeof(Rigidbody), typeof(SwitchObjectLayer));
            body.transform.position = new Vector3(1f, 0f, 1f);
            stranger = body.AddComponent<ElevatorStranger>();
            SceneKit.Fill(stranger);
            // The two elevator points lie 2 apart at head height 1.6, and lookHere is at the same
            // height over the origin.
            stranger.elevatorPoints = new[] { new GameObject("ElevatorPoint1").transform, new GameObject("ElevatorPoint2").transform };
            stranger.elevatorPoints[0].position = new Vector3(0f, 1.6f, -2f);
            stranger.elevatorPoints[1].position = new Vector3(2f, 1.6f, -2f);
            stranger.lookHere.position = new Vector3(0f, 1.6f, 0f);
            stranger.carWaypoint.position = new Vector3(5f, 0f, 8f);
            // carSitDown goes under the car and keeps its local values, so the seat moves with the
            // car. The stranger test expects the seated stranger's parent to be this transform.
            stranger.carSitDown.SetParent(strangerCar.transform, false);
            stranger.strangerCar = strangerCar;
            Sound(stranger.carDoorAS, "CarDoor");
            Sound(stranger.carStartAS, "CarStart");
            Set(stranger, "switchObjectLayer", body.GetComponent<SwitchObjectLayer>());
        }

        void BuildMikeAndTruck()
        {
            // The truck and everything under it start inactive. In the hang-up test it appears
            // between 3.4 and 3.6 s after TriggerMikeTruck.
            truck = new GameObject("MikeTruck");
            truck.SetActive(false);
            var seat = new GameObject("DriverSeat").transform;
            seat.SetParent(truck.transform, false);
            // The driver seat is 20 units ahead in the truck's local space. Mike is parented to it
            // with his agent disabled.
            seat.localPosition = new Vector3(0f, 0.5f, 20f);

            var body = new GameObject("Mike", typeof(NavMeshAgent), typeof(Animator), typeof(SwitchObjectLayer));
            body.GetComponent<NavMeshAgent>().enabled = false;
            body.transform.SetParent(seat, false);
            mike = body.AddComponent<MikeParkingLot>();
            SceneKit.Fill(mike);
            mike.truck = truck.AddComponent<MikeTruckInParking>();
            mike.mikeTruckParent = seat;
            // The waiting points run along x = 1: Mike starts outside at z 17 and waits at z 12.
            // outsideLookAt at z 8 looks back toward the lot; insideLookAt at z 21 lies just past
            // the seat.
            mike.outsideCarWaitingPointStart.position = new Vector3(1f, 0f, 17f);
            mike.outsideCarWaitingPoint.position = new Vector3(1f, 0f, 12f);
            mike.outsideLookAt.position = new Vector3(0f, 0f, 8f);
            mike.insideLookAt.position = new Vector3(1f, 0f, 21f);
            Sound(mike.doorAS, "TruckDoor");
            Set(mike, "playerTransform", player.transform);
            Set(mike, "mikeLayerSwitcher", body.GetComponent<SwitchObjectLayer>());

            var bag = new GameObject("Suitcase", typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource), typeof(SwitchObjectLayer));
            bag.GetComponent<AudioSource>().playOnAwake = false;
            bag.transform.position = new Vector3(-0.5f, 0.3f, 1f);
            suitcase = bag.AddComponent<Suitcase>();
            SceneKit.Fill(suitcase);
            // Mike and the suitcase point at each other. Test 4 relies on this link when the held
            // bag is set down beside him after the first talk.
            mike.suitcase = suitcase;
            suitcase.mike = mike;
            // Mike's bagInsideTruckTrigger object becomes the bag's truck collider. It moves into
            // the truck at local z 24 and gets a trigger box, so a bag thrown into the bed sets
            // off the trigger.
            suitcase.truckCollider = Get<GameObject>(mike, "bagInsideTruckTrigger");
            suitcase.truckCollider.transform.SetParent(truck.transform, false);
            suitcase.truckCollider.transform.localPosition = new Vector3(0f, 0.8f, 24f);
            suitcase.truckCollider.AddComponent<BoxCollider>().isTrigger = true;
            Set(suitcase, "switchObjectLayer", bag.GetComponent<SwitchObjectLayer>());
            Set(suitcase, "holdingScale", Vector3.one);
            // The door zone only learns which object is the bag here, because the bag is made
            // after BuildElevator.
            Set(doorZone, "playerBagGameobject", bag);

            backDoor = new GameObject("TruckBackDoor", typeof(SwitchObjectLayer)).AddComponent<TruckBackDoor>();
            backDoor.transform.SetParent(truck.transform, false);
            SceneKit.Fill(backDoor);
            Sound(backDoor.tailgateAS, "Tailgate");
            suitcase.truckBackDoor = backDoor;
            // The toggle ties the tailgate's layer switcher to a second anti-throw zone, and Mike
            // holds the toggle. The talk test expects the tailgate on layer 0 after the first
            // talk.
            var toggle = SceneKit.Make<AntiBagTruckToggle>("AntiBagTruckToggle");
            truckZone = new GameObject("TruckAntiThrowZone").AddComponent<ParkingLotAntiThrowZone>();
            Set(truckZone, "playerBagGameobject", bag);
            Set(toggle, "backDoorLayer", backDoor.GetComponent<SwitchObjectLayer>());
            Set(toggle, "antiThrowZone", truckZone);
            Set(mike, "antiBagTruckToggle", toggle);

            // The cab door's click is wired in the scene to ParkingLotTruckDoor.OnClick.
            var door = SceneKit.Make<ParkingLotTruckDoor>("TruckCabDoor");
            door.transform.SetParent(truck.transform, false);
            mike.parkingLotTruckDoor = door;
            truckDoor = door.gameObject.AddComponent<OnInteractableClicked>();
            Get<UnityEngine.Events.UnityEvent>(truckDoor, "OnClicked").AddListener(door.OnClick);
        }

        /// <summary>The player clicks the object in view; unless the click takes it, it stays where it stands.</summary>
        public void Click(GameObject target)
        {
            // The position is saved before the click so it can be put back.
            Vector3 at = target.transform.position;
            Rigs.Click(player, target);
            // If the click did not pick the object up, it goes back to where it stood, undoing any
            // move the click made. An object that was picked up keeps the position the pick-up
            // gave it.
            if (player.GetHoldingObject()?.gameObject != target) target.transform.position = at;
        }

        /// <summary>Sets the scene's managers and player in the object's fields that are named for them.</summary>
        void Join(object part)
        {
            // Both spellings, parkingLotGameManager and parkingLotGamemanager, map to game, so a
            // class with either field name gets it.
            var managers = new (string, object)[] { ("parkingLotUIManager", ui), ("parkingLotPlayerController", player), ("parkingLotGameManager", game), ("parkingLotGamemanager", game), ("parkingLotManager", manager) };
            // The walk goes from the part's own type up through its base types and stops at
            // MonoBehaviour, so each part must derive from it. DeclaredOnly with both visibilities
            // finds each class's own fields, private ones too, at that class's level. A name a
            // class does not declare gives null, and the call is skipped.
            for (var t = part.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var (name, value) in managers)
                    t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)?.SetValue(part, value);
        }

        /// <summary>A source as the scene holds it: its clip (if named) and not playing on awake.</summary>
        public static AudioSource Sound(AudioSource source, string clip, float seconds = 1f)
        {
            // Play on awake is always turned off. With a name, a new clip of that many seconds (1
            // s unless given) replaces the source's clip.
            source.playOnAwake = false;
            if (clip != null) source.clip = Engine.CreateAsset<AudioClip>(clip, seconds);
            return source;
        }

        /// <summary>
        /// True if Engine's played list has an entry for this source, and, when a name is given,
        /// for a clip of that name. With no name, any clip on the source counts; for example,
        /// Played(hangUpAS) is true once HangUp has played.
        /// </summary>
        public static bool Played(AudioSource source, string clip = null)
            => Engine.Played.Exists(p => p.source == source && (clip == null || p.clip.name == clip));
    }
}
