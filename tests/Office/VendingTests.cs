/*
 * Tests the office vending machine. Build adds a VendingMachineManager with a click trigger, a
 * slot and two soda can prefabs to an office rig in the drop mode each test picks, then starts the
 * rig and gets the player up. Clicking the machine opens its conversation on the dialogue camera.
 * The tests then make the dialogue's choice by calling DropSelectedCan and end the conversation
 * themselves. One test follows a can into the slot, takes it, opens it and sips it empty; the
 * other checks that a held cup is locked during the talk and that a floor drop frees the machine
 * later.
 */
using Player;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests.Office
{
    public class VendingTests : GameTest
    {
        OfficeRig office;
        VendingMachineManager vending;
        GameObject machineClick, slot;

        void Build(VendingMachineManager.DropMethods drop)
        {
            office = OfficeRig.Build(o =>
            {
                vending = SceneKit.Make<VendingMachineManager>("VendingMachine");
                machineClick = OfficeRig.Child<VendingMachine>(vending, "MachineClick").gameObject;
                slot = OfficeRig.Child<SlotTrigger>(vending, "Slot").gameObject;
                // Two prefabs, so DropSelectedCan can take index 0 or 1. Each can gets one sip
                // clip and its own MeshFilter.
                var cans = new GameObject[2];
                for (int i = 0; i < 2; i++)
                {
                    var can = OfficeRig.Prefab<SodaPickable>("Soda" + i);
                    OfficeRig.Wire(can, ("sipSounds", new[] { Engine.CreateAsset<AudioClip>("Sip", 1f) }), ("meshFilter", can.gameObject.AddComponent<MeshFilter>()));
                    cans[i] = can.gameObject;
                }
                vending.firstPersonController = o.Fpc;
                vending.dialogueCamera = o.DialogueCamera;
                vending.playerCamera = o.Eyes;
                Set(vending, "dialogueManager", o.Dialogue);
                OfficeRig.Wire(vending, ("dropMethods", drop), ("machineClickTrigger", machineClick), ("sodaCanPrefabs", cans), ("slot", slot.transform));
                // The floor drop test expects the dropped can at exactly this point.
                Get<Transform>(vending, "dropStartLocation").position = new Vector3(3f, 1f, 0f);
            });
            office.Start();
            office.GetUp();
        }

        [Fact]
        public void ChosenSodaSlidesIntoTheSlotIsTakenOpenedAndSippedToTheEnd()
        {
            Build(VendingMachineManager.DropMethods.ToSlot);
            office.Click(machineClick);
            Assert.Equal("Vending Machine Office", PackageHost.Conversation);
            Assert.False(office.Fpc.enabled);
            Assert.True(office.DialogueCamera.activeSelf);
            // The click trigger is off while the machine is in use. It comes back when the can is
            // taken from the slot, or a few seconds after a floor drop.
            Assert.False(machineClick.activeSelf);
            Engine.Run(1f);
            // The view zooms in below 55 during the talk, and the field of view is back at 60 once
            // the conversation ends.
            Assert.True(office.Eyes.fieldOfView < 55f);
            office.NpcName.gameObject.SetActive(true);
            vending.DisableNPCText();
            Assert.False(office.NpcName.gameObject.activeSelf);

            // The dialogue's response drops the chosen can, and the conversation closes.
            vending.DropSelectedCan(1);
            PackageHost.EndConversation();
            Assert.True(office.Fpc.enabled);
            Assert.False(office.DialogueCamera.activeSelf);
            Assert.Equal(60f, office.Eyes.fieldOfView);
            // The slot stays hidden until the can arrives, within 5 seconds, at the slot's exact
            // position. Instantiate adds a suffix to the name, hence StartsWith Soda1.
            Assert.False(slot.activeSelf);
            Assert.True(Engine.RunUntil(() => slot.activeSelf, 5f));
            var can = Object.FindObjectOfType<SodaPickable>();
            Assert.StartsWith("Soda1", can.name);
            Assert.Equal(slot.transform.position, can.transform.position);

            office.Click(slot);
            Assert.Same(can, office.Player.GetHoldingObject());
            Assert.True(machineClick.activeSelf);
            Assert.True(office.Fpc.resetZoomIn);
            Assert.Equal("OpenDrinkThrow", office.Controls);
            // Mouse1 on a closed can only shows OpenFirst; scrolling up opens it.
            Engine.Tap(KeyCode.Mouse1);
            Assert.Equal("OpenFirst", office.Subtitle.text);
            Engine.SetAxis("Mouse ScrollWheel", 1f);
            Engine.Step();
            Assert.True(Get<bool>(can, "isOpen"));
            // Three sips of a little over 4 seconds each use the can up, and a further Mouse1
            // shows DrinkFinished.
            for (int sip = 0; sip < 3; sip++)
            {
                Engine.Tap(KeyCode.Mouse1);
                Assert.True(can.Sipping);
                Engine.Run(4.1f);
            }
            Assert.True(Get<bool>(can, "isConsumed"));
            Engine.Tap(KeyCode.Mouse1);
            Assert.Equal("DrinkFinished", office.Subtitle.text);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TalkingToTheMachineHidesTheHintAndLocksTheHeldItemUntilTheCanDropsToTheFloor()
        {
            Build(VendingMachineManager.DropMethods.ToFloor);
            CoffeeCup cup = null;
            Engine.Build(() => cup = Object.Instantiate(OfficeRig.CupPrefab()));
            office.Player.HoldObject(cup);
            office.Ui.ShowControlsText("Throw");

            // Talking clears the Throw hint, disables the held cup and blocks throwing; ending the
            // conversation restores all three.
            office.Click(machineClick);
            Assert.Equal("", office.Controls);
            Assert.False(cup.enabled);
            Assert.False(office.Player.canThrowItem);
            vending.DropSelectedCan(0);
            PackageHost.EndConversation();
            Assert.Equal("Throw", office.Controls);
            Assert.True(cup.enabled);
            Assert.True(office.Player.canThrowItem);

            // The dropped can appears within 4.2 seconds. The machine becomes clickable again and
            // leaves use within another 4.2 seconds.
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<SodaPickable>() != null, 4.2f));
            Assert.Equal(new Vector3(3f, 1f, 0f), Object.FindObjectOfType<SodaPickable>().transform.position);
            Assert.False(machineClick.activeSelf);
            Assert.True(Engine.RunUntil(() => machineClick.activeSelf, 4.2f));
            Assert.False(vending.inUse);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
