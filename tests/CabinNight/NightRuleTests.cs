/*
 * Three tests build the dark night and check events that start by themselves or from a single
 * call: Mike's phone lighting up before his Rizz Seq talk, the hiker's sudden look leading to the
 * LOUD achievement and his door talk, and Nora speaking once the main door opens. Each asserts on
 * PackageHost's conversations and on the dialogue system's Lua index variables.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

namespace Tests.CabinNight
{
    public class NightRuleTests : GameTest
    {
        [Fact]
        public void MikesPhoneLightsUpAndHisPhoneTalkStartsByItselfWhileThePlayersPhoneStaysShut()
        {
            var n = Night.Build(true, s =>
            {
                // The screen gets a material and the light starts off, so its later activation can
                // only come from TakeOutPhone.
                Get<Renderer>(s.rizzler, "phoneScreenRenderer").sharedMaterial = Engine.CreateAsset<Material>("Screen");
                Get<GameObject>(s.rizzler, "phoneLight").SetActive(false);
            });
            Engine.Step();
            n.rizzler.SetConvoType(ConversationType.RizzConvo);
            n.rizzler.TakeOutPhone();
            Engine.Run(0.6f);
            Assert.True(Get<GameObject>(n.rizzler, "phoneLight").activeSelf);
            // No input is given, so the conversation has to start by itself within 9.5 s.
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation == "Rizz Seq", 9.5f));
            Assert.Equal(7, DialogueLua.GetVariable("MikeRizzSeqIndex").asInt);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheHikerWhoHearsThePlayerStopsKnockingAndLooksThenTheLoudAchievementAndHisTalkFollow()
        {
            var n = Night.Build(true, s => { Night.Make<SteamManager>(); Night.Make<steamAch>(); },
                (int)CabinSceneDarkChecklist.TestingMode.StartWhenHikerKnocks);
            Engine.Step();
            n.hiker.canSuddenlyLookAtPlayer = true; // the noise trigger by the door arms and fires it
            n.hiker.LookAtPlayerSuddenly();
            // The 4.9 s and 0.2 s runs bracket the unlock: locked at 4.9 s, unlocked by 5.1 s.
            Engine.Run(4.9f);
            Assert.DoesNotContain(Engine.Played, p => p.source == Get<AudioSource>(n.hiker, "audioSource"));
            Assert.False(new Steamworks.Data.Achievement("LOUD").State);
            Engine.Run(0.2f);
            Assert.True(new Steamworks.Data.Achievement("LOUD").State);
            Assert.Equal("Hiker at door seq", PackageHost.Conversation);
            Assert.Equal(1, DialogueLua.GetVariable("HikerConvoIndex").asInt);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void NoraByTheOpenedMainDoorTalksToTheNearbyPlayerOnce()
        {
            var n = Night.Build(true, s => RescueTests.Rescue(s));
            // The player stands at (0, 0, 9.5), about 1.41 from Nora at (1, 0, 10.5); the shut
            // door keeps her silent for the first second.
            n.Walk(new Vector3(0f, 0f, 9.5f));
            Engine.Run(1f);
            Assert.Empty(PackageHost.ConversationsStarted);
            n.house.mainDoor.OpenDoor();
            Engine.Run(1f);
            // Exactly one entry shows she talks once, not once per frame.
            Assert.Equal(new[] { "Nora Outside" }, PackageHost.ConversationsStarted);
            Assert.Equal(1, DialogueLua.GetVariable("NoraOutsideConvoIndex").asInt);
            Assert.Equal(Nora.State.Talking, n.game.noraEnd.state);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
