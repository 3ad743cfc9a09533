using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Tests.CabinNight
{
    public class HostHuntTests : GameTest
    {
        /// <summary>
        /// The host of the night's end, off until the night sends him, with his way through the house:
        /// the main door ahead of the player, the back door to the side, the basement below.
        /// </summary>
        internal static HostEndGame Host(Night n)
        {
            var host = n.Walker<HostEndGame>(new Vector3(0f, 0f, 14f));
            host.huhClips = host.hammerHitClips = new[] { Engine.CreateAsset<AudioClip>("hit", 0.5f) };
            foreach (string sounds in new[] { "doorBellSounds", "doorBellSingleSounds", "creakClips" })
                Set(host, sounds, new[] { Engine.CreateAsset<AudioClip>(sounds, 1f) });
            Set(host, "openBlinds", Night.Make<openBlinds>());
            host.waypointMainDoor = Night.Point(0f, 10f);
            host.waypointInFrontMainDoor = Night.Point(0f, 8f);
            host.waypointHitDoor = Night.Point(6f, 2f);
            host.waypointBasementLookAround4 = Night.Point(0f, -6f, -3f);
            host.waypointHiddenRoom = Night.Point(0f, -9f, -3f);
            host.gameObject.SetActive(false);

            n.game.hostEndGame = n.death.hostEndGame = host;
            n.game.hostConvoTrigger = Night.Make<BoxCollider>("HostTalkTrigger");
            n.game.hostConvoTrigger.gameObject.SetActive(false);
            var talk = n.game.hostConvoTrigger.gameObject.AddComponent<OnInteractableClicked>();
            var clicked = new UnityEvent();
            clicked.AddListener(n.game.HostEndTalks); // the trigger's click event, as the scene wires it
            Set(talk, "OnClicked", clicked);
            n.game.subUnsafeDoorTrigger = Night.Make<BoxCollider>("UnsafeDoorTrigger");
            n.game.noraEnd = Night.Make<Nora>();
            n.game.noraEnd.cabinGameManager = n.game;
            n.game.noraEnd.gameObject.SetActive(false);
            n.game.mikeEnd = Night.Make<MikeEndGame>();
            n.game.mikeEnd.gameObject.SetActive(false);
            n.game.cabinDarkHiddenDoor = Night.Make<CabinDarkHiddenDoor>();
            n.game.basementHiddenDoor = Night.Make<CabinDoor>("BasementHiddenDoor");
            n.game.stoolScript = Night.Make<Stool>();
            n.game.stoolScript.enabled = false;
            n.game.atticDoor = Night.Make<AtticDoor>();
            n.house.closetDoor1 = Night.Make<CabinClosetDoor>("ClosetDoor1");
            n.house.closetDoor2 = Night.Make<CabinClosetDoor>("ClosetDoor2");
            n.house.closetDoor1.otherCloset = n.house.closetDoor2;
            n.house.closetDoor2.otherCloset = n.house.closetDoor1;
            n.house.closetDoor1.cabinGameManager = n.house.closetDoor2.cabinGameManager = n.game;
            n.house.upstairsBedroomDoor = n.house.closetDoor1.bedroomDoor = n.house.closetDoor2.bedroomDoor = n.bedroomDoor;
            n.house.backDoor = Night.Make<CabinDoor>("BackDoor");
            n.house.mainDoor = Night.Make<CabinDoor>("MainDoor");
            return host;
        }

        [Fact]
        public void TheHostTalksFromTheMainDoorToThePlayerThenHammersAtTheBackDoorAndSeesThePlayerOutside()
        {
            HostEndGame host = null;
            var n = Night.Build(true, s => host = Host(s));
            Engine.Step();

            // When the hiker has fled the night's sequence sends the host to the main door.
            host.gameObject.SetActive(true);
            host.GoToMainDoor();
            Assert.True(Engine.RunUntil(() => host.state == HostEndGame.State.AtMainDoor, 10f));
            Assert.Equal(1, PlayerPrefs.GetInt("Rick"));

            // The player speaks to him through the door.
            Rigs.Click(n.player, n.game.hostConvoTrigger.gameObject);
            Assert.Equal("Rick at Door", PackageHost.Conversation);
            Assert.Equal(5, DialogueLua.GetVariable("HostEndConvoIndex").asInt);

            // Each talk's end moves him on (the talk's end events); where he stops he talks again.
            Talked(n);
            host.GoToInfrontMainDoor();
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 5f));
            Assert.Equal(1, DialogueLua.GetVariable("HostEndConvoIndex").asInt);
            Talked(n);
            host.GoToPlayer();
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 20f));
            Assert.Equal(2, DialogueLua.GetVariable("HostEndConvoIndex").asInt);
            Assert.True(Vector3.Distance(host.transform.position, n.player.transform.position) <= 1f);
            Talked(n);

            // He runs off to hammer the back door; the player he sees out in the backyard is hunted.
            host.RunToDoor();
            Assert.True(Engine.RunUntil(() => host.state == HostEndGame.State.AtDoorHitting, 10f));
            Assert.Equal(5f, Night.Volume("FootstepsVolume"));
            n.position.PlayerEnterArea(24); // the backyard trigger
            Engine.Step();
            Assert.Equal(HostEndGame.State.Haunting, host.state);
            Assert.True(n.death.hostIsHaunting);
            Assert.Empty(Engine.Exceptions);
        }

        internal static void Talked(Night n)
        {
            PackageHost.EndConversation();
            n.game.ConvoOverEndGame(); // the talk's end event
        }
    }
}
