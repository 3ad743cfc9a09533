/*
 * Drives the road trip through its timeline and its clickable props. It checks when each talk
 * starts (by the dialogue's Lua variable MikeRoadConversationIndex), camera freezing, the pause
 * phone, mixer levels and the final load of the Pizzeria scene. Each test builds a fresh RoadTrip
 * and advances the simulated engine by seconds, so the time budgets given to Run and RunUntil are
 * the scene timings under test. Widening or shrinking them changes what a test proves.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Convo = MikeInCar.MikeRoadTripConvoEnum;

namespace Tests.ParkingRoad
{
    public class RoadTripTests : GameTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this clears the static phone hook before
        /// every test.
        /// </summary>
        public RoadTripTests() => UIManager.OpenPhone = null;

        /// <summary>
        /// Reads the index from the dialogue's Lua state when a talk has started; the expected
        /// values below are compared as given.
        /// </summary>
        static int Index => DialogueLua.GetVariable("MikeRoadConversationIndex").asInt;

        [Fact]
        public void RideRunsFromTheIntroPastTheBusAndTheDeerToThePizzeria()
        {
            global::Player.Scenes.Install();
            var trip = new RoadTrip();
            Engine.Step();
            // One step in, the game volume sits at -80, the mixer's floor, and it must reach 0 by
            // the time the phone is allowed.
            Assert.Equal(-80f, trip.mixer.Level("GameVolume"));
            Assert.True(Engine.RunUntil(() => trip.phone.allowPhone, 10f));
            Assert.True(trip.ui.transitionalMusic.isPlaying);
            Assert.Equal(0f, trip.mixer.Level("GameVolume"));
            // The truck first shows at about z 10, then covers 28 to 32 m in the next 2 s, which
            // checks a speed of roughly 15 m/s.
            Assert.True(Engine.RunUntil(() => trip.truck.transform.position.z > 0f, 0.1f));
            Assert.Equal(10f, trip.truck.transform.position.z, 0.5f);
            Engine.Run(2f);
            Assert.InRange(trip.truck.transform.position.z, 38f, 42f);

            // The first talk starts on its own, with the camera turned to Mike.
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 11f));
            Assert.Equal(10, Index);
            Assert.True(trip.drivingCam.FreezeCam);
            // The frozen camera must be turned to a yaw between -50 and -40 degrees.
            Assert.InRange(trip.drivingCam.yRotation, -50f, -40f);
            trip.EndTalk();
            Assert.False(trip.drivingCam.FreezeCam);

            trip.game.TriggerPhoneText(); // the scene's event
            Engine.Run(0.6f);
            Assert.Equal("TextMsg", trip.phone.notifSystem.notificationText.text);
            Assert.Equal("RENTACABIN.COM", Get<UnityEngine.UI.Text>(trip.game, "notifHeaderText").text);
            // Escape opens the pause phone and must freeze the driving camera with it; 4 s later
            // the second batch's first message is shown, and a second Escape must release both.
            Engine.Tap(KeyCode.Escape);
            Assert.True(trip.phone.isPaused && trip.drivingCam.FreezeCam);
            Engine.Run(4f);
            Assert.True(trip.phone.notifSystem.characters[0].batches[1].message[0].activeSelf);
            Engine.Tap(KeyCode.Escape);
            Assert.False(trip.phone.isPaused || trip.drivingCam.FreezeCam);

            // A road bump within 20 s runs the burst shake on the camera and shakes the bobble head.
            var shake = trip.drivingCam.GetComponentInChildren<PerlinCameraShake>();
            // Trauma reaching exactly 1 marks the burst; one more step lets the shake move the
            // camera off its zero local position.
            Assert.True(Engine.RunUntil(() => shake.Trauma == 1f, 21f));
            Engine.Step();
            Assert.NotEqual(Vector3.zero, shake.transform.localPosition);
            Assert.True(Get<Animator>(trip.bobbleHead, "bobbleHeadAnimator").GetBool("Shake"));

            // Passing the bus plays the horror sound and freezes the camera for about a second;
            // then talk 14 starts and the bus and its trigger are hidden.
            trip.Pass(trip.busTrigger);
            Assert.True(ParkingLot.Played(Get<AudioSource>(trip.game, "horrorSound")));
            Assert.True(trip.drivingCam.FreezeCam);
            Engine.Run(1.1f);
            Assert.False(trip.drivingCam.FreezeCam);
            Assert.True(trip.drivingCam.yRotation > 50f); // given back facing the bus's side
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 5f));
            Assert.Equal(14, Index);
            Assert.False(trip.schoolBus.activeSelf || trip.busTrigger.activeSelf);
            // The z sampled 1.05 s into the talk must hold for the next 0.8 s, then grow by more
            // than 1 m over the following 2 s.
            Engine.Run(1.05f);
            float z = trip.truck.transform.position.z;
            Engine.Run(0.8f);
            Assert.Equal(z, trip.truck.transform.position.z, 0.01f); // stopped for the talk, then on again
            Engine.Run(2f);
            Assert.True(trip.truck.transform.position.z > z + 1f);
            trip.EndTalk();

            trip.Pass(trip.deerTrigger);
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 7f));
            Assert.Equal(15, Index);
            trip.EndTalk();
            Assert.Equal(Convo.FinalConvo, trip.mike.currentConvo);
            Assert.Equal(2, trip.radio.gameObject.layer); // the dashboard can no longer be clicked

            // No talk may start in the 19 s after the deer talk, but talk 16 must start within the
            // 3 s that follow; 8 s after it ends, the screen must be over 90% black and the volume
            // below -60 before the Pizzeria scene loads.
            Engine.Run(19f);
            Assert.Null(PackageHost.Conversation);
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 3f));
            Assert.Equal(16, Index);
            trip.EndTalk();
            Engine.Run(8f);
            Assert.True(Get<UnityEngine.UI.Image>(trip.ui, "fadeBlackImage").color.a > 0.9f);
            Assert.True(trip.mixer.Level("GameVolume") < -60f);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Pizzeria", 1f));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ClickingMikeTheRadioAndTheBobbleHeadStartsTheirTalks()
        {
            var trip = new RoadTrip();
            // The head rig's weight must reach 1 while Mike talks.
            var head = Get<UnityEngine.Animations.Rigging.Rig>(trip.mike, "headRig");
            var song = trip.radio.GetComponent<AudioSource>();
            Assert.True(Engine.RunUntil(() => trip.phone.allowPhone, 10f));
            Engine.Run(0.5f);

            // A click flags Mike and the player as talking at once; the conversation itself may
            // take up to 1.5 s to start.
            trip.Click(trip.mike.gameObject);
            Assert.True(trip.mike.mikeinConversation && trip.game.playerTalking);
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation == "Mike Roadtrip Conversation", 1.5f));
            Assert.Equal(10, Index);
            Engine.Run(1f);
            Assert.Equal(1f, head.weight);
            trip.EndTalk();
            Assert.False(trip.mike.mikeinConversation);
            Assert.Equal(Convo.SnowConvo, trip.mike.currentConvo);
            // Ending the first talk puts the radio on layer 0, Default, so it becomes clickable.
            Assert.Equal(0, trip.radio.gameObject.layer);

            Engine.Run(0.5f);
            // The first radio click plays the click sound, starts the looping song and then talk
            // 13; the second click stops the song and starts no talk.
            trip.Click(trip.radio.gameObject);
            Assert.True(ParkingLot.Played(Get<AudioSource>(trip.radio, "radioClickSound")));
            Assert.True(song.isPlaying && song.loop);
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 2.5f));
            Assert.Equal(13, Index);
            trip.EndTalk();
            Assert.Equal(Convo.SnowConvo, trip.mike.currentConvo);
            Engine.Run(0.6f);
            trip.Click(trip.radio.gameObject);
            Assert.False(song.isPlaying);
            Engine.Run(1.5f);
            Assert.Null(PackageHost.Conversation);

            trip.Click(trip.bobbleHead.gameObject);
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 1.5f));
            Assert.Equal(12, Index);
            trip.EndTalk();
            // Three conversations were started: Mike's, the radio's and the bobble head's.
            Assert.Equal(3, PackageHost.ConversationsStarted.Count);
            Assert.Empty(Engine.Exceptions);
        }

        // ---------- rules the road trip rests on ----------

        [Fact]
        public void PausedFirstTalkResumesAtItsEntryUnlessASightingComesFirst()
        {
            var trip = new RoadTrip();
            Assert.True(Engine.RunUntil(() => trip.phone.allowPhone, 10f));
            trip.Click(trip.mike.gameObject);
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 1.5f));

            // The pause event ends the talk and unfreezes the camera; about 5 s later the talk
            // resumes at entry 235, closing the phone if it is open.
            trip.game.ConvoPause(); // the conversation's pause event
            Assert.Null(PackageHost.Conversation);
            Assert.False(trip.drivingCam.FreezeCam || trip.game.playerTalking);
            Engine.Tap(KeyCode.Escape);
            Assert.True(trip.phone.isPaused);
            Engine.Run(5.1f);
            Assert.Equal(235, PackageHost.ConversationEntry);
            Assert.False(trip.phone.isPaused);
            Assert.True(trip.drivingCam.FreezeCam && trip.game.playerTalking);
            Engine.Tap(KeyCode.Escape); // the phone stays shut while Mike talks
            Assert.False(trip.phone.isPaused);

            trip.game.ConvoPause();
            Engine.Run(1f);
            // A bus sighting during a second pause takes over: the paused talk does not resume
            // after 5.5 s, and the bus talk starts with entry -1 instead of 235.
            trip.Pass(trip.busTrigger);
            Engine.Run(5.5f); // past the paused talk's resume time
            Assert.Null(PackageHost.Conversation);
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 1f));
            Assert.Equal(14, Index);
            Assert.Equal(-1, PackageHost.ConversationEntry);
            Engine.Run(5f);
            // Three starts in all: the first talk, its resume at 235 and the bus talk; the paused
            // talk is not started again.
            Assert.Equal(3, PackageHost.ConversationsStarted.Count);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
