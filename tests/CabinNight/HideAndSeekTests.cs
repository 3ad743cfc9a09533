using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

namespace Tests.CabinNight
{
    public class HideAndSeekTests : GameTest
    {
        /// <summary>Mike after the meal, with his walk points laid out from the bedroom to the basement.</summary>
        internal static MikePostEating Mike(Night n)
        {
            var mike = n.Walker<MikePostEating>(new Vector3(0f, 0f, 8f));
            Set(mike, "jumpscareWaypoint1", Night.Point(0f, 5f));
            mike.huhClips = new[] { Engine.CreateAsset<AudioClip>("huh", 1f) };
            mike.waypointBedroomWindow = Night.Point(1f, 2f);
            mike.waypointBasementDoor = Night.Point(20f, 0f);
            mike.waypointWalkToBasement1 = Night.Point(20f, 0.8f);
            mike.waypointWalkToBasement2 = Night.Point(20f, 1.6f);
            mike.waypointWalkToBasement3 = Night.Point(20.8f, 1.6f);
            mike.waypointWalkToBasement4 = Night.Point(20.8f, 0.8f);
            mike.waitTimePoint3 = 1f;
            n.game.mikePostEating = mike;
            n.house.mikeBedroomDoor = Night.Make<CabinDoor>("MikeBedroomDoor");
            n.house.cabinFridge = Night.Make<CabinFridge>();
            n.house.cabinFridge.fridgeDoor = Night.Make<CabinDoorWithLight>();
            return mike;
        }

        /// <summary>The hideout under the basement stairs, its door next to the basement door.</summary>
        internal static UnderStairsDoor Hideout(Night n)
        {
            var door = Night.Make<UnderStairsDoor>("UnderStairsDoor");
            door.cabinGameManager = n.game;
            door.basementDoor = Night.Make<CabinDoor>("BasementDoor");
            n.house.understairsDoor = door;
            return door;
        }

        [Fact]
        public void MikeJumpscaresCountsAndFindsThePlayerHiddenUnderTheStairs()
        {
            MikePostEating mike = null;
            UnderStairsDoor hideout = null;
            var n = Night.Build(false, s => { mike = Mike(s); hideout = Hideout(s); });
            Engine.Step();

            // The bedroom watch of the house starts Mike's jumpscare run at the player.
            mike.StartJumpscare();
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 5f));
            Assert.True(Vector3.Distance(mike.transform.position, n.player.transform.position) <= 1f);
            Assert.Equal(3, DialogueLua.GetVariable("HideSeekConvoIndex").asInt);
            Assert.Equal(1, PlayerPrefs.GetInt("HideAndSeek"));

            // The "Hide n Seek" talk sends Mike to count at the window and arms the hiding spots.
            Engine.Run(3f);
            PackageHost.EndConversation();
            mike.GoToBedroomWindow();
            n.house.SetHidingTriggers();
            n.game.ConvoOverPostEating();
            Assert.True(Engine.RunUntil(() => mike.state == MikePostEating.State.Counting, 5f));

            // The player opens the hideout, steps in and shuts the door on themselves.
            n.Walk(new Vector3(10f, 0f, 0f));
            Rigs.Click(n.player, hideout.gameObject);
            Engine.Run(0.6f);
            hideout.SetPlayerInside(true);
            Rigs.Click(n.player, hideout.gameObject);
            Engine.Run(0.6f);
            Assert.True(hideout.playerHidingInside);
            Assert.True(n.ui.micUI.activeSelf);
            Assert.StartsWith("doorFade", hideout.doorMeshRenderer.material.name);
            Assert.Equal(-18f, Night.Ambience);

            // Mike comes down to the basement and searches; at the second point he knocks and talks.
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 15f));
            Assert.True(mike.startedSeeking);
            Assert.Equal(5, DialogueLua.GetVariable("HideSeekConvoIndex").asInt);
            mike.StartKnockConvotimer(); // the knock talk's sequence gives it four seconds

            // Past the last point he finds the player and opens the hideout.
            Assert.True(Engine.RunUntil(() => PackageHost.ConversationsStarted.Count == 3, 20f));
            Assert.Equal(6, DialogueLua.GetVariable("HideSeekConvoIndex").asInt);
            Assert.Equal(true, Night.Lua("CloseToPlayerHiding"));
            Assert.True(hideout.IsOpen);
            Assert.False(n.ui.micUI.activeSelf);
            Assert.Equal(CabinGameManager.PlayerState.Talking, n.game.currentPlayerState);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
