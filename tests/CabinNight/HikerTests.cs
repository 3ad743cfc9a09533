/*
 * Tests the hiker's visit, starting from the testing mode in which he knocks. He rings the
 * doorbell, knocks once the player reaches the staircase, and talks at the door. He then kicks the
 * cellar door and finally screams and runs off. Sounded turns a clip array, named by field, into a
 * wait condition for RunUntil.
 */
using System;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

namespace Tests.CabinNight
{
    public class HikerTests : GameTest
    {
        const int HikerKnocks = (int)CabinSceneDarkChecklist.TestingMode.StartWhenHikerKnocks;

        /// <summary>
        /// The clip array is read once by field name. The returned check is true as soon as any
        /// played sound used one of those clips.
        /// </summary>
        static Func<bool> Sounded(HikerCabinController hiker, string sounds)
        {
            AudioClip[] clips = Get<AudioClip[]>(hiker, sounds);
            return () => Engine.Played.Exists(p => Array.IndexOf(clips, p.clip) >= 0);
        }

        [Fact]
        public void TheHikerRingsKnocksTalksThrowsATantrumAtTheCellarDoorThenScreamsAndRuns()
        {
            var n = Night.Build(true, s => { }, HikerKnocks);
            HikerCabinController hiker = n.hiker;
            Assert.True(Engine.RunUntil(Sounded(hiker, "doorBellSounds"), 7f));
            hiker.SetPlayerHasReachedStaircase(true); // the staircase trigger
            Assert.True(Engine.RunUntil(Sounded(hiker, "doorKnockSounds"), 7f));

            // The player answers at the door.
            Rigs.Click(n.player, Get<TriggerActionOnInteract>(hiker, "hikerConvoTriggerOnDoor").gameObject);
            Assert.Equal("Hiker at door seq", PackageHost.Conversation);
            Assert.Equal(1, DialogueLua.GetVariable("HikerConvoIndex").asInt);
            Assert.True(n.ui.dialogueCamera.activeSelf);
            // The sound count is taken as the door talk starts; seven seconds later it is
            // unchanged, so no sound played during the talk.
            int doorSounds = Engine.Played.Count;
            Engine.Run(7f);
            Assert.Equal(doorSounds, Engine.Played.Count);

            // Turned away, he walks off to kick the cellar door until it is opened on him.
            PackageHost.EndConversation();
            hiker.EndConvo(); // the talk's end event
            hiker.GoToCellarDoorThenDoATantrum(); // and its sequence
            Assert.True(Engine.RunUntil(Sounded(hiker, "cellarDoorKickSounds"), 10f));
            // At the kick, he stands exactly on the cellar-door walk point.
            Assert.Equal(Get<Transform>(hiker, "hikerCellarDoorWalkPoint").position, hiker.transform.position);
            hiker.PlayCellarDoorOpenSFX();
            Assert.True(Engine.RunUntil(Sounded(hiker, "cellarDoorSFX"), 1f));

            hiker.ScreamAndRunAway();
            Assert.Contains(Engine.Played, p => p.clip == Get<AudioClip>(hiker, "screamSFX"));
            Transform away = Get<Transform>(hiker, "hikerScreamRunAwayPoint");
            // He has to get within 0.1 units of the run-away point within ten seconds.
            Assert.True(Engine.RunUntil(() => Vector3.Distance(hiker.transform.position, away.position) <= 0.1f, 10f));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
