/*
 * Follows Mike through the cabin day: chatting in the parked truck, carrying the cooler to the
 * front door and inside, tour one-liners room by room, and the TV, couch and fishing steps. Each
 * test builds a scene, moves Mike's waypoints to fixed spots mostly along the z axis so walks stay
 * short, then runs frames until a state or conversation appears. InTheHouse sets four done flags
 * so the earlier talks stay quiet and the later behaviour can start at once. Conversations are
 * identified by the name PackageHost records and by a Lua index read through ConvoIndex.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

namespace Tests.CabinDay
{
    public class MikeTests : CabinTest
    {
        /// <summary>
        /// Reads a Dialogue System Lua variable as an integer, the value the tests use to tell one
        /// part of a conversation from another.
        /// </summary>
        static int ConvoIndex(string variable) => DialogueLua.GetVariable(variable).asInt;

        [Fact]
        public void MikeChatsInTheParkedTruckThenCarriesTheCoolerToTheFrontDoorAndIntoTheHouse()
        {
            var scene = CabinDayScene.Build().Start().Park();
            MikeCabin mike = scene.mike;
            // Trunk, front door and cooler drop point lie on one line at z -5, 10 and 15, with the
            // cooler half a unit beyond the trunk point.
            Get<Transform>(mike, "waypointTrunk").position = new Vector3(0f, 0f, -5f);
            Get<Transform>(mike, "waypointOutsideMainDoor").position = new Vector3(0f, 0f, 10f);
            Get<Transform>(mike, "waypointPutDownCooler").position = new Vector3(0f, 0f, 15f);
            Transform houseSpot = Get<Transform>(mike, "coolerHouseParent");
            scene.cooler.transform.position = new Vector3(0f, 0.5f, -5.5f);

            // Parked and idle, Mike speaks up after eight seconds.
            Engine.Run(7.5f);
            // 7.5 seconds is not enough; 0.6 more crosses the eight-second mark.
            Assert.Null(PackageHost.Conversation);
            Engine.Run(0.6f);
            Assert.Equal("Mike Cabin Conversations", PackageHost.Conversation);
            // Either 8 or 9 is accepted as the start index.
            Assert.InRange(ConvoIndex("MikeCabinConvoIndex"), 8, 9);
            Assert.Equal(CabinGameManager.PlayerState.TalkingDriving, scene.manager.currentPlayerState);
            Assert.True(scene.ui.inCoversation);
            // Ending the talk takes the state from TalkingDriving back to Driving.
            scene.EndConversation();
            Assert.Equal(CabinGameManager.PlayerState.Driving, scene.manager.currentPlayerState);
            Assert.False(scene.manager.playerTalking);

            // Out of the truck he fetches the cooler from the back and waits with it by the front door.
            Engine.Tap(KeyCode.Space);
            // Space gets the player out; within ten seconds Mike opens the truck's back door,
            // takes the cooler onto his holding parent and stops within 0.1 of the front-door
            // waypoint.
            Assert.True(Engine.RunUntil(() => mike.reachedMaindoor, 10f));
            Assert.True(scene.truck.truckBackDoor.doorOpen);
            Assert.True(mike.pickedUpCooler);
            Assert.Same(Get<Transform>(mike, "coolerholdingParent"), scene.cooler.transform.parent);
            Assert.InRange(Vector3.Distance(new Vector3(0f, 0f, 10f), mike.transform.position), 0f, 0.1f);

            // On the porch without the suitcase, he reminds the player of it.
            scene.house.SetStateOnPorch();
            // One step in the porch state starts the reminder at index 12, and the player body
            // stays disabled until it ends.
            Engine.Step();
            Assert.Equal("Mike Cabin Conversations", PackageHost.Conversation);
            Assert.Equal(12, ConvoIndex("MikeCabinConvoIndex"));
            Assert.False(scene.body.enabled);
            scene.EndConversation();
            Assert.True(scene.body.enabled);

            // Opening the door and going inside lets Mike carry on until the cooler is parented to
            // coolerHouseParent at zero local offset.
            scene.mainDoor.OpenDoor();
            scene.house.SetStateInside();
            Assert.True(Engine.RunUntil(() => scene.cooler.transform.parent == houseSpot, 10f));
            Assert.Equal(Vector3.zero, scene.cooler.transform.localPosition);
            // 0.6 s later the cooler's items are on layer 22, and only the truck chat and porch
            // reminder have started, two in all.
            Engine.Run(0.6f);
            Assert.Equal(22, scene.cooler.miniCoolerItems[0].gameObject.layer);
            Assert.Equal(MikeCabin.State.GotToPlayerCabin, mike.state);
            Assert.Equal(2, PackageHost.ConversationsStarted.Count);
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>Mike after his first talks in the house (fridge, toilet), following the player.</summary>
        static CabinDayScene InTheHouse(System.Action<CabinDayScene> more = null)
        {
            var scene = CabinDayScene.Build(more).Start().OutOfTruck();
            // These four flags mark the suitcase, fridge and toilet talks as done and the truck as
            // left, so none of them starts in these tests.
            foreach (string talk in new[] { "suitcaseDialogueDone", "stockFridgeConversationDone", "postWashroomDialogueDone", "leftTruck" })
                Set(scene.mike, talk, true);
            scene.mike.transform.position = new Vector3(1f, 0f, 0f);
            return scene;
        }

        [Fact]
        public void OnTheTourMikeSaysARoomsLineOnceWhenHeAndThePlayerAreBothInIt()
        {
            var scene = InTheHouse();
            // Touring, with both positions set to LivingRoom, starts the first one-liner within a
            // second.
            scene.house.SetTouring(true);
            scene.mike.GoToHarper();
            scene.house.SetPlayerPostion((int)CabinHouseManager.PositionCabin.LivingRoom);
            scene.house.SetMikePosition((int)CabinHouseManager.PositionCabin.LivingRoom);
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 1f));
            Assert.Equal("Mike Tour One Liners", PackageHost.Conversation);
            Assert.Equal(1, ConvoIndex("MikeTourIndex"));
            scene.EndConversation();
            // After the talk Mike is sent on again by hand.
            scene.mike.GoToHarper(); // as the one-liner's last entry sends him on

            // Half a second more in the same room gives no repeat, and the player alone in the
            // kitchen gives nothing; only with Mike there too does the second line start, at index
            // 2.
            Engine.Run(0.5f);
            Assert.Null(PackageHost.Conversation);
            scene.house.SetPlayerPostion((int)CabinHouseManager.PositionCabin.Kitchen);
            Engine.Run(0.5f);
            Assert.Null(PackageHost.Conversation);
            scene.house.SetMikePosition((int)CabinHouseManager.PositionCabin.Kitchen);
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 1f));
            Assert.Equal(2, ConvoIndex("MikeTourIndex"));
            // Both rooms' done flags end up set.
            Assert.True(scene.house.livingRoomDialogueDone && scene.house.kitchenDialogueDone);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AfterTheTourMikeWatchesTVOnTheCouchAndAfterTheShowerLeadsToFishing()
        {
            InteractableTV tv = null;
            // The TV, couch and waypoints are spread apart; the rod is hidden so its return can be
            // checked.
            var scene = InTheHouse(s => tv = s.LivingRoomTV());
            MikeCabin mike = scene.mike;
            Get<Transform>(mike, "waypointTv").position = new Vector3(0f, 0f, 4f);
            Get<Transform>(mike, "waypointCouch").position = new Vector3(3f, 0f, 4f);
            Get<Transform>(mike, "couchSittingPoint").position = new Vector3(3f, 0.5f, 5f);
            Get<Transform>(mike, "waypointOutsideBackDoor").position = new Vector3(0f, 0f, 12f);
            Get<Transform>(mike, "waypointPostPee").position = new Vector3(0f, 0f, 6f);
            mike.fishingRod.SetActive(false);
            bool sat = false;
            // The sit event marks the end of the walk to the couch.
            mike.OnMikeSitOnCouchAfterHostLeaves += () => sat = true;

            mike.GoToTv();
            // Mike turns the TV on himself within five seconds.
            Assert.True(Engine.RunUntil(() => Get<bool>(tv, "isTurnedOn"), 5f));
            Assert.True(Get<MeshRenderer>(tv, "meshRenderer").enabled);
            Assert.True(Engine.RunUntil(() => sat, 5f));
            Assert.Equal(new Vector3(3f, 0.5f, 5f), mike.transform.position);
            // Clicking the seated Mike starts the host's conversation at index 4.
            scene.Click(mike.gameObject);
            Assert.Equal("Creepy Man Nodes", PackageHost.Conversation);
            Assert.Equal(4, ConvoIndex("HostPostJumpscareIndex"));
            scene.EndConversation();

            // This sets the Fishing player pref to 1, shows the rod and turns the TV off.
            mike.GoToPostShowerPoint(); // as the post-shower trigger does
            Assert.Equal(1, PlayerPrefs.GetInt("Fishing"));
            Assert.True(mike.fishingRod.activeSelf);
            Assert.False(Get<bool>(tv, "isTurnedOn"));
            Assert.True(Engine.RunUntil(() => mike.state == MikeCabin.State.AtAfterShowerPoint, 5f));
            // Once he is at the point nothing starts until the player comes; moving the body to z
            // 5 starts the fishing talk on the next frame.
            Engine.Run(0.5f);
            Assert.Null(PackageHost.Conversation);
            scene.body.transform.position = new Vector3(0f, 0f, 5f);
            Engine.Step();
            Assert.Equal("Mike Fishing Conversation", PackageHost.Conversation);
            Assert.Equal(1, ConvoIndex("FishingConvoIndex"));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
