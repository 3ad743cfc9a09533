// Test helper: the RoadTripLoop scene's objects joined as the scene file joins them: Mike's truck on the
// road's path with the player in the passenger seat (car camera, crosshair ray, camera shake), Mike at the
// wheel, the radio and the bobble head on the dashboard, the bus and deer beside the road with their
// roadside triggers, the game and UI managers with the phone.
using System;
using System.Reflection;
using PathCreation;
using Player;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using static Tests.GameTest;
using Convo = MikeInCar.MikeRoadTripConvoEnum;

namespace Tests.ParkingRoad
{
    /// <summary>
    /// Build fills every public field, and the constructor hands Build to Engine.Build. The player
    /// and the clickable objects sit under the truck's transform, so they move with it. Tests act
    /// through Click, Pass and EndTalk.
    /// </summary>
    public class RoadTrip
    {
        public RoadTripPlayerController player;
        public DrivingCam drivingCam;
        public RoadTripGameManager game;
        public RoadTripUIManager ui;
        public Phone phone;
        public AudioMixer mixer;
        public MikeTruckInLoopScene truck;
        public PathCreator road;
        public MikeInCar mike;
        public RadioMikeCar radio;
        public BobbleHeadMikeCar bobbleHead;
        public GameObject schoolBus, busTrigger, deerTrigger;

        public RoadTrip() => Engine.Build(Build);

