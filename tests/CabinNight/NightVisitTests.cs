using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

namespace Tests.CabinNight
{
    public class NightVisitTests : GameTest
    {
        [Fact]
        public void MikeKnocksAtNightTalksOnceTheDoorOpensAndDrivesOffBeforeTheHikerComes()
        {
            var n = Night.Build(true, s => { });
            Engine.Run(8.5f);
            AudioClip knock = Get<AudioClip>(n.rizzler, "doorKnockSFX");
            Assert.Contains(Engine.Played, p => p.clip == knock);
            Assert.Equal(1, PlayerPrefs.GetInt("Midnight"));

            // The player opens the bedroom door: Mike stops knocking and talks once he is lit.
            Rigs.Click(n.player, n.bedroomDoor.gameObject);
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 3f));
            Assert.Equal("Rizz Seq", PackageHost.Conversation);
            Assert.Equal(1, DialogueLua.GetVariable("MikeRizzSeqIndex").asInt);
            Assert.True(n.ui.dialogueCamera.activeSelf);
            int knocks = Engine.Played.FindAll(p => p.clip == knock).Count;
            PackageHost.EndConversation();
            n.rizzler.EndConvoSetMikeInteractable(); // the talk's end event
            Assert.False(n.ui.dialogueCamera.activeSelf);
            Engine.Run(10f);
            Assert.Equal(knocks, Engine.Played.FindAll(p => p.clip == knock).Count);

            // Last of the night's talks: he leaves for the truck; once he sits in it the night fades
            // to the hiker at the door.
            n.rizzler.GoToTruck();
            Assert.True(Engine.RunUntil(() => !n.rizzler.gameObject.activeSelf, 20f));
            Assert.True(Engine.RunUntil(() => n.hiker.gameObject.activeSelf, 5f));
            Assert.Equal(SequenceType.HikerSequence, n.game.CurrentSequence);
            Assert.Equal(1, PlayerPrefs.GetInt("SomeoneAtDoor"));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
