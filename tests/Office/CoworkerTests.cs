/*
 * Checks that a coworker starts the scripted first conversation on the first click, a random one
 * on the next click, and another when a coffee cup hits him, while his monitor steps through two
 * video clips by their lengths. The coworker, his idle-movement rig and his monitor are added in
 * OfficeRig.Build's callback, so the locals captured there are filled before the office starts.
 * During each talk the test checks typing, walking, light and rig state; after each talk it checks
 * they come back.
 */
using System.Collections.Generic;
using Player;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.Video;
using Xunit;
using static PixelCrushers.DialogueSystem.DialogueLua;

namespace Tests.Office
{
    public class CoworkerTests : GameTest
    {
        [Fact]
        public void CoworkerTalksFirstThenAtRandomAndWhenHitWhileHisScreenCyclesItsClips()
        {
            OfficeWorker worker = null;
            VideoPlayer screen = null;
            // The clips last 2 and 3 seconds. The screen should show the first clip right after
            // standing up, the second once 2.1 more seconds have run, and the first again after
            // the 3-second clip has played out.
            var clips = new List<VideoClip> { Engine.CreateAsset<VideoClip>("Spreadsheet", 2f), Engine.CreateAsset<VideoClip>("Email", 3f) };
            var office = OfficeRig.Build(o =>
            {
                worker = OfficeRig.Child<OfficeWorker>(new GameObject("Cubicle").transform, "Coworker");
                var animator = worker.gameObject.AddComponent<Animator>();
                var idle = new IdleMovement { headRigForIdleMovement = worker.gameObject.AddComponent<Rig>(), characterAnimator = animator };
                idle.Head = new GameObject("Head").transform;
                idle.LeftArm = new GameObject("LeftArm").transform;
                idle.RightArm = new GameObject("RightArm").transform;
                // Wire sets each named field by reflection, left to right. The idle movement is a
                // plain object handed in whole, so its rig and animator are the ones the later
                // weight and speed checks read.
                OfficeRig.Wire(worker, ("playerController", o.Player), ("firstPersonController", o.Fpc), ("officeLayoutGameManager", o.Game),
                    ("officeLayoutUIManager", o.Ui), ("phoneNoBatteryUI", Object.FindObjectOfType<PhoneNoBattery>()),
                    ("dialogueCamera", o.DialogueCamera.GetComponent<Camera>()), ("idleMovement", idle));
                // This is a 5-second clip that doesn't play on awake, so the isPlaying checks show
                // the coworker's own code starting and stopping it.
                OfficeRig.Sound(Get<AudioSource>(worker, "typingAudioSource"), 5f);
                var monitor = SceneKit.Make<OfficeWorkerMonitor>("CoworkerScreen");
                OfficeRig.Wire(monitor, ("videoClips", clips));
                screen = Get<VideoPlayer>(monitor, "videoPlayer");
            });
            office.Start();
            office.GetUp();
            Assert.Same(clips[0], screen.clip);
            var typing = Get<AudioSource>(worker, "typingAudioSource");
            Assert.True(typing.isPlaying);

            office.Click(worker.gameObject);
            Assert.Equal("First Conversation at Office", PackageHost.Conversation);
            // The first talk is expected to set OfficeConversations to 8. Later talks land from 9
            // to 12 and from 13 to 16.
            Assert.Equal(8, GetVariable("OfficeConversations").asInt);
            Assert.False(typing.isPlaying);
            Assert.False(office.Fpc.enabled);
            Assert.Equal(0f, worker.GetComponent<Animator>().speed);
            Assert.Equal(OfficeLayoutGameManager.PlayerState.Talking, office.Game.currentPlayerState);
            // After 2.1 seconds the conversation light should be at 0.42, compared to two
            // decimals, and the head rig at full weight. The 2-second first clip has given way to
            // the second by then.
            Engine.Run(2.1f);
            Assert.Equal(0.42f, Get<Light>(worker, "conversationLight").intensity, 2);
            Assert.Equal(1f, worker.GetComponent<Rig>().weight);
            Assert.Same(clips[1], screen.clip);

            // The conversation's end entry calls the coworker back, as the scene's dialogue does.
            PackageHost.EndConversation();
            worker.ExitConversation();
            Assert.True(office.Fpc.enabled);
            Assert.True(typing.isPlaying);
            Assert.False(Get<Light>(worker, "conversationLight").enabled);
            Assert.Equal(OfficeLayoutGameManager.PlayerState.Walking, office.Game.currentPlayerState);
            Engine.Run(0.5f);
            // Half a second after leaving, a second click starts another conversation, whose
            // number is expected anywhere from 9 to 12 inclusive.
            office.Click(worker.gameObject);
            Assert.InRange(GetVariable("OfficeConversations").asInt, 9, 12);
            PackageHost.EndConversation();
            worker.ExitConversation();

            Engine.Run(2.5f);
            Assert.Same(clips[0], screen.clip);
            CoffeeCup cup = null;
            // The cup is cloned from the inactive prefab holder inside a build step, so the clone
            // is live and has the collider used below.
            Engine.Build(() => cup = Object.Instantiate(OfficeRig.CupPrefab()));
            // A cup collision starts the third conversation without a click, numbered from 13 to
            // 16.
            Engine.Collide(worker.gameObject, new Collision(cup.GetComponent<Collider>(), Vector3.forward));
            Assert.InRange(GetVariable("OfficeConversations").asInt, 13, 16);
            Assert.Equal(3, PackageHost.ConversationsStarted.Count);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
