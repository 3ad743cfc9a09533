/*
 * Tests the lock box by the front door: entering its close-up view, sliding the cover, setting
 * four dials, pulling the opener and taking the key that unlocks the main door. BuildParked wires
 * the box to the scene's manager, player, UI and door, builds its parts as small box colliders
 * around one point, and parks the truck, since the box only answers while parked. Dial and
 * SlideCover turn clicks and drags on those parts into input frames. The last test calls the light
 * fade directly to check where it starts from.
 */
using Player;
using UnityEngine;
using Xunit;

namespace Tests.CabinDay
{
    public class LockBoxTests : CabinTest
    {
        CabinDayScene scene;
        LockBox box;

        /// <summary>The lock box by the front door: a cover over four dials, the opener and the key
        /// inside, all on the Default layer half a metre in front of the view point.</summary>
        void BuildParked()
        {
            scene = CabinDayScene.Build(s =>
            {
                box = SceneKit.Make<LockBox>("LockBox");
                box.cabinGameManager = s.manager;
                box.cabinPlayerController = s.player;
                box.cabinUIManager = s.ui;
                box.cabinDoor = s.mainDoor;
                // Mask 1 is the Default layer alone, the layer a new GameObject from Part is on,
                // so the box's raycasts can hit every part.
                box.layerMask = 1;
                box.boxCollider = box.gameObject.AddComponent<BoxCollider>();
                // The camera moves here, half a metre before the parts at z 10.5, so every part
                // lies in front of the view.
                box.cameraMovePoint.position = new Vector3(0f, 1.5f, 10f);
                // The cover is 5 cm nearer the camera and 30 cm square, so until it is disabled a
                // click aimed at a dial hits the cover.
                box.slideDoorCollider = Part("Cover", new Vector3(0f, 0f, -0.05f), new Vector3(0.3f, 0.3f, 0.01f));
                box.dial1 = Part("Dial1", new Vector3(-0.09f, 0f, 0f)).transform;
                box.dial2 = Part("Dial2", new Vector3(-0.03f, 0f, 0f)).transform;
                box.dial3 = Part("Dial3", new Vector3(0.03f, 0f, 0f)).transform;
                box.dial4 = Part("Dial4", new Vector3(0.09f, 0f, 0f)).transform;
                box.opener = Part("Opener", new Vector3(0f, -0.1f, 0f)).transform;
                box.key = Part("Key", new Vector3(0f, 0.1f, 0f)).transform;
                box.openLight.gameObject.SetActive(false);
                // The main door starts locked so the key from the box has something to undo.
                s.mainDoor.isLocked = true;
            });
            scene.Start().OutOfTruck();
            scene.manager.CarParkedInParkingZone();
        }

        /// <summary>
        /// Each part is centred on (0, 1.5, 10.5) plus its offset, with a 5 cm cube collider unless
        /// a size is given.
        /// </summary>
        static BoxCollider Part(string name, Vector3 offset, Vector3? size = null)
        {
            var part = new GameObject(name).AddComponent<BoxCollider>();
            part.transform.position = new Vector3(0f, 1.5f, 10.5f) + offset;
            part.size = size ?? new Vector3(0.05f, 0.05f, 0.05f);
            return part;
        }

        /// <summary>
        /// One click then a tenth of a second, so each click is a separate press the box can count.
        /// </summary>
        void Dial(Transform dial, int clicks)
        {
            for (int i = 0; i < clicks; i++)
            {
                CabinDayScene.ClickAt(dial.position);
                Engine.Run(0.1f);
            }
        }

        /// <summary>Drags the mouse down over the cover, a few pixels a frame.</summary>
        void SlideCover()
        {
            CabinDayScene.PointAt(box.slideDoorCollider.transform.position);
            Engine.Press(KeyCode.Mouse0);
            Engine.Step();
            // Six moves of 40 pixels drag the pointer 240 pixels down while the button is held.
            for (int i = 0; i < 6; i++)
            {
                Engine.MoveMouse(Input.mousePosition - new Vector3(0f, 40f, 0f));
                Engine.Step();
            }
            Engine.Release(KeyCode.Mouse0);
            Engine.Step();
        }

