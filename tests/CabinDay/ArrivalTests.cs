/*
 * Plays the cabin day scene through on the test engine: from the main menu to the dark scene,
 * parking and getting out, the start after the shower, checking in, and the horn, map edge,
 * collisions and truck door. Scenes come either from Engine.SceneBuilder, which runs for each
 * scene name as it loads, or from CabinDayScene.Build with a setup callback. They are then driven
 * by axes, key taps and engine time through Run, Step and RunUntil. Private fields are read and
 * written by name through Get and Set. Each test ends by asserting that Engine.Exceptions is
 * empty.
 */
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.CabinDay
{
    public class ArrivalTests : CabinTest
    {
        [Fact]
        public void MainStreetFromTheMenuStartsTheDriveAndTheDayEndsInTheDarkSceneThroughTheLoadingScreen()
        {
            Scenes.Install();
            CabinDayScene scene = null;
            TMP_Text title = null;
            // The builder runs as each scene loads, so scene and title stay null until CabinScene
            // is reached. Only that scene gets the day parts and the intro title.
            Engine.SceneBuilder = name =>
            {
                Scenes.Build(name);
                if (name != "CabinScene") return;
                scene = new CabinDayScene().Make();
                title = SceneKit.Make<TextMeshProUGUI>("IntroTitle");
                title.text = "Woodbury";
                // The intro shows only this title, and "Woodbury" has eight characters, which is
                // the maxVisibleCharacters count that the later wait looks for.
                Set(Get<WhiteIntroManager>(scene.ui, "whiteIntroManager"), "textsToShow", new TMP_Text[] { title });
            };
            Engine.StartScene("MainMenu");
            // One step lets the menu scene run a frame before its UIManagerMainMenu is looked up.
            Engine.Step();
            Object.FindObjectOfType<UIManagerMainMenu>().LoadMainStreet();

            // Every RunUntil result is asserted, so a condition that is not met within its limit
            // fails the test.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "CabinScene", 10f));
            Engine.Step();
            // The main-street choice is expected to leave MainStreet at 1, with the player
            // driving, the phone off and the controls hint reading Drive.
            Assert.Equal(1, PlayerPrefs.GetInt("MainStreet"));
            Assert.Equal(CabinGameManager.PlayerState.Driving, scene.manager.currentPlayerState);
            Assert.False(scene.phone.allowPhone);
            Assert.Equal("Drive", scene.controls.text);

            // The white intro types its title, then the picture fades in and the phone is handed over.
            Assert.True(Engine.RunUntil(() => title.maxVisibleCharacters == 8, 5f));
            Assert.True(Engine.RunUntil(() => scene.phone.allowPhone, 10f));
            // By the time the phone is allowed, the intro title component has been disabled.
            Assert.False(title.enabled);
            Engine.Step();
            Assert.Equal(0, PlayerPrefs.GetInt("FromMenu"));
            Assert.True(Engine.RunUntil(() => Get<GameObject>(scene.ui, "fadeCanvas").activeSelf == false, 3f));

            // The end of the day (Mike sends the player to bed): black, the phone taken away, the night.
            Tap(KeyCode.Escape);
            // Escape pauses the phone first, so the later checks show that EndScene unpauses it as
            // well as taking it away.
            Assert.True(scene.phone.isPaused);
            scene.manager.EndScene();
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "LoadingScreen", 10f));
            Assert.False(scene.phone.isPaused);
            Assert.False(scene.phone.allowPhone);
            // NextScene names the scene the loading screen goes on to, CabinSceneDark, which must
            // then become active.
            Assert.Equal("CabinSceneDark", PlayerPrefs.GetString("NextScene"));
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "CabinSceneDark", 10f));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheDriveEndsParkedInTheZoneAndTheSpaceKeyGetsThePlayerOutAsMikeGoesForTheCooler()
        {
            var scene = CabinDayScene.Build().Start();
            // The exit point is moved to (3, 0, 0) so that the body's position after getting out
            // can be compared with it exactly.
            var exit = Get<Transform>(scene.manager, "truckExitPoint");
            exit.position = new Vector3(3f, 0f, 0f);
            Get<Transform>(scene.mike, "waypointTrunk").position = new Vector3(0f, 0f, -20f);
            // The parking zone is a bare box collider tagged ParkingArea. The truck enters it
            // through Engine.Trigger, not by driving there.
            var parking = new GameObject("ParkingArea", typeof(BoxCollider)) { tag = "ParkingArea" }.GetComponent<BoxCollider>();
            Assert.Equal("Drive", scene.controls.text);

            // Half a second at full throttle is expected to put 500 on the front-left wheel's
            // motor torque and to clear the controls hint.
            Engine.SetAxis("Vertical", 1f);
            Engine.Run(0.5f);
            Assert.Equal(500f, Get<WheelCollider>(scene.truck, "frontLeft").motorTorque);
            Assert.Equal("", scene.controls.text);
            Engine.Trigger(scene.truck.gameObject, parking);
            Assert.True(scene.manager.carIsInParkingLot);

            // Off the throttle the truck brakes to a stop: the drive is over, the lock box is next.
            Engine.SetAxis("Vertical", 0f);
            // Off the throttle inside the zone, a 0.2 run is enough for the truck to reach
            // StoppedRV and for the sequence to move to OpeningLockBox with the GetOut hint.
            Engine.Run(0.2f);
            Assert.Equal(TruckController.RVState.StoppedRV, scene.truck.rvState);
            Assert.Equal(SequenceType.OpeningLockBox, scene.manager.CurrentSequence);
            Assert.Equal("GetOut", scene.controls.text);

            Engine.Tap(KeyCode.Space);
            // After Space, a 1.6 run lets getting out finish: the body stands at the exit point,
            // the truck is kinematic with its headlight off, the radio is muted, the key-out sound
            // has played and Mike goes for the cooler.
            Engine.Run(1.6f);
            Assert.Equal(CabinGameManager.PlayerState.Normal, scene.manager.currentPlayerState);
            Assert.False(scene.driving.activeSelf);
            Assert.Equal(exit.position, scene.body.transform.position);
            Assert.True(scene.truck.GetComponent<Rigidbody>().isKinematic);
            Assert.False(scene.truck.headLight1.activeSelf);
            Assert.Equal(0f, scene.radio.audioSource.volume);
            Assert.Contains(Engine.Played, p => p.source == Get<AudioSource>(scene.truck, "keyOutAS"));
            Assert.Equal(MikeCabin.State.GettingCooler, scene.mike.state);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheMenusFishingEpisodeStartsAfterTheShowerWithTheTruckParkedAndMikeWaitingWithTheRod()
        {
            Scenes.Install();
            CabinDayScene scene = null;
            InteractableTV tv = null;
            CabinFridge fridge = null;
            Engine.SceneBuilder = name =>
            {
                Scenes.Build(name);
                if (name != "CabinScene") return;
                scene = new CabinDayScene().Make();
                tv = scene.LivingRoomTV();
                fridge = scene.Fridge();
                scene.RickChat();
                // The house gets its toilet, shower, TV volume and outside-light parts; the
                // shower's canShower is checked after the start.
                scene.house.toiletManager = scene.Part<ToiletManager>("ToiletManager");
                Set(scene.house, "toiletShower", SceneKit.Make<ToiletShower>());
                scene.house.downstairsTvVolumeControl = SceneKit.Make<TvVolumeController>();
                scene.house.outsideLights = SceneKit.Make<OutsideLights>();
                // Only the StartAfterShower slot of the 18 start points is filled, and starts[6]
                // reaches that slot only while that enum value is 6. The body is expected at (5,
                // 0, 4) afterwards.
                var starts = new Transform[18];
                starts[(int)CabinSceneSequences.StartAfterShower] = new GameObject("StartAfterShower").transform;
                starts[6].position = new Vector3(5f, 0f, 4f);
                Set(scene.manager, "cabinStartPoints", starts);
                // The truck's outside position (20, 0, 0) and Mike's post-shower waypoint (5, 0,
                // 8) are where the test later expects the truck and Mike to be.
                scene.truck.TruckPositionOutsideCabin.position = new Vector3(20f, 0f, 0f);
                Get<Transform>(scene.mike, "waypointPostShower").position = new Vector3(5f, 0f, 8f);
                scene.mike.fishingRod.SetActive(false);
                CabinDayScene.GiveClips();
            };
            Engine.StartScene("MainMenu");
            Engine.Step();
            Object.FindObjectOfType<UIManagerMainMenu>().LoadFishing();
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "CabinScene", 10f));
            // A 0.6 run after the load is expected to be enough for the after-shower start to have
            // placed the player, truck and Mike and to have set up the house.
            Engine.Run(0.6f);

            Assert.Equal(SequenceType.StartAfterShower, scene.manager.CurrentSequence);
            Assert.Equal(CabinGameManager.PlayerState.Normal, scene.manager.currentPlayerState);
            Assert.True(scene.body.isActiveAndEnabled);
            Assert.Equal(new Vector3(5f, 0f, 4f), scene.body.transform.position);
            Assert.Equal(new Vector3(20f, 0f, 0f), scene.truck.transform.position);
            Assert.Equal(TruckController.RVState.GotUp, scene.truck.rvState);
            Assert.True(scene.manager.carIsInParkingLot && scene.mainDoor.hasKey);
            Assert.True(Get<ToiletShower>(scene.house, "toiletShower").canShower);
            Assert.Same(Get<AudioSource>(fridge, "eggsParent").transform, scene.cooler.miniCoolerItems[6].transform.parent);
            Assert.True(Get<bool>(tv, "isTurnedOn"));
            Assert.True(scene.mike.fishingRod.activeSelf);
            Assert.Equal(new Vector3(5f, 0f, 8f), scene.mike.transform.position);

            Assert.True(Engine.RunUntil(() => scene.phone.allowPhone, 10f));
            Engine.Step();
            Assert.Equal(0, PlayerPrefs.GetInt("FromMenu"));
            Assert.Null(PackageHost.Conversation);
            // Moving the body to (5, 0, 7), one unit from Mike at (5, 0, 8), starts the fishing
            // conversation on the next step. Before that, no conversation is running.
            scene.body.transform.position = new Vector3(5f, 0f, 7f);
            Engine.Step();
            Assert.Equal("Mike Fishing Conversation", PackageHost.Conversation);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void CheckingInSmellsOfWoodAndUnlocksCheckedInAndTheHouseSwitchesBlindsAndPortals()
        {
            OcclusionPortal hall = null, window = null;
            CabinDoor left = null, right = null;
            var scene = CabinDayScene.Build(s =>
            {
                // SteamManager and steamAch exist before the scene starts, and the test later
                // reads the state of the CHECKEDIN achievement.
                SceneKit.Make<SteamManager>();
                SceneKit.Make<steamAch>();
                Set(s.house, "windowOcclusionPortals", new[] { window = SceneKit.Make<OcclusionPortal>("FrontWindowPortal") });
                // The double-door manager gets the two back doors, and its own portal is read back
                // as the hall portal.
                var doubleDoor = s.Part<DoubleDoorManager>("DoubleDoor", "doors", new[] { left = s.Door("BackDoorLeft"), right = s.Door("BackDoorRight") });
                hall = Get<OcclusionPortal>(doubleDoor, "portal");
            }).Start().OutOfTruck();

            scene.house.SubForInsideCabin(); // the hall's trigger, on the way in
            // A 2.1 run after the hall trigger is expected to show the woody-smell subtitle and to
            // have unlocked CHECKEDIN.
            Engine.Run(2.1f);
            Assert.Equal("WoodySmell", scene.Subtitle);
            Assert.True(new Steamworks.Data.Achievement("CHECKEDIN").State);

            var blinds = Get<GameObject>(scene.house, "frontWindowBlinds");
            scene.house.DisableBlinds();
            Assert.False(blinds.activeSelf || window.open);
            scene.house.EnableBlinds();
            Assert.True(blinds.activeSelf && window.open);

            // The hall portal is shut first so that any opening comes from the doors. It stays
            // open while either door is open, even 0.6 after the first door closes, and shuts only
            // once both doors are closed.
            hall.open = false;
            left.OpenDoor();
            right.OpenDoor();
            Assert.True(hall.open);
            left.CloseDoor();
            Engine.Run(0.6f);
            Assert.True(hall.open);
            right.CloseDoor();
            Engine.Run(0.6f);
            Assert.False(hall.open);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheHornSoundsDrivingOffTheMapOrIntoThingsMakesMikeSpeakAndTheTruckDoorTakesThePlayerBackIn()
        {
            MapExit mapExit = null;
            CollisionCheck bumper = null;
            CabinTruckDoor door = null;
            var scene = CabinDayScene.Build(s =>
            {
                mapExit = s.Part<MapExit>("MapExit");
                bumper = s.Part<CollisionCheck>("Bumper", "truck", s.truck, "mikeCabin", s.mike);
                door = s.Part<CabinTruckDoor>("TruckDoor");
            }).Start();
            Engine.SetAxis("Vertical", 1f);
            Engine.Step();

            // The horn sounds while the mouse is held on it, for at least a moment.
            var hornButton = Get<GameObject>(scene.truck, "hornCollider");
            // The horn gets a collider at z = 0.6 and the truck's layer mask is set to 1, so that
            // pointing at that spot with the mouse reaches the horn.
            hornButton.AddComponent<BoxCollider>().transform.position = new Vector3(0f, 0f, 0.6f);
            Set(scene.truck, "layerMask", (LayerMask)1);
            AudioSource horn = Get<AudioSource>(scene.truck, "HornAudioSource");
            CabinDayScene.PointAt(hornButton.transform.position);
            Engine.Press(KeyCode.Mouse0);
            Engine.Run(1f);
            Assert.True(horn.isPlaying);
            // After being held for 1 the horn plays, and 0.05 after release it has stopped.
            Engine.Release(KeyCode.Mouse0);
            Engine.Run(0.05f);
            Assert.False(horn.isPlaying);

            var mapEnd = new GameObject("MapEnd", typeof(BoxCollider)) { tag = "MapEnd" };
            // The first map-end hit sets the flag and starts Mike's cabin conversation with
            // MikeCabinConvoIndex at 6. A second hit after that conversation has ended clears the
            // flag again.
            Engine.Trigger(mapExit.gameObject, mapEnd.GetComponent<Collider>());
            Assert.True(scene.manager.playerTriedCrossingMapEnd);
            Assert.Equal("Mike Cabin Conversations", PackageHost.Conversation);
            Assert.Equal(6, PixelCrushers.DialogueSystem.DialogueLua.GetVariable("MikeCabinConvoIndex").asInt);
            scene.EndConversation();
            Engine.Trigger(mapExit.gameObject, new GameObject("MapEnd", typeof(BoxCollider)) { tag = "MapEnd" }.GetComponent<Collider>());
            Assert.False(scene.manager.playerTriedCrossingMapEnd);

            // A fence hit at speed (the wheel speed the physics would report): a crash and Mike's line,
            // his line at most once in twenty seconds; trigger volumes are no obstacles.
            var fence = new GameObject("Fence", typeof(BoxCollider)).GetComponent<Collider>();
            // At avgRPM 80, the fence hit plays the front crash sound and switches the player to
            // TalkingDriving for Mike's line.
            scene.truck.avgRPM = 80f;
            Engine.Trigger(bumper.gameObject, fence);
            Assert.True(bumper.frontCollision.isPlaying);
            Assert.Equal(CabinGameManager.PlayerState.TalkingDriving, scene.manager.currentPlayerState);
            scene.EndConversation();
            Engine.Run(5f);
            // Five seconds later, within the twenty seconds, a backward hit at -80 plays the back
            // crash sound but starts no line. The ParkingTrigger collider adds no second crash, so
            // only two conversations were ever started.
            scene.truck.avgRPM = -80f;
            Engine.Trigger(bumper.gameObject, fence);
            scene.truck.avgRPM = -80f;
            Engine.Trigger(bumper.gameObject, new GameObject("ParkingTrigger", typeof(BoxCollider)).GetComponent<Collider>());
            Assert.Single(Engine.Played, p => p.source == bumper.backCollision);
            Assert.Null(PackageHost.Conversation);
            Assert.Equal(2, PackageHost.ConversationsStarted.Count);

            // Parked and out, the truck takes the player back only once Mike has the cooler.
            Engine.SetAxis("Vertical", 0f);
            // Once parked, the player gets out with Space and a 1.6 run. A first click on the door
            // only shows the MikeMiniCooler subtitle and leaves the player on foot.
            scene.Park();
            Engine.Tap(KeyCode.Space);
            Engine.Run(1.6f);
            scene.Click(door.gameObject);
            Assert.Equal("MikeMiniCooler", scene.Subtitle);
            Assert.Equal(CabinGameManager.PlayerState.Normal, scene.manager.currentPlayerState);
            // Once Mike has the cooler, the door puts the player back in the truck within 1.1:
            // driving again, with the truck stopped and idling.
            scene.mike.pickedUpCooler = true;
            scene.Click(door.gameObject);
            Engine.Run(1.1f);
            Assert.Equal(CabinGameManager.PlayerState.Driving, scene.manager.currentPlayerState);
            Assert.True(scene.driving.activeSelf);
            Assert.Equal(TruckController.RVState.StoppedRV, scene.truck.rvState);
            Assert.True(Get<AudioSource>(scene.truck, "idleAS").isPlaying);
            Assert.NotEqual(MikeCabin.State.SittingInTruck, scene.mike.state);
            Assert.Empty(Engine.Exceptions);
        }

        static void Tap(KeyCode key) => Engine.Tap(key);
    }
}
