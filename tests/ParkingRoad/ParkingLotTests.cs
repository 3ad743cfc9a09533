using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests.ParkingRoad
{
    public class ParkingLotTests : GameTest
    {
        // The phones of earlier tests' worlds are gone, as they would be in a fresh player.
        public ParkingLotTests() => UIManager.OpenPhone = null;

        [Fact]
        public void ElevatorRidesDownFloorByFloorThenOpensTheDoorsAndLetsTheBagBeThrown()
        {
            var lot = new ParkingLot();
            var floorText = Get<TMP_Text>(lot.elevator, "floorTMPText");
            var display = Get<Material>(lot.elevator, "displayMaterial");
            var planes = Get<Transform>(lot.elevator, "emissionPlanesTransform");
            bool arrived = false;
            Get<UnityEngine.Events.UnityEvent>(lot.elevator, "OnReachingDestinationFloor").AddListener(() => arrived = lot.doors.gameObject.activeSelf);
            Engine.Step();
            Rigs.Click(lot.player, lot.suitcase.gameObject);
            Engine.Trigger(lot.doorZone.gameObject, lot.suitcase.GetComponent<Collider>());
            Assert.False(lot.player.canThrowItem);

            Engine.Run(0.5f);
            Assert.Equal("3", floorText.text);
            Assert.Equal("Display3", display.GetTexture("_EmissionMap").name);
            Assert.False(lot.doors.gameObject.activeSelf);
            Assert.True(Get<AudioSource>(lot.elevator, "elevatorAudioSource").isPlaying);
            Engine.Run(1f);
            Assert.Equal("2", floorText.text);
            Assert.InRange(planes.localPosition.y, 4f, 5f);
            Engine.Run(1f);
            Assert.Equal("1", floorText.text);
            Assert.True(ParkingLot.Played(Get<AudioSource>(lot.elevator, "elevatorAudioSource"), "Floor1"));

            Assert.True(Engine.RunUntil(() => arrived, 1f));
            Engine.Run(1.1f);
            Assert.True(ParkingLot.Played(Get<AudioSource>(lot.doors, "doorsAudioSource"), "doorOpenSFX"));
            Assert.False(Get<BoxCollider>(lot.elevator, "doorAntiThrowTrigger").enabled);
            Assert.Equal("Throw", Get<TMP_Text>(lot.ui, "controlsText").text);
            float ambience = lot.mixer.Level("AmbienceVolume");
            Assert.True(Engine.RunUntil(() => lot.doors.IsOpen, 2f));
            Assert.Equal(new Vector3(-1f, 0f, 0f), Get<Transform>(lot.doors, "DoorLeft").localPosition);
            Assert.True(lot.mixer.Level("AmbienceVolume") > ambience);

            Engine.Tap(KeyCode.G);
            Assert.Null(lot.player.GetHoldingObject());
            Assert.Null(lot.suitcase.transform.parent);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