        [Fact]
        public void TheCode5176OpensTheBoxAndItsKeyUnlocksTheFrontDoor()
        {
            BuildParked();
            // After 0.6 seconds the camera has reached cameraMovePoint and the prompt offers
            // leaving with Space.
            Rigs.Click(scene.player, box.gameObject);
            Engine.Run(0.6f);
            Assert.Equal(CabinGameManager.PlayerState.LockBox, scene.manager.currentPlayerState);
            Assert.Equal(box.cameraMovePoint.position, scene.body.playerCamera.transform.position);
            Assert.Equal("SpaceGetBack", scene.controls.text);

            // The cover hides the dials until it is slid down.
            Dial(box.dial1, 1);
            // dial1 still reads 3 after a click because the cover takes it.
            Assert.Equal(3, box.dial1Value);
            SlideCover();
            Assert.False(box.slideDoorCollider.enabled);
            Assert.Equal("RMBSpace", scene.controls.text);

            // Each click turns a dial 36 degrees, so dial1's two clicks give 72. If every dial
            // starts at 3 as dial1 does, clicks of 2, 8, 4 and 3 give 5, 1 (3 + 8 = 11 wrapping
            // past 9), 7 and 6, the code in the test's name.
            Dial(box.dial1, 2);
            Dial(box.dial2, 8);
            Dial(box.dial3, 4);
            Dial(box.dial4, 3);
            Assert.Equal(36f * 2f, box.dial1.localEulerAngles.y, 1);
            CabinDayScene.ClickAt(box.opener.position);
            // After the opener the open light, the door sound and the box door's turn to 180
            // degrees on z are checked, and the prompt returns to leaving.
            Engine.Run(0.8f);
            Assert.True(box.openLight.gameObject.activeSelf);
            Assert.Contains(Engine.Played, p => p.source == box.openDoorAS);
            Assert.Equal(180f, box.mainDoor.localEulerAngles.z, 1);
            Assert.Equal("SpaceGetBack", scene.controls.text);

            // Taking the key hides it, shows the keys UI and sets hasKey, after which a normal
            // click opens and unlocks the main door.
            CabinDayScene.ClickAt(box.key.position);
            Assert.False(box.key.gameObject.activeSelf);
            Assert.True(scene.manager.keysUI.activeSelf);
            Assert.True(scene.mainDoor.hasKey);

            // Space returns the player to Normal with the body enabled, and the box's own collider
            // is off afterwards.
            Engine.Tap(KeyCode.Space);
            Engine.Run(0.6f);
            Assert.Equal(CabinGameManager.PlayerState.Normal, scene.manager.currentPlayerState);
            Assert.True(scene.body.enabled);
            Assert.False(box.boxCollider.enabled);
            Rigs.Click(scene.player, scene.mainDoor.gameObject);
            Assert.True(scene.mainDoor.IsOpen);
            Assert.False(scene.mainDoor.isLocked);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheBoxAnswersOnlyOnceTheTruckIsParkedAndAWrongCodeLetsTheOpenerBeTriedAgain()
        {
            BuildParked();
            // With the truck out of the zone, the click leaves the player in Normal state and only
            // shows the park prompt.
            scene.manager.CarLeftParkingZone();
            Rigs.Click(scene.player, box.gameObject);
            Assert.Equal(CabinGameManager.PlayerState.Normal, scene.manager.currentPlayerState);
            Assert.Equal("ParkRight", scene.Subtitle);

            scene.manager.CarParkedInParkingZone();
            Rigs.Click(scene.player, box.gameObject);
            Engine.Run(0.6f);
            SlideCover();
            // The opener with the dials at their start values is a wrong code: it plays the
            // wrong-code sound and a hint, and the light stays off.
            CabinDayScene.ClickAt(box.opener.position);
            Assert.Contains(Engine.Played, p => p.source == box.wrongCodeAS);
            Assert.Equal("LockBoxCode", scene.Subtitle);
            Assert.False(box.openLight.gameObject.activeSelf);

            // After 0.4 seconds the right code opens the box on the same opener.
            Engine.Run(0.4f);
            Dial(box.dial1, 2);
            Dial(box.dial2, 8);
            Dial(box.dial3, 4);
            Dial(box.dial4, 3);
            CabinDayScene.ClickAt(box.opener.position);
            Assert.True(box.openLight.gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheOpenLightFadesFromItsOwnIntensity()
        {
            BuildParked();
            // pointLight is set well above the fade's range, so a fade starting from it instead of
            // openLight would fail the first range check.
            box.pointLight.intensity = 4f;
            box.openLight.intensity = 0.5f;
            box.OpenLightSetIntensity(1.5f, 1f);
            // From 0.5 to 1.5 over one second, a linear fade is at 0.6 after 0.1 s, inside the 0.5
            // to 0.75 window.
            Engine.Step(0.1f);
            Assert.InRange(box.openLight.intensity, 0.5f, 0.75f);
            Engine.Run(1f);
            Assert.Equal(1.5f, box.openLight.intensity);
            // Fading to zero switches the light's object off at the end.
            box.OpenLightSetIntensity(0f, 0.5f);
            Engine.Run(0.6f);
            Assert.False(box.openLight.gameObject.activeSelf);
        }
    }
}
