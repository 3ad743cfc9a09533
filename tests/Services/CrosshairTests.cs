/*
 * Tests for the two ray-driven crosshair dots: the player's interaction dot and the car's camera
 * dot. Each test builds its objects inside Engine.Build, fills private fields through Set, then
 * advances frames with Step or Run. It checks the dot Image's enabled flag, a counted click
 * listener, or the history of FoundInteractObject reports. The player test hides the cursor and
 * centres the mouse before the first frame, so the aim starts where the dot is drawn.
 */
using System.Collections.Generic;
using Player;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Tests.Services
{
    public class CrosshairTests : GameTest
    {
        [Fact]
        public void TheDotLightsOverAnInteractableInReachAndTheClickGoesToIt()
        {
            OfficeLayoutPlayerController player = null;
            InteractablePhysicsObjectUI crosshair = null;
            OnInteractableClicked mug = null;
            Engine.Build(() =>
            {
                player = Rigs.Player<OfficeLayoutPlayerController>();
                // The dot is an Image on a RectTransform object, and its enabled flag is what the
                // asserts read as lit or unlit.
                crosshair = new GameObject("Dot", typeof(RectTransform)).AddComponent<Image>().gameObject.AddComponent<InteractablePhysicsObjectUI>();
                // Mask 1 is the bit for layer 0, the layer new GameObjects start on, so the mug
                // collider can be hit.
                crosshair.mask = 1;
                // A reach of 3 puts the mug's first z of 2 inside it and its later z of 4 outside
                // it.
                Set(crosshair, "rayLength", 3f);
                Set(player, "interactableObjectUI", crosshair);
                mug = new GameObject("Mug", typeof(BoxCollider)).AddComponent<OnInteractableClicked>();
                mug.transform.position = new Vector3(0f, 1.6f, 2f);
            });
            int clicks = 0;
            // OnClicked is reached through Get, so the click is counted without touching the mug's
            // code.
            Get<UnityEvent>(mug, "OnClicked").AddListener(() => clicks++);
            CursorModeUtility.HideCursor();
            Engine.MoveMouse(new Vector3(Screen.width / 2f, Screen.height / 2f)); // a locked cursor sits in the middle
            Image dot = crosshair.GetComponent<Image>();
            // 0.05 s gives the dot a few frames to raycast before it is read.
            Engine.Run(0.05f);
            Assert.True(dot.enabled);
            Engine.Tap(KeyCode.Mouse0);
            Assert.Equal(1, clicks);

            // Out of reach: the dot goes out and a click does nothing.
            mug.transform.position = new Vector3(0f, 1.6f, 4f);
            Engine.Run(0.05f);
            Assert.False(dot.enabled);
            Engine.Tap(KeyCode.Mouse0);
            Assert.Equal(1, clicks);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void CarDotFollowsTheCameraAndReportsNothingOverPlainObjects()
        {
            RaycastCar car = null;
            Camera camera = null;
            GameObject wall = null, bobbleHead = null;
            Engine.Build(() =>
            {
                camera = SceneKit.Make<Camera>("CarCamera");
                car = new GameObject("CarDot", typeof(RectTransform)).AddComponent<Image>().gameObject.AddComponent<RaycastCar>();
                // Ray length 2 reaches both the dashboard at distance 1 and the bobble head at
                // about 1.41.
                car.mask = 1;
                Set(car, "rayLength", 2f);
                Set(car, "thisCamera", camera.gameObject);
                bobbleHead = new GameObject("BobbleHead", typeof(BoxCollider));
                bobbleHead.AddComponent<TriggerEventOnInteract>();
                bobbleHead.transform.position = new Vector3(1f, 0f, 1f);
                wall = new GameObject("Dashboard", typeof(BoxCollider));
                wall.transform.position = new Vector3(0f, 0f, 1f);
            });
            var seen = new List<Iinteractable>();
            car.FoundInteractObject += seen.Add;
            Image dot = car.GetComponent<Image>();
            // The unrotated camera looks along +z at the Dashboard collider, which has no
            // interactable component, so the dot stays off.
            Engine.Step();
            Assert.False(dot.enabled);
            // seen[^1] is the latest report, and a null entry shows the event is raised even when
            // nothing interactable is hit.
            Assert.Null(seen[^1]);

            // A 45° yaw turns forward to (0.71, 0, 0.71), which points at the bobble head at (1,
            // 0, 1), about 1.41 away and within the ray length of 2.
            camera.transform.rotation = Quaternion.Euler(0f, 45f, 0f);
            Engine.Step();
            Assert.True(dot.enabled);
            Assert.Same(bobbleHead, seen[^1].gameObject);

            CursorModeUtility.UnBindCursor();
            // UnBindCursor is expected to confine the cursor and keep it hidden.
            Assert.Equal((CursorLockMode.Confined, false), (Cursor.lockState, Cursor.visible));
        }
    }
}
