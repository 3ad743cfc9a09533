using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

namespace Tests.CabinDay
{
    public class MikeTests : CabinTest
    {
        static int ConvoIndex(string variable) => DialogueLua.GetVariable(variable).asInt;

        [Fact]
        public void MikeChatsInTheParkedTruckThenCarriesTheCoolerToTheFrontDoorAndIntoTheHouse()
        {
            var scene = CabinDayScene.Build().Start().Park();
            MikeCabin mike = scene.mike;
            Get<Transform>(mike, "waypointTrunk").position = new Vector3(0f, 0f, -5f);
            Get<Transform>(mike, "waypointOutsideMainDoor").position = new Vector3(0f, 0f, 10f);
            Get<Transform>(mike, "waypointPutDownCooler").position = new Vector3(0f, 0f, 15f);
            Transform houseSpot = Get<Transform>(mike, "coolerHouseParent");
            scene.cooler.transform.position = new Vector3(0f, 0.5f, -5.5f);

            // Parked and idle, Mike speaks up after eight seconds.
            Engine.Run(7.5f);
            Assert.Null(PackageHost.Conversation);
            Engine.Run(0.6f);
            Assert.Equal("Mike Cabin Conversations", PackageHost.Conversation);
            Assert.InRange(ConvoIndex("MikeCabinConvoIndex"), 8, 9);
            Assert.Equal(CabinGameManager.PlayerState.TalkingDriving, scene.manager.currentPlayerState);
            Assert.True(scene.ui.inCoversation);
            scene.EndConversation();
            Assert.Equal(CabinGameManager.PlayerState.Driving, scene.manager.currentPlayerState);
            Assert.False(scene.manager.playerTalking);

            // Out of the truck he fetches the cooler from the back and waits with it by the front door.
            Engine.Tap(KeyCode.Space);
            Assert.True(Engine.RunUntil(() => mike.reachedMaindoor, 10f));
            Assert.True(scene.truck.truckBackDoor.doorOpen);
            Assert.True(mike.pickedUpCooler);
            Assert.Same(Get<Transform>(mike, "coolerholdingParent"), scene.cooler.transform.parent);
            Assert.InRange(Vector3.Distance(new Vector3(0f, 0f, 10f), mike.transform.position), 0f, 0.1f);

            // On the porch without the suitcase, he reminds the player of it.
            scene.house.SetStateOnPorch();
            Engine.Step();
            Assert.Equal("Mike Cabin Conversations", PackageHost.Conversation);
            Assert.Equal(12, ConvoIndex("MikeCabinConvoIndex"));
            Assert.False(scene.body.enabled);
            scene.EndConversation();
            Assert.True(scene.body.enabled);

            scene.mainDoor.OpenDoor();
            scene.house.SetStateInside();
            Assert.True(Engine.RunUntil(() => scene.cooler.transform.parent == houseSpot, 10f));
            Assert.Equal(Vector3.zero, scene.cooler.transform.localPosition);
            Engine.Run(0.6f);
            Assert.Equal(22, scene.cooler.miniCoolerItems[0].gameObject.layer);
            Assert.Equal(MikeCabin.State.GotToPlayerCabin, mike.state);
            Assert.Equal(2, PackageHost.ConversationsStarted.Count);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
