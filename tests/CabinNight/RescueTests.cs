using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

namespace Tests.CabinNight
{
    public class RescueTests : GameTest
    {
        /// <summary>Mike and Nora outside the main door, ahead of the player, and the epilogue after the night.</summary>
        internal static MikeEndGame Rescue(Night n)
        {
            var mike = Night.Make<MikeEndGame>(new Vector3(0f, 0f, 10f));
            mike.cabinGameManager = n.game;
            mike.shoutClips = new[] { Engine.CreateAsset<AudioClip>("shout", 1f) };
            Set(mike, "doorBellSingleSounds", new[] { Engine.CreateAsset<AudioClip>("bell", 1f) });
            mike.doorLookAtPoint = Night.Point(0f, 9.5f, 1.6f);
            n.game.mikeEnd = mike;
            n.game.noraEnd = Night.Make<Nora>(new Vector3(1f, 0f, 10.5f));
            n.game.noraEnd.cabinGameManager = n.game;
            n.house.mainDoor = Night.Make<CabinDoor>("MainDoor");
            var epilogue = n.ui.epilogueUIManager = Night.Make<EpilogueUIManager>();
            var texts = Night.Make<YellowIntroManager>("EpilogueTexts");
            Set(texts, "inputManager", n.input);
            texts.gameObject.SetActive(false);
            Set(epilogue, "yellowIntroManager", texts);
            return mike;
        }

        [Fact]
        public void MikeShoutsRingsAndBreaksTheMainDoorOnceThePlayerLooksAtItWhichEndsTheNight()
        {
            MikeEndGame mike = null;
            var n = Night.Build(true, s => mike = Rescue(s));
            n.Turn(180f);

            // The host's leaving sequence starts Mike shouting and ringing at the main door.
            mike.StartShouting();
            mike.StartRingingBell();
            Assert.Contains(Engine.Played, p => p.source == mike.shoutAS);
            Assert.True(Engine.RunUntil(() => Engine.Played.Exists(p => p.source == mike.doorBellAS), 11f));

            // The player opens the main door: the bell stops.
            n.house.mainDoor.OpenDoor(true);
            int rings = Engine.Played.Count(p => p.source == mike.doorBellAS);
            Engine.Run(11f);
            Assert.Equal(rings, Engine.Played.Count(p => p.source == mike.doorBellAS));

            // Down by the door (the trigger there), he starts hitting it, and breaks it when seen.
            mike.StartBreakingDoor();
            mike.CanBreakDoor();
            Assert.True(mike.doorAnimator.GetBool("Hit"));
            mike.doorAnimator.ResetTrigger("Hit");
            Engine.Run(3.1f);
            Assert.True(mike.doorAnimator.GetBool("Hit"));
            Assert.False(mike.brokeDoor);
            n.Turn(180f);
            Assert.True(mike.brokeDoor);
            Assert.True(mike.animator.GetBool("BreakDoor"));

            // The night fades out over everything and the epilogue begins.
            Engine.Run(4.5f);
            Assert.Equal(1f, Get<UnityEngine.UI.Image>(n.ui, "fadeBlackImage2").color.a);
            Assert.False(n.player.firstPersonController.enabled);
            Assert.True(Get<YellowIntroManager>(n.ui.epilogueUIManager, "yellowIntroManager").gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
