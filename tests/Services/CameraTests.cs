/*
 * Builds seated camera rigs by hand and steps the engine with simulated mouse buttons and axes to
 * check zoom, look limits and shake. The zoom test holds and releases the right button: the field
 * of view goes from 60 to 40 and back, and a paused game blocks the zoom. The look test pushes the
 * mouse past the limits and compares the clamped angles. The shake test checks that trauma is
 * capped at 1 and that stopping it puts the camera back exactly.
 */
using Player;
using UnityEngine;
using Xunit;

namespace Tests.Services
{
    public class CameraTests : GameTest
    {
        /// <summary>
        /// Gives each rig a child camera that starts at a 60 degree field of view, the value the
        /// zoom returns to.
        /// </summary>
        static Camera CameraUnder(Transform holder)
        {
            var camera = SceneKit.Make<Camera>("Camera", holder);
            camera.fieldOfView = 60f;
            return camera;
        }

        [Fact]
        public void HoldingTheRightButtonZoomsTheSeatedViewsInAndLettingGoZoomsBack()
        {
            FovZoom desk = null;
            LockCameraMovement fishing = null;
            GameManager game = null;
            Engine.Build(() =>
            {
                // Seated camera holders (desk, truck seat; cabin's fishing spot) with their view cameras.
                desk = new GameObject("SittingCam").AddComponent<FovZoom>();
                desk.thisCam = CameraUnder(desk.transform);
                fishing = new GameObject("FishingCam").AddComponent<LockCameraMovement>();
                fishing.thisCam = CameraUnder(fishing.transform);
                var managers = new GameObject("Managers");
                // A component added to an inactive object does not get Awake from Unity, so the
                // game manager only carries the isPaused flag that the test sets later.
                managers.SetActive(false);
                game = managers.AddComponent<ParkingLotGameManager>();
                Set(desk, "gameManager", game);
            });
            Engine.Step();
            Engine.Press(KeyCode.Mouse1);
            Engine.Run(1.5f);
            // While the button is held the way back does not run in the same frames, so both views reach 40.
            Assert.Equal((40f, 40f), (Mathf.Round(desk.thisCam.fieldOfView), Mathf.Round(fishing.thisCam.fieldOfView)));
            Engine.Release(KeyCode.Mouse1);
            Engine.Run(1.5f);
            Assert.Equal((60f, 60f), (Mathf.Round(desk.thisCam.fieldOfView), Mathf.Round(fishing.thisCam.fieldOfView)));
            game.isPaused = true; // the pause phone is open
            Engine.Press(KeyCode.Mouse1);
            Engine.Run(0.5f);
            Assert.Equal(60f, desk.thisCam.fieldOfView, 0);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SeatedMouseLookStaysInsideItsCone()
        {
            SittingCam seat = null;
            SittingCameraV2 stall = null;
            LockCameraMovement fishing = null;
            Engine.Build(() =>
            {
                seat = new GameObject("SittingCam").AddComponent<SittingCam>();
                seat.playerBody = new GameObject("Body").transform;
                seat.xRotation = 0f;
                stall = new GameObject("StallCam").AddComponent<SittingCameraV2>();
                stall.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
                fishing = new GameObject("FishingCam").AddComponent<LockCameraMovement>();
                fishing.disableFov = true;
            });
            Engine.Step();
            // Ten frames of -10 on Mouse X and +10 on Mouse Y push past the limits. Pitch stops at
            // 330 (-30), yaw stops at 305 (-55) for both the seat body and the fishing view, and
            // the stall turns from 90 only to 60.
            for (int i = 0; i < 10; i++) { Engine.SetAxis("Mouse X", -10f); Engine.SetAxis("Mouse Y", 10f); Engine.Step(); }
            Assert.Equal(new Vector3(330f, 0f, 0f), Euler(seat.transform.localEulerAngles));
            Assert.Equal(new Vector3(0f, 305f, 0f), Euler(seat.playerBody.localEulerAngles));
            Assert.Equal(new Vector3(330f, 60f, 0f), Euler(stall.transform.eulerAngles));
            Assert.Equal(new Vector3(330f, 305f, 0f), Euler(fishing.transform.localEulerAngles));
        }

        [Fact]
        public void TraumaShakesJitterTheCameraThenPutItBack()
        {
            PerlinCameraShake perlin = null;
            Engine.Build(() => perlin = SceneKit.Make<PerlinCameraShake>("ShakeCam"));
            perlin.transform.localPosition = new Vector3(0f, 1f, 0f);
            Engine.Step();
            perlin.Trauma = 2f;
            // Setting 2 reads back as 1, so trauma is capped at 1.
            Assert.Equal(1f, perlin.Trauma);
            Engine.Run(0.5f);
            Assert.NotEqual(new Vector3(0f, 1f, 0f), perlin.transform.localPosition);
            perlin.StopTrauma();
            Engine.Run(2f);
            Assert.Equal(new Vector3(0f, 1f, 0f), perlin.transform.localPosition);
            Assert.Equal(Quaternion.identity, perlin.transform.localRotation);
            Assert.Empty(Engine.Exceptions);
        }

        static Vector3 Euler(Vector3 angles) => new Vector3(Round(angles.x), Round(angles.y), Round(angles.z));

        /// <summary>
        /// Wraps an angle into 0 to 360, rounds it to a tenth and maps 360 back to 0. For example,
        /// -30 gives 330, and 359.97 rounds to 360.0 and becomes 0.
        /// </summary>
        static float Round(float angle) => Mathf.Round(Mathf.Repeat(angle, 360f) * 10f) / 10f % 360f;
    }
}
