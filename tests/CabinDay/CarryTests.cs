/*
 * Checks the suitcase: taking it from the truck, carrying it in and dropping it, and the subtitles
 * about going in without it or leaving it behind. Both facts build the base scene with nothing
 * added and put the player on foot. They then raise trigger events on the suitcase's own zone
 * colliders directly instead of moving it there.
 */
using UnityEngine;
using Xunit;

namespace Tests.CabinDay
{
    public class CarryTests : CabinTest
    {
        [Fact]
        public void TheSuitcaseIsTakenFromTheTruckCarriedInsideAndPutDown()
        {
            var scene = CabinDayScene.Build().Start().OutOfTruck();
            CabinSuitcase suitcase = scene.suitcase;
            // Entering the truck zone sets inTruck; the exit below clears it.
            Engine.Trigger(suitcase.gameObject, suitcase.truckCollider.GetComponent<Collider>());
            Assert.True(suitcase.inTruck);

            scene.Click(suitcase.gameObject);
            Assert.Same(suitcase, scene.player.GetHoldingObject());
            Assert.True(suitcase.pickedUpOnce);
            // While held, the suitcase sits on layer 22, which the player's interactable mask
            // includes, and its body is kinematic.
            Assert.Equal(22, suitcase.gameObject.layer);
            Assert.True(suitcase.rBody.isKinematic);
            Engine.Trigger(suitcase.gameObject, suitcase.truckCollider.GetComponent<Collider>(), "Exit");
            Assert.False(suitcase.inTruck);

            // Through the open front door for the first time, the suitcase in hand: no reminder, and
            // Mike carries the cooler in after the player.
            scene.mainDoor.OpenDoor();
            // The order matters: the door is opened, the player is on the porch, then the suitcase
            // enters and the player enters.
            scene.house.SetStateOnPorch();
            Engine.Trigger(suitcase.gameObject, suitcase.insideCollider.GetComponent<Collider>());
            scene.house.SetStateInside();
            Assert.True(suitcase.isInside);
            Assert.Equal(MikeCabin.State.PutDownCooler, scene.mike.state);
            Assert.NotEqual("ForgotBag", scene.Subtitle);

            // G drops the suitcase. It is unparented and non-kinematic at once, stays on layer 22,
            // and goes back to layer 0 after 1.1 s.
            Engine.Tap(KeyCode.G);
            Assert.Null(scene.player.GetHoldingObject());
            Assert.Null(suitcase.transform.parent);
            Assert.False(suitcase.rBody.isKinematic);
            Assert.Equal(22, suitcase.gameObject.layer);
            Engine.Run(1.1f);
            Assert.Equal(0, suitcase.gameObject.layer);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void GoingInWithoutTheSuitcaseRemindsThePlayerOfIt()
        {
            var scene = CabinDayScene.Build().Start().OutOfTruck();
            // With the main door shut, entering gives no subtitle; after it is opened, entering
            // without the suitcase gives ForgotBag.
            scene.house.SetStateInside();
            Assert.Equal("", scene.Subtitle);
            scene.mainDoor.OpenDoor();
            scene.house.SetStateInside();
            Assert.Equal("ForgotBag", scene.Subtitle);

            // Once it is inside, leaving it there is remarked upon (LeftSuitcase, called as the scene does).
            Engine.Trigger(scene.suitcase.gameObject, scene.suitcase.insideCollider.GetComponent<Collider>());
            scene.suitcase.LeftSuitcase();
            Assert.Equal("LeftSuitcase", scene.Subtitle);
            Engine.Trigger(scene.suitcase.gameObject, scene.suitcase.outsideCollider.GetComponent<Collider>());
            Assert.False(scene.suitcase.isInside);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