        void Build()
        {
            mixer = Scenes.MainMixer();
            road = SceneKit.Make<PathCreator>("Road");
            // The road is a straight path from the origin to z 3000. The school bus at z 700 (x 8)
            // and the deer at z 1400 (x -10) stand beside it.
            PackageHost.SetPath(road, Vector3.zero, new Vector3(0f, 0f, 3000f));
            truck = SceneKit.Make<MikeTruckInLoopScene>("MikeTruck");
            Set(truck, "path", road);
            // The box is 2 wide, 2 high and 5 long, centred 1 up. Pass hands this collider to a
            // roadside trigger as the one entering it.
            var body = truck.gameObject.AddComponent<BoxCollider>();
            body.center = new Vector3(0f, 1f, 0f);
            body.size = new Vector3(2f, 2f, 5f);
            // BuildPlayer runs before the UI and game manager, so the player exists when the
            // game's fields are set below.
            BuildPlayer();

            ui = SceneParts.Ui<RoadTripUIManager>(out phone, 3);
            SceneParts.Subtitles();
            game = SceneKit.Make<RoadTripGameManager>("GameManager");
            var checklist = SceneKit.Make<RoadTripChecklist>("RoadTripChecklist");
            Set(checklist, "roadTripGameManager", game);
            var intro = SceneKit.Make<WhiteIntroManager>("WhiteIntro");
            Set(intro, "textsToShow", new TMPro.TMP_Text[] { SceneParts.Text("IntroText", "Road trip") });
            Set(ui, "showIntroTexts", intro);
            ParkingLot.Sound(ui.transitionalMusic, "TransitionalMusic", 30f);

            // Mike, the radio and the bobble head are made through Clickable at fixed local spots
            // inside the cab. The radio and bobble head each also get a layer switcher.
            mike = Clickable<MikeInCar>("Mike", new Vector3(-0.4f, 1.2f, 0.9f));
            radio = Clickable<RadioMikeCar>("Radio", new Vector3(0.1f, 0.9f, 0.8f), typeof(AudioSource), typeof(SwitchObjectLayer));
            bobbleHead = Clickable<BobbleHeadMikeCar>("BobbleHead", new Vector3(0.5f, 1f, 1f), typeof(SwitchObjectLayer));
            // The radio's own source gets a 20 s song. Its click sound is a separate source, read
            // from its field.
            ParkingLot.Sound(radio.GetComponent<AudioSource>(), "RadioSong", 20f);
            ParkingLot.Sound(Get<AudioSource>(radio, "radioClickSound"), "RadioClick");
            Set(radio, "mikeInCar", mike);
            Set(bobbleHead, "mikeInCar", mike);
            schoolBus = new GameObject("SchoolBus");
            schoolBus.transform.position = new Vector3(8f, 1f, 700f);
            busTrigger = new GameObject("BusTrigger");
            deerTrigger = new GameObject("DeerTrigger");
            var deer = new GameObject("Deer");
            deer.transform.position = new Vector3(-10f, 0f, 1400f);
            // Three look targets, each tagged through LookTarget with its item: Mike for the first
            // talk, then the bus and the deer.
            Set(player, "cameraLookAtItems", new[] { LookTarget(mike.gameObject, Convo.FirstConvo), LookTarget(schoolBus, Convo.BusConvo), LookTarget(deer, Convo.DeerConvo) });

            // The entry type is a non-public nested type, so the array is made by reflection, with
            // 7 entries.
            var convos = Array.CreateInstance(typeof(MikeInCar).GetNestedType("MikeRoadTripConvoClass", BindingFlags.NonPublic), 7);
            for (int i = 0; i < convos.Length; i++)
            {
                object entry = Activator.CreateInstance(convos.GetType().GetElementType());
                Set(entry, "tripConvo", (Convo)i);
                // Entry i gets the enum value i and the index 10 + i, so entry 0 gets 10 and entry
                // 6 gets 16.
                Set(entry, "Index", 10 + i); // the conversation's branch for the talk (dialogue database content)
                convos.SetValue(entry, i);
            }
            Set(mike, "mikeRoadTripConvoArray", convos);
            Set(mike, "roadTripGameManager", game);
            Set(mike, "roadTripUIManager", ui);
            Set(mike, "roadMikeCar", radio);
            Set(mike, "busTriggerGO", busTrigger);
            Set(mike, "deerTriggerGO", deerTrigger);

            // The game gets every part it works with, through its public fields and through
            // private fields set by name.
            game.playerController = player;
            game.uiManager = ui;
            Set(game, "roadTripUIManager", ui);
            Set(game, "inputManager", Get<InputManager>(player, "inputManager"));
            Set(game, "roadTripPlayerController", player);
            Set(game, "mikeInCar", mike);
            Set(game, "radioMikeCar", radio);
            Set(game, "bobbleHeadMikeCar", bobbleHead);
            Set(game, "mikeTruckInLoopScene", truck);
            Set(game, "schoolBus", schoolBus);
            Set(game, "roadTripChecklist", checklist);
            Set(game, "phoneUI", phone);
            // The horror sound gets a 3 s clip.
            ParkingLot.Sound(Get<AudioSource>(game, "horrorSound"), "Horror", 3f);

            // The roadside triggers are wired in the scene to the sightings.
            Roadside(busTrigger, Convo.BusConvo);
            Roadside(deerTrigger, Convo.DeerConvo);
            SceneParts.Fonts();
        }

        void BuildPlayer()
        {
            // The body is at (0.5, 1.2, 0) in the truck. The camera, and under it the crosshair
            // and shake camera, hang below the body; the player controller is a separate child of
            // the truck.
            var body = new GameObject("PlayerBody").transform;
            body.SetParent(truck.transform, false);
            body.localPosition = new Vector3(0.5f, 1.2f, 0f);
            var camera = SceneKit.Make<Camera>("PlayerCamera", body);
            // The MainCamera tag makes Camera.main return this camera.
            camera.tag = "MainCamera";
            drivingCam = camera.gameObject.AddComponent<DrivingCam>();
            drivingCam.playerBody = body;
            var dot = SceneKit.Make<Image>("Crosshair", camera.transform);
            var ray = dot.gameObject.AddComponent<RaycastCar>();
            // Mask 1 covers only layer 0, the Default layer. The ray reaches 3 units from the
            // camera.
            ray.mask = 1;
            Set(ray, "rayLength", 3f);
            Set(ray, "thisCamera", camera.gameObject);

            player = SceneKit.Make<RoadTripPlayerController>("Player", truck.transform);
            player.lookAt = null; // set only while something holds the view
            Set(player, "inputManager", SceneKit.Make<InputManager>());
            Set(player, "drivingCam", drivingCam);
            // The shake moves a camera of its own under the view, so it never fights the mouse look.
            var shake = SceneKit.Make<Camera>("ShakeCamera", camera.transform).gameObject.AddComponent<PerlinCameraShake>();
            Set(shake, "bumpTrauma", 1f); // the scene's "Bump Shake" values
            Set(shake, "bumpFrequency", 30f);
            Set(player, "perlinCameraShake", shake);
            Set(player, "raycastCar", ray);
        }

