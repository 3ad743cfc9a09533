/*
 * Runs the parking lot through end-to-end tests, up to leaving for the road trip. Each test builds
 * a fresh ParkingLot and moves the clock with Run, RunUntil and Step. It plays the player's part
 * with clicks, key taps, axis input and trigger events. A conversation is ended with
 * PackageHost.EndConversation, then the test calls the end event by hand, as the scene's wiring
 * would. The later tests each check one rule: the stranger's head easing, a call cut short, the
 * car stopping for the player, and anti-throw zones that overlap. Every test ends by asserting
 * that Engine recorded no exceptions.
 */
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests.ParkingRoad
{
    public class ParkingLotTests : GameTest
    {
        // The phones of earlier tests' worlds are gone, as they would be in a fresh player.
        public ParkingLotTests() => UIManager.OpenPhone = null;

        [Fact]
        public void ElevatorRidesDownFloorByFloorThenOpensTheDoorsAndLetsTheBagBeThrown()
        {
            var lot = new ParkingLot();
            var floorText = Get<TMP_Text>(lot.elevator, "floorTMPText");
            var display = Get<Material>(lot.elevator, "displayMaterial");
            var planes = Get<Transform>(lot.elevator, "emissionPlanesTransform");
            bool arrived = false;
            // arrived records whether the doors object is active when the destination event fires.
            // So arrived also shows the doors were shown by then.
            Get<UnityEngine.Events.UnityEvent>(lot.elevator, "OnReachingDestinationFloor").AddListener(() => arrived = lot.doors.gameObject.activeSelf);
            Engine.Step();
            lot.Click(lot.suitcase.gameObject);
            // The held bag enters the door trigger, so throwing is blocked for the ride.
            Engine.Trigger(lot.doorZone.gameObject, lot.suitcase.GetComponent<Collider>());
            Assert.False(lot.player.canThrowItem);

            // At 0.5 s the ride is on floor 3 with the doors hidden and the moving ambience
            // playing. Each further second brings the next floor. At floor 2 the emission planes
            // stand between 4 and 5, about halfway to their end height of 9.
            Engine.Run(0.5f);
            Assert.Equal("3", floorText.text);
            Assert.Equal("Display3", display.GetTexture("_EmissionMap").name);
            Assert.False(lot.doors.gameObject.activeSelf);
            Assert.True(Get<AudioSource>(lot.elevator, "elevatorAudioSource").isPlaying);
            Engine.Run(1f);
            Assert.Equal("2", floorText.text);
            Assert.InRange(planes.localPosition.y, 4f, 5f);
            Engine.Run(1f);
            Assert.Equal("1", floorText.text);
            // By the time the display reads 1, the Floor1 clip must have played on the elevator's
            // source.
            Assert.True(ParkingLot.Played(Get<AudioSource>(lot.elevator, "elevatorAudioSource"), "Floor1"));

            Assert.True(Engine.RunUntil(() => arrived, 1f));
            // 1.1 s after arrival the door sound has played, the door trigger is off and the
            // controls read Throw again.
            Engine.Run(1.1f);
            Assert.True(ParkingLot.Played(Get<AudioSource>(lot.doors, "doorsAudioSource"), "doorOpenSFX"));
            Assert.False(Get<BoxCollider>(lot.elevator, "doorAntiThrowTrigger").enabled);
            Assert.Equal("Throw", Get<TMP_Text>(lot.ui, "controlsText").text);
            // The ambience level is read before the doors finish opening; once they are open it
            // must be higher.
            float ambience = lot.mixer.Level("AmbienceVolume");
            Assert.True(Engine.RunUntil(() => lot.doors.IsOpen, 2f));
            Assert.Equal(new Vector3(-1f, 0f, 0f), Get<Transform>(lot.doors, "DoorLeft").localPosition);
            Assert.True(lot.mixer.Level("AmbienceVolume") > ambience);
            // Clicking the open doors closes them, and the call button outside opens them again.
            lot.Click(lot.doors.gameObject);
            Assert.True(Engine.RunUntil(() => !lot.doors.IsOpen, 2f));
            Assert.True(ParkingLot.Played(Get<AudioSource>(lot.doors, "doorsAudioSource"), "doorCloseSFX"));
            lot.Click(lot.callButton.gameObject);
            Assert.True(Engine.RunUntil(() => lot.doors.IsOpen, 2f));

            // With the doors open and the trigger off, G throws the bag and the player's hands are
            // empty.
            Engine.Tap(KeyCode.G);
            Assert.Null(lot.player.GetHoldingObject());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void StrangerTalksThenWalksToHisCarSitsInAndDrivesOff()
        {
            var lot = new ParkingLot();
            var stranger = lot.stranger;
            // With the default intro text, the intro must end within 10 s before the stranger can
            // be talked to.
            Assert.True(Engine.RunUntil(() => lot.game.introDone, 10f));

            // This one click starts the stranger's conversation, sets StrangerConversation to 1,
            // turns on the dialogue camera, stops the first-person controller and puts the player
            // in the Talking state.
            lot.Click(stranger.gameObject);
            Assert.Equal("Stranger in Elevator", PackageHost.Conversation);
            Assert.Equal(1, DialogueLua.GetVariable("StrangerConversation").asInt);
            Assert.True(lot.ui.inCoversation && lot.ui.dialogueCamera.activeSelf);
            Assert.False(lot.player.firstPersonController.enabled);
            Assert.Equal(ParkingLotGameManager.PlayerState.Talking, lot.game.currentPlayerState);
            Assert.Equal(-1, stranger.animator.GetInteger("State"));

            // After 2 s of talk the conversation is ended. His end event gives the player back
            // movement and the phone and sends him toward his car.
            Engine.Run(2f);
            PackageHost.EndConversation();
            stranger.ExitConversation(); // the conversation's end event, wired in the scene
            Assert.True(lot.player.firstPersonController.enabled && lot.phone.allowPhone);
            Assert.Equal(ElevatorStranger.State.WalkingTowardsCar, stranger.state);

            // He must reach the car and sit within 6 s, and the car must start reversing within 4
            // s more. By then he is parented to carSitDown with animator State 2, both door and
            // start sounds have played, and the engine idles with the headlights on.
            Assert.True(Engine.RunUntil(() => stranger.state == ElevatorStranger.State.InCar, 6f));
            Assert.True(Engine.RunUntil(() => lot.strangerCar.isReversing, 4f));
            Assert.Same(stranger.carSitDown, stranger.transform.parent);
            Assert.Equal(2, stranger.animator.GetInteger("State"));
            Assert.True(ParkingLot.Played(stranger.carDoorAS) && ParkingLot.Played(stranger.carStartAS));
            Assert.True(lot.strangerCar.engineIdleAS.isPlaying && lot.strangerCar.headLights.activeSelf);

            Get<Animator>(lot.strangerCar, "animator").Play("Reversing"); // the controller's transition on state 1
            Assert.True(Engine.RunUntil(() => lot.strangerCar.isMovingForwad, 2f));
            // The car is still active after 10.5 s of moving forward and gone 1 s later. So it
            // switches itself off between 10.5 and 11.5 s after the forward check passed.
            Engine.Run(10.5f);
            Assert.True(lot.strangerCar.gameObject.activeSelf);
            Engine.Run(1f);
            Assert.False(lot.strangerCar.gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void HangingUpBringsMikesTextThenHisTruckAndHeGetsOutToTalkAndHug()
        {
            var lot = new ParkingLot();
            var controls = Get<TMP_Text>(lot.ui, "controlsText");
            var notifs = lot.phone.notifSystem;
            // With the default intro the phone rings within 15 s, and the control hint switches to
            // the hang-up text.
            Assert.True(Engine.RunUntil(() => lot.game.isPhoneRinging, 15f));
            Assert.True(Get<AudioSource>(lot.game, "phoneRingAS").isPlaying);
            Assert.Equal("EscToHangUp", controls.text);

            // Escape hangs up. 3.6 s later Mike's PullGarage text has come with one pulse of the
            // notification, the hint reads Esc, and the phone's second dock window is open while
            // the first is hidden.
            Engine.Tap(KeyCode.Escape);
            Assert.False(lot.game.isPhoneRinging);
            Assert.True(ParkingLot.Played(lot.game.hangUpAS));
            Engine.Run(3.6f);
            Assert.Equal("Mike", notifs.senderNameText.text);
            Assert.Equal("PullGarage", notifs.notificationText.text);
            Assert.Equal(1, PackageHost.Pulses(notifs.notif));
            Assert.Equal("Esc", controls.text);
            var windows = Get<DockUI[]>(lot.ui.dockManager, "dockUI");
            Assert.True(windows[1].open && windows[1].gameObject.activeSelf);
            Assert.False(windows[0].gameObject.activeSelf);

            // The player is still talking to the stranger when Mike's truck pulls in.
            lot.Click(lot.stranger.gameObject);
            lot.manager.TriggerMikeTruck(); // the scene's event once the text is in
            // The truck appears between 3.4 and 3.6 s after TriggerMikeTruck.
            Engine.Run(3.4f);
            Assert.False(lot.truck.activeSelf);
            Engine.Run(0.2f);
            Assert.True(lot.truck.activeSelf);
            lot.mike.ExitCar(); // the truck's arrival animation event
            Assert.True(Engine.RunUntil(() => lot.mike.state == MikeParkingLot.State.WaitingOutside, 5f));
            // One step after Mike is outside, SawWithStranger is true, because he arrived while
            // the stranger's conversation was running.
            Engine.Step();
            Assert.Equal(true, Get<object>(DialogueLua.GetVariable("SawWithStranger"), "value"));
            PackageHost.EndConversation();
            lot.stranger.ExitConversation();

            // Holding Vertical forward walks the player toward Mike until his conversation starts.
            // It is released at once so the player stops.
            Engine.SetAxis("Vertical", 1f);
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation == "Mike Parking Lot", 10f));
            Engine.SetAxis("Vertical", 0f);
            Assert.Equal(1, DialogueLua.GetVariable("MikeParkingConversation").asInt);
            Assert.True(lot.mike.firstConvoDone && lot.ui.inCoversation);
            Assert.False(lot.player.firstPersonController.enabled);

            // HugPlayer(2f) is started by hand. After 1 s Mike is hugging with animator State 4.
            // 1.1 s later, past the 2 s, State is back to 1.
            lot.mike.StartCoroutine(lot.mike.HugPlayer(2f)); // the conversation's sequence
            Engine.Run(1f);
            Assert.Equal(MikeParkingLot.State.HuggingPlayer, lot.mike.state);
            Assert.Equal(4, lot.mike.animator.GetInteger("State"));
            Engine.Run(1.1f);
            Assert.Equal(1, lot.mike.animator.GetInteger("State"));
            // Ending the talk leaves Mike waiting outside, gives back movement and the phone, and
            // puts the tailgate on layer 0.
            PackageHost.EndConversation();
            lot.mike.ExitConversation(); // the conversation's end event
            Assert.Equal(MikeParkingLot.State.WaitingOutside, lot.mike.state);
            Assert.True(lot.player.firstPersonController.enabled && lot.phone.allowPhone);
            Assert.Equal(0, lot.backDoor.gameObject.layer); // the tailgate can be clicked now

            Engine.Run(0.5f);
            // Clicking Mike 0.5 s later opens the same conversation, now with
            // MikeParkingConversation at 0 instead of 1.
            lot.Click(lot.mike.gameObject);
            Assert.Equal("Mike Parking Lot", PackageHost.Conversation);
            Assert.Equal(0, DialogueLua.GetVariable("MikeParkingConversation").asInt);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void BagInTheTruckWithTheTailgateShutBringsTheLastTalkAndTheCabDoorEndsTheScene()
        {
            global::Player.Scenes.Install();
            // A null intro text skips the white intro.
            var lot = new ParkingLot(introText: null);
            Engine.Step();
            // The bag is picked up before Mike arrives and stays in hand into the first talk.
            lot.Click(lot.suitcase.gameObject);
            MeetMike(lot);
            Assert.True(lot.suitcase.teleportedBag); // held into the first talk, it is set down beside him
            lot.Click(lot.suitcase.gameObject);
            Assert.Same(lot.suitcase, lot.player.GetHoldingObject());
            // Clicking the tailgate opens it. G throws the bag, and the trigger call stands for
            // its landing in the bed.
            lot.Click(lot.backDoor.gameObject);
            Assert.True(lot.backDoor.doorOpen);
            Engine.Tap(KeyCode.G);
            Engine.Trigger(lot.suitcase.gameObject, lot.suitcase.truckCollider.GetComponent<Collider>()); // it lands in the bed
            Assert.True(lot.suitcase.inTruck);
            // With the bag in but the tailgate open, 2 s pass with no conversation. Closing the
            // tailgate plays its sound and brings Mike's last talk within 1.5 s, with
            // MikeParkingConversation at 2.
            Engine.Run(2f);
            Assert.Null(PackageHost.Conversation);
            lot.Click(lot.backDoor.gameObject);
            Assert.False(lot.backDoor.doorOpen);
            Assert.True(ParkingLot.Played(lot.backDoor.tailgateAS));

            Assert.True(Engine.RunUntil(() => PackageHost.Conversation == "Mike Parking Lot", 1.5f));
            Assert.Equal(2, DialogueLua.GetVariable("MikeParkingConversation").asInt);
            PackageHost.EndConversation();
            lot.mike.ExitConversationAndGoToTruck(); // the conversation's end event
            // Within 5 s Mike walks back and is parented to his driver seat again.
            Assert.True(Engine.RunUntil(() => lot.mike.transform.parent == lot.mike.mikeTruckParent, 5f));

            // Clicking the cab door takes control from the player. Within 3 s the active scene is
            // LoadingScreen, with RoadTripLoop stored as NextScene and the game volume between -80
            // and -70.
            lot.Click(lot.truckDoor.gameObject);
            Assert.False(lot.player.firstPersonController.enabled);
            Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "LoadingScreen", 3f));
            Assert.Equal("RoadTripLoop", PlayerPrefs.GetString("NextScene"));
            Assert.InRange(lot.mixer.Level("GameVolume"), -80f, -70f);
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>Mike's truck pulls in, he gets out, and the player walks up to him for the first talk, which ends.</summary>
        static void MeetMike(ParkingLot lot)
        {
            lot.manager.TriggerMikeTruck();
            // 3.6 s is past the point, between 3.4 and 3.6 s, at which the truck appears.
            Engine.Run(3.6f);
            lot.mike.ExitCar();
            Assert.True(Engine.RunUntil(() => lot.mike.state == MikeParkingLot.State.WaitingOutside, 5f));
            // The player is placed at z 10.5, on Mike's x of 1. That is 1.5 short of his waiting
            // point at z 12, close enough for the talk to start within 1 s without walking.
            lot.player.transform.position = new Vector3(1f, 0f, 10.5f);
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation == "Mike Parking Lot", 1f));
            // The talk runs 1 s before it is ended by hand.
            Engine.Run(1f);
            PackageHost.EndConversation();
            lot.mike.ExitConversation();
        }

        // ---------- rules the parking lot rests on ----------

        [Fact]
        public void StrangerKeepsLookingAtThePlayerThroughTheTalkAndHisHeadEasesOverASecond()
        {
            var lot = new ParkingLot(introText: null);
            var head = lot.stranger.headRigPlayer;
            // The weight starts at 0, so the easing is measured from a known value.
            head.weight = 0f;
            // With no intro text, introDone comes within 0.2 s.
            Assert.True(Engine.RunUntil(() => lot.game.introDone, 0.2f));
            Vector3 look = lot.stranger.lookHere.position;

            lot.Click(lot.stranger.gameObject);
            // The weight is about 0.5 half a second into the talk and exactly 1 after one second.
            Engine.Run(0.5f);
            Assert.InRange(head.weight, 0.4f, 0.6f);
            Engine.Run(0.5f);
            Assert.Equal(1f, head.weight);
            // His random glances at the elevator stop while he talks (they would have come within 10 s).
            Engine.Run(10f);
            // lookHere has not moved after the 10 s.
            Assert.Equal(look, lot.stranger.lookHere.position);

            PackageHost.EndConversation();
            lot.stranger.ExitConversation();
            // After the talk the weight eases back down: about 0.5 at 0.5 s and 0 by 1.05 s.
            Engine.Run(0.5f);
            Assert.InRange(head.weight, 0.4f, 0.6f);
            Engine.Run(0.55f);
            Assert.Equal(0f, head.weight);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void CallCutByTalkingToTheStrangerBringsMikesTextOnceAfterTheTalk()
        {
            var lot = new ParkingLot(introText: null);
            // With no intro, the ring starts within 5 s.
            Assert.True(Engine.RunUntil(() => lot.game.isPhoneRinging, 5f));
            // Clicking the stranger while the phone rings cuts the call: the ringing stops, the
            // hang-up sound plays and the phone is locked during the talk.
            lot.Click(lot.stranger.gameObject);
            Assert.False(lot.game.isPhoneRinging);
            Assert.True(ParkingLot.Played(lot.game.hangUpAS));
            Assert.False(lot.phone.allowPhone);

            // No text has pulsed 5 s into the talk, longer than the 3.6 s after a hang-up in which
            // Mike's text came in the hang-up test.
            Engine.Run(5f);
            Assert.Equal(0, PackageHost.Pulses(lot.phone.notifSystem.notif));
            PackageHost.EndConversation();
            lot.stranger.ExitConversation();
            // Ending the talk frees the phone, and 3.6 s later the PullGarage text has come.
            Assert.True(lot.phone.allowPhone);
            Engine.Run(3.6f);
            Assert.Equal("PullGarage", lot.phone.notifSystem.notificationText.text);
            // A second TriggerMikeText with no delay still leaves a single pulse after 1 s, so the
            // text comes only once.
            lot.manager.TriggerMikeText(0f);
            Engine.Run(1f);
            Assert.Equal(1, PackageHost.Pulses(lot.phone.notifSystem.notif));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void StrangersCarStopsAndHonksWhileThePlayerBlocksItThenDrivesOn()
        {
            var lot = new ParkingLot(introText: null);
            var car = lot.strangerCar;
            var animator = Get<Animator>(car, "animator");
            // The trigger in front of the car gets an OnTrigger that reacts only to the player
            // object.
            var blocker = car.antiPlayerTrigger.AddComponent<OnTrigger>();
            blocker.enterGameObject = lot.player.gameObject;
            // The scene wires the trigger in front of the car to the car's stop and start.
            blocker.triggerEvent.AddListener(() => car.GraduallyStopTheVehicle(2f));
            blocker.triggerEventExit.AddListener(() => car.GraduallyStartTheVehicle(2f));
            // The capsule gives the player a collider to pass into the trigger calls.
            var player = lot.player.gameObject.AddComponent<CapsuleCollider>();
            Engine.Step();
            // The car is started, and its animator is set to the start of Reversing.
            car.StartCarAndReverse();
            animator.Play("Reversing", 0, 0f);
            Engine.Run(0.5f);

            // While blocked, the animator speed eases from 1 toward 0 over the 2 s given to
            // GraduallyStopTheVehicle: about 0.5 after 1 s and 0 after 2.1 s.
            Engine.Trigger(car.antiPlayerTrigger, player);
            Engine.Run(1f);
            Assert.InRange(animator.speed, 0.4f, 0.6f);
            Engine.Run(1.1f);
            Assert.Equal(0f, animator.speed);
            // In 8 s of standing blocked, the car honks three times and does not move forward.
            Engine.Run(8f);
            Assert.Equal(3, Engine.Played.FindAll(p => p.source == Get<AudioSource>(car, "honkAS")).Count);
            Assert.False(car.isMovingForwad);

            // On exit playerBlockingPath clears at once. The speed is back to 1 after 2.1 s, and
            // the car goes forward within one more second.
            Engine.Trigger(car.antiPlayerTrigger, player, "Exit");
            Assert.False(car.playerBlockingPath);
            Engine.Run(2.1f);
            Assert.Equal(1f, animator.speed);
            Assert.True(Engine.RunUntil(() => car.isMovingForwad, 1f));
            // Five more seconds of driving bring no new honk; the count stays at three.
            Engine.Run(5f);
            Assert.Equal(3, Engine.Played.FindAll(p => p.source == Get<AudioSource>(car, "honkAS")).Count);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ThrowingStaysBlockedUntilTheBagHasLeftEveryNeighbouringZone()
        {
            var lot = new ParkingLot(introText: null);
            var controls = Get<TMP_Text>(lot.ui, "controlsText");
            var bag = lot.suitcase.GetComponent<Collider>();
            // Each zone names the other as a neighbour, so leaving one while still inside the
            // other keeps throwing blocked.
            Set(lot.doorZone, "neighbourAntiThrowZones", new[] { lot.truckZone });
            Set(lot.truckZone, "neighbourAntiThrowZones", new[] { lot.doorZone });
            Engine.Step();
            lot.Click(lot.suitcase.gameObject);
            // The hint is set to Throw by hand, so the test can see the zones clear it and put it
            // back.
            lot.ui.ShowControlsText("Throw");

            // Inside both zones, throwing is off and the hint is empty.
            Engine.Trigger(lot.doorZone.gameObject, bag);
            Engine.Trigger(lot.truckZone.gameObject, bag);
            Assert.False(lot.player.canThrowItem);
            Assert.Equal("", controls.text);
            // Leaving only the door zone keeps throwing off, so G does nothing and the bag stays
            // held.
            Engine.Trigger(lot.doorZone.gameObject, bag, "Exit");
            Assert.False(lot.player.canThrowItem);
            Engine.Tap(KeyCode.G);
            Assert.Same(lot.suitcase, lot.player.GetHoldingObject());

            // Leaving the truck zone too, the last zone the bag was in, brings back throwing and
            // the Throw hint, and G now throws the bag.
            Engine.Trigger(lot.truckZone.gameObject, bag, "Exit");
            Assert.True(lot.player.canThrowItem);
            Assert.Equal("Throw", controls.text);
            Engine.Tap(KeyCode.G);
            Assert.Null(lot.player.GetHoldingObject());
            Assert.Empty(Engine.Exceptions);
        }
    }
}
