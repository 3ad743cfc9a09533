/*
 * Exercises the downstairs bathroom of the day cabin scene through three facts: using the toilet
 * and texting from it, the toilet's refusals together with its flush, lid and sink, and the shower
 * followed by the towel. Each fact first calls BuildBathroom. It adds the bathroom objects to a
 * fresh CabinDayScene, wires them to each other by field name before Awake, runs the scene's start
 * and puts the player on foot. The fields keep those objects so the facts can click them and read
 * their state after Engine.Run advances simulated time.
 */
using System.Collections.Generic;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.CabinDay
{
    /// <summary>
    /// Derives from CabinTest, whose constructor resets the game's statics, such as
    /// ToiletTowel.usedTowel. xUnit makes a new instance for each fact, so these fields are filled
    /// anew every time.
    /// </summary>
    public class BathroomTests : CabinTest
    {
        CabinDayScene scene;
        ToiletManager toilet;
        ToiletClick toiletClick;
        ToiletSeat seat;
        ToiletLid lid;
        ToiletFlush flush;
        ToiletShower shower;
        CabinDoor showerDoor;
        ToiletTowel towel;
        ToiletWash wash;
        /// <summary>
        /// The root of the toilet's own seated view. It starts inactive, and its activeSelf tells
        /// whether the player is sitting.
        /// </summary>
        GameObject seated;
        /// <summary>
        /// The reply messages of Rick's first batch; each becomes active once the phone sends the
        /// reply.
        /// </summary>
        List<GameObject> rickReply;

        /// <summary>The downstairs bathroom (door shut) and the phone's chat with Rick, whose first batch
        /// is the player's reply.</summary>
        void BuildBathroom()
        {
            // The lambda runs inside Engine.Build after the base scene is made and before the
            // sources get clips and the components wake, so every reference set here is in place
            // for Awake.
            scene = CabinDayScene.Build(s =>
            {
                // Part sets cabinGameManager when the type declares it, then applies the name and
                // value pairs; here the manager gets the scene's toilet door.
                toilet = s.Part<ToiletManager>("ToiletManager", "toiletDoor", s.toiletDoor);
                var rig = SceneKit.Make<FovZoom>("ToiletSitting");
                var sitting = SceneKit.Make<SittingCam>("ToiletCamera", rig.transform);
                rig.thisCam = sitting.gameObject.AddComponent<Camera>();
                rig.thisCam.tag = "MainCamera";
                sitting.playerBody = rig.transform;
                (seated = rig.gameObject).SetActive(false);
                toiletClick = s.Part<ToiletClick>("ToiletClick", "toiletManager", toilet);
                // The first fact expects this collider disabled once the lid is shut.
                toilet.toiletClickSphereCollider = toiletClick.gameObject.AddComponent<SphereCollider>();
                seat = s.Part<ToiletSeat>("ToiletSeat", "toiletManager", toilet);
                lid = s.Part<ToiletLid>("ToiletLid", "toiletManager", toilet);
                Set(toilet, "sittingCameraParent", seated);
                Set(toilet, "sittingCam", sitting);
                Set(toilet, "fovZoom", rig);
                Set(toilet, "toiletSeat", seat);
                Set(toilet, "toiletLid", lid);
                s.house.toiletManager = toilet;
                flush = s.Part<ToiletFlush>("ToiletFlush");
                showerDoor = s.Door("ShowerDoor");
                // The shower gets both doors; the third fact checks that either one being open
                // blocks it.
                shower = s.Part<ToiletShower>("Shower", "bathroomDoor", s.toiletDoor, "showerDoor", showerDoor);
                Set(s.house, "toiletShower", shower);
                // The trigger starts inactive; the third fact expects showering to activate it.
                s.house.mikeGoToPostShowerTriggers = new[] { new GameObject("MikeGoToPostShowerTrigger") };
                s.house.mikeGoToPostShowerTriggers[0].SetActive(false);
                towel = s.Part<ToiletTowel>("Towel", "toiletShower", shower);
                wash = s.Part<ToiletWash>("Sink");
                rickReply = s.RickChat();
            });
            // Start runs 1.7 s of the drive; OutOfTruck then leaves the player walking at the
            // origin in the Normal state.
            scene.Start().OutOfTruck();
        }

        [Fact]
        public void ThePlayerUsesTheToiletWithTheDoorShutTextsRickFromItAndGetsUpWithSpace()
        {
            BuildBathroom();
            toilet.canPee = true; // Mike has gone for the suitcase
            scene.Click(toiletClick.gameObject);
            // 0.6 s is enough for sitting down to finish: the body is hidden, the seated rig is
            // live and the player state is OnToilet.
            Engine.Run(0.6f);
            Assert.False(scene.body.gameObject.activeSelf);
            Assert.True(seated.activeSelf);
            Assert.True(Get<SittingCam>(toilet, "sittingCam").enabled);
            Assert.Equal(CabinGameManager.PlayerState.OnToilet, scene.manager.currentPlayerState);
            Assert.True(scene.mike.doDialogueAfterPeeing);
            Assert.True(scene.house.triggerExitToiletMikeConversation.activeSelf);

            // Times add up from the click: pee sound at 2.1 s, peeing bar at 3.1 s, TextRick hint
            // at 4.1 s, done and bar hidden at 5.9 s.
            Engine.Run(1.5f);
            Assert.True(Get<AudioSource>(toilet, "peeAS").isPlaying);
            Engine.Run(1f);
            Assert.True(scene.ui.peeingParent.activeSelf);
            // Partly filled: neither empty nor full at this point.
            Assert.InRange(scene.ui.greenBar.fillAmount, 0.01f, 0.99f);
            Engine.Run(1f);
            Assert.Equal("TextRick", scene.controls.text);
            Engine.Run(1.8f);
            Assert.True(toilet.peeingDone);
            Assert.False(scene.ui.peeingParent.activeSelf);

            // The phone opened on the toilet sends the reply to Rick; then space gets the player up.
            Engine.Tap(KeyCode.Escape);
            // Escape opens the phone, which pauses, and the hint changes to SpaceGetUp.
            Assert.True(scene.phone.isPaused);
            Assert.Equal("SpaceGetUp", scene.controls.text);
            Engine.Run(1.3f);
            Assert.True(rickReply.TrueForAll(m => m.activeSelf));
            Assert.Contains(Engine.Played, p => p.source == scene.phone.notifSystem.messageSentSFX);
            // A second Escape closes the phone before Space is tapped.
            Engine.Tap(KeyCode.Escape);
            Engine.Tap(KeyCode.Space);
            Engine.Run(1.6f);
            Assert.True(scene.body.gameObject.activeSelf);
            Assert.False(seated.activeSelf);
            Assert.Equal(CabinGameManager.PlayerState.Normal, scene.manager.currentPlayerState);
            Assert.Equal("", scene.controls.text);
            // canPee is cleared on getting up, so a later click needs permission again.
            Assert.False(toilet.canPee);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheToiletWantsPermissionTheSeatDownAndTheDoorShutAndItsFlushLidAndSinkWork()
        {
            BuildBathroom();
            scene.Click(toiletClick.gameObject);
            // Without canPee the toilet only answers with a subtitle.
            Assert.Equal("NoPee", scene.Subtitle);
            toilet.canPee = true;
            scene.Click(seat.gameObject);
            Assert.True(seat.isOpen);
            // With the seat up the click is refused with the ToiletSeat subtitle.
            scene.Click(toiletClick.gameObject);
            Assert.Equal("ToiletSeat", scene.Subtitle);
            Engine.Run(0.4f);
            scene.Click(seat.gameObject);
            Assert.False(seat.isOpen);
            // With the seat down, an open door is the remaining refusal; the body staying active
            // shows the player never sat.
            scene.toiletDoor.OpenDoor();
            scene.Click(toiletClick.gameObject);
            Assert.Equal("CloseDoor", scene.Subtitle);
            Assert.True(scene.body.gameObject.activeSelf);

            AudioSource flushSound = Get<AudioSource>(flush, "flushAs");
            scene.Click(flush.gameObject);
            scene.Click(flush.gameObject);
            // Two quick clicks play the flush only once.
            Assert.Single(Engine.Played, p => p.source == flushSound);

            scene.Click(lid.gameObject);
            Assert.False(lid.isOpen);
            // Shutting the lid turns off the toilet's click collider, so the toilet can't be used.
            Assert.False(toilet.toiletClickSphereCollider.enabled);
            Engine.Run(0.4f);
            Assert.Contains(Engine.Played, p => p.source == Get<AudioSource>(lid, "closeAS"));

            scene.Click(wash.gameObject);
            // Washing takes the player's control. The sound is heard by 1.1 s, washedHands is set
            // only after 5.1 s, and the sink ends on layer 0.
            Assert.False(scene.body.enabled);
            Engine.Run(1.1f);
            Assert.Contains(Engine.Played, p => p.source == Get<AudioSource>(wash, "washAs"));
            Assert.False(scene.house.washedHands);
            Engine.Run(4f);
            Assert.True(scene.house.washedHands);
            Assert.True(scene.body.enabled);
            Assert.Equal(0, wash.gameObject.layer);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheShowerIsTakenOnceWithBothDoorsShutAndTheTowelOnlyAfterIt()
        {
            BuildBathroom();
            scene.Click(towel.gameObject);
            Assert.Equal("DidntNeedTowel", scene.Subtitle);
            scene.Click(shower.gameObject);
            Assert.Equal("DidntNeedShower", scene.Subtitle);
            // Before SetCanShower both the towel and the shower refuse with their own subtitles.
            scene.house.SetCanShower();
            scene.toiletDoor.OpenDoor();
            scene.Click(shower.gameObject);
            Assert.Equal("BathroomDoorOpen", scene.Subtitle);
            scene.toiletDoor.CloseDoor();
            showerDoor.OpenDoor();
            scene.Click(shower.gameObject);
            Assert.Equal("ShowerDoorOpen", scene.Subtitle);
            showerDoor.CloseDoor();
            // The doors are checked in turn: the bathroom door, then the shower door.
            Engine.Run(0.6f);

            scene.Click(shower.gameObject);
            Engine.Run(0.6f);
            Assert.True(Get<AudioSource>(shower, "showerAs").isPlaying);
            Assert.True(shower.showered);
            // Showering sets showered, activates the post-shower trigger for Mike and deactivates
            // the shower subtitle trigger.
            Assert.True(scene.house.mikeGoToPostShowerTriggers[0].activeSelf);
            Assert.False(scene.house.triggerShowerSub.activeSelf);
            Engine.Run(6f);
            // 6.6 s after the click the screen is fully black; 1.5 s later the fade canvas is
            // gone.
            Assert.Equal(1f, Get<Image>(scene.ui, "fadeBlackImage").color.a);
            Engine.Run(1.5f);
            Assert.False(Get<GameObject>(scene.ui, "fadeCanvas").activeSelf);
            scene.Click(shower.gameObject);
            // A second shower is refused, so it is taken once.
            Assert.Equal("DidntNeedShower", scene.Subtitle);

            scene.Click(towel.gameObject);
            Engine.Run(0.6f);
            // usedTowel is static; CabinTest resets it for every fact.
            Assert.True(ToiletTowel.usedTowel);
            Assert.Contains(Engine.Played, p => p.source == Get<AudioSource>(towel, "towelAs"));
            Engine.Run(5f);
            scene.Click(towel.gameObject);
            // Single across the whole run: the click after 5 s plays no second towel sound.
            Assert.Single(Engine.Played, p => p.source == Get<AudioSource>(towel, "towelAs"));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