        /// <summary>
        /// Builds a child of the truck at the given local position. The extra component types are
        /// added first, then a 0.3 box collider for clicks and rays, then T, which Fill then
        /// completes.
        /// </summary>
        T Clickable<T>(string name, Vector3 inTruck, params Type[] parts) where T : Component
        {
            var go = new GameObject(name, parts);
            go.transform.SetParent(truck.transform, false);
            go.transform.localPosition = inTruck;
            go.AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
            var component = go.AddComponent<T>();
            SceneKit.Fill(component);
            return component;
        }

        static LookAtFromCar LookTarget(GameObject go, Convo convo)
        {
            var target = go.AddComponent<LookAtFromCar>();
            // Bus and deer conversations map to their own items. Any other value, FirstConvo
            // included, maps to Mike.
            target.thisLookAtItem = convo == Convo.BusConvo ? LookAtFromCar.CameraLookAtItems.Bus
                : convo == Convo.DeerConvo ? LookAtFromCar.CameraLookAtItems.Deer : LookAtFromCar.CameraLookAtItems.Mike;
            return target;
        }

        void Roadside(GameObject trigger, Convo sighting)
        {
            // Only the truck's object sets the invoker off. Each call captures its own sighting
            // for LookAtObjectSpecialEvent.
            var invoker = trigger.AddComponent<TriggerEventInvoker>();
            invoker.enterGameObject = truck.gameObject;
            invoker.onTriggerEnterEvent = new UnityEngine.Events.UnityEvent();
            invoker.onTriggerEnterEvent.AddListener(() => game.LookAtObjectSpecialEvent(sighting));
        }

        /// <summary>The truck reaches the roadside trigger.</summary>
        public void Pass(GameObject trigger) => Engine.Trigger(trigger, truck.GetComponent<Collider>());

        /// <summary>The player turns the car camera (mouse) to the object and clicks it.</summary>
        public void Click(GameObject target)
        {
            // The direction is taken in the frame of the player body's parent, the truck, so the
            // angles are relative to the truck. For example, a target 1 to the right and 1 ahead,
            // level with the camera, gives a yaw of 45 and a pitch of 0.
            Vector3 to = drivingCam.playerBody.parent.InverseTransformDirection(target.transform.position - drivingCam.transform.position);
            float yaw = Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg;
            // The pitch is negative for a target above the camera.
            float pitch = -Mathf.Atan2(to.y, new Vector2(to.x, to.z).magnitude) * Mathf.Rad2Deg;
            // For one step the mouse axes hold the gap between the wanted angles and the camera's
            // yRotation and xRotation. Mouse Y is current minus wanted, the opposite order from
            // Mouse X.
            Engine.SetAxis("Mouse X", yaw - drivingCam.yRotation);
            Engine.SetAxis("Mouse Y", drivingCam.xRotation - pitch);
            Engine.Step();
            // The axes go back to zero before the click, so the view holds still while the button
            // is pressed and then released, each in its own step.
            Engine.SetAxis("Mouse X", 0f);
            Engine.SetAxis("Mouse Y", 0f);
            Engine.Step();
            Engine.Press(KeyCode.Mouse0);
            Engine.Step();
            Engine.Release(KeyCode.Mouse0);
            Engine.Step();
        }

        /// <summary>The conversation's last entry, and its end event (wired in the scene) telling the game.</summary>
        public void EndTalk()
        {
            // The conversation ends first, then ConvoOver tells the game, in the order the scene's
            // end event follows.
            PackageHost.EndConversation();
            game.ConvoOver();
        }
    }
}
