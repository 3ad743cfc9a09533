/*
 * Drives the stocked-fridge part of the cabin scene with simulated input and checks how groceries
 * move from the mini cooler into the fridge. BuildKitchen fills the shared fields, starts the
 * scene with the player out of the truck, and places the cooler and Mike, so each test calls it
 * before touching them. The first test runs the full loop: open the cooler, open the fridge door,
 * carry each item across, then wait for the flush, the unlocked toilet and Mike's conversation.
 * The second checks the refusals: an open cooler can't be lifted, a held cooler can't fill the
 * fridge, and a shut fridge leaves the grocery in hand.
 */
using PixelCrushers.DialogueSystem;
using Player;
using UnityEngine;
using Xunit;

namespace Tests.CabinDay
{
    public class KitchenTests : CabinTest
    {
        CabinDayScene scene;
        CabinFridge fridge;
        CabinDoorWithLight fridgeDoor;
        /// <summary>
        /// The interior clickable is built on its own and linked through its cabinFridge field, so
        /// clicks on it reach the same CabinFridge whose slots and counters the tests read.
        /// </summary>
        FridgeClickable fridgeInside;

        /// <summary>Inside, with Mike in the toilet and the cooler in front of the player, the fridge
        /// to the right.</summary>
        void BuildKitchen()
        {
            scene = CabinDayScene.Build(s =>
            {
                fridge = s.Fridge();
                fridgeDoor = fridge.fridgeDoor;
                fridgeInside = SceneKit.Make<FridgeClickable>("FridgeInside");
                Set(fridgeInside, "cabinFridge", fridge);
                // Starting with Mike locked in the toilet gives the first test a state to watch
                // change: the flush and the unlock come after the stocking.
                s.toiletDoor.mikeIsInside = s.toiletDoor.isLocked = true;
            });
            scene.Start().OutOfTruck();
            // The cooler sits 1.2 units ahead at view height and Mike is moved six units aside, so
            // with the mouse centred the view ray meets the cooler.
            scene.cooler.transform.position = new Vector3(0f, 1.6f, 1.2f);
            scene.mike.transform.position = new Vector3(-6f, 0f, 0f);
            CabinDayScene.CenterMouse();
        }

        [Fact]
        public void TheEightGroceriesGoFromTheOpenCoolerToTheirFridgeSlotsAndMikeComesOutOfTheToilet()
        {
            BuildKitchen();
            Engine.Step();
            Assert.Equal("RmbOpen", scene.controls.text);
            // A right-mouse tap opens the cooler, and the half second lets the opening finish
            // before its light, first item and flap sound are checked.
            Engine.Tap(KeyCode.Mouse1);
            Engine.Run(0.5f);
            Assert.True(Get<GameObject>(scene.cooler, "openPointLight").activeSelf);
            Assert.True(scene.cooler.miniCoolerItems[0].gameObject.activeSelf);
            Assert.Contains(Engine.Played, p => p.source == Get<AudioSource>(scene.cooler, "flapAs"));

            // Turning 90 degrees faces the fridge, which the build puts to the player's right.
            scene.Turn(90f);
            scene.Click(fridgeDoor.gameObject, 2.5f);
            Assert.True(fridgeDoor.IsOpen);
            Assert.True(Get<Light>(fridgeDoor, "pointLight").enabled);
            // Each item is clicked with an empty hand, and dropping it on the fridge interior
            // empties the hand again, so the loop carries all of them in order.
            foreach (MiniCoolerItems item in scene.cooler.miniCoolerItems)
            {
                scene.Click(item.gameObject, 1f);
                Assert.Same(item, scene.player.GetHoldingObject());
                scene.Click(fridgeInside.gameObject);
                Assert.Null(scene.player.GetHoldingObject());
            }

            // milkParent is an AudioSource, so one object is both a slot and the sound played on
            // placing milk; items 3 and 7 go to the two milk slots, item 7 at zero local offset.
            AudioSource milkSlot = Get<AudioSource>(fridge, "milkParent");
            Assert.Same(fridge.milkParent2.transform, scene.cooler.miniCoolerItems[3].transform.parent);
            Assert.Same(milkSlot.transform, scene.cooler.miniCoolerItems[7].transform.parent);
            Assert.Equal(Vector3.zero, scene.cooler.miniCoolerItems[7].transform.localPosition);
            Assert.Contains(Engine.Played, p => p.source == milkSlot);
            Assert.True(scene.house.fridgeStocked);
            Assert.False(scene.house.flushAS.isPlaying);
            // The flush starts a little over four seconds after the last item, and about four
            // seconds later the toilet unlocks and Mike heads for the player.
            Engine.Run(4.1f);
            Assert.True(scene.house.flushAS.isPlaying);
            Engine.Run(4f);
            Assert.False(scene.toiletDoor.isLocked);
            Assert.Equal(MikeCabin.State.GotToPlayerCabin, scene.mike.state);

            // He walks up to the player and starts the talk about the stocked fridge.
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 4f));
            Assert.Equal("Mike Cabin Conversations", PackageHost.Conversation);
            Assert.Equal(14, DialogueLua.GetVariable("MikeCabinConvoIndex").asInt);
            Assert.True(scene.manager.playerTalking);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheCoolerIsCarriedOnlyShutAndTheFridgeTakesGroceriesOnlyWithItsDoorOpen()
        {
            BuildKitchen();
            Engine.Step();
            Engine.Tap(KeyCode.Mouse1);
            Engine.Run(0.5f);
            // While the cooler is open a click does not lift it; the subtitle key asks for it to
            // be closed.
            scene.Click(scene.cooler.gameObject, 1.2f);
            Assert.Null(scene.player.GetHoldingObject());
            Assert.Equal("CloseCooler", scene.Subtitle);

            // A second right tap shuts it, and the same click then lifts it.
            Engine.Tap(KeyCode.Mouse1);
            Engine.Run(0.5f);
            scene.Click(scene.cooler.gameObject, 1.2f);
            Assert.Same(scene.cooler, scene.player.GetHoldingObject());
            // While held the cooler is on layer 22; after the throw it is back on layer 0 about a
            // second later.
            Assert.Equal(22, scene.cooler.gameObject.layer);
            Assert.Equal("Throw", scene.controls.text);
            scene.Click(fridgeInside.gameObject);
            Assert.Equal("OpenCoolerFirst", scene.Subtitle);

            // G throws the held cooler and hands it to physics by clearing isKinematic.
            Engine.Tap(KeyCode.G);
            Assert.Null(scene.player.GetHoldingObject());
            Assert.False(scene.cooler.rBody.isKinematic);
            Engine.Run(1.1f);
            Assert.Equal(0, scene.cooler.gameObject.layer);

            // A grocery held up to the shut fridge stays in the hand and is not counted.
            scene.cooler.transform.position = new Vector3(0f, 1.6f, 1.2f);
            // The step lets the moved cooler be under the centred mouse before the right tap opens
            // it again.
            Engine.Step();
            Engine.Tap(KeyCode.Mouse1);
            Engine.Run(0.5f);
            // The fridge door was never opened in this test, so the eggs stand for any grocery
            // offered to a shut fridge.
            MiniCoolerItems eggs = scene.cooler.miniCoolerItems[6];
            scene.Click(eggs.gameObject, 1f);
            scene.Click(fridgeInside.gameObject, 1.5f);
            Assert.Same(eggs, scene.player.GetHoldingObject());
            // itemsInside staying at 0 shows the refused item was not counted toward stocking.
            Assert.Equal(0, Get<int>(fridge, "itemsInside"));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
