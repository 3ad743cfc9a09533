/*
 * Tests sitting and lying down at sittable places: a couch, a bed and a dining table. Place builds
 * a place of a given type with its seat point at a chosen position. Clicking a place swaps the
 * walking body for the sitting camera rig and sets the manager's state, and Space reverses it. The
 * bed test also checks when the Sleep prompt shows and the eyes-closing overlay.
 */
using Player;
using UnityEngine;
using Xunit;

namespace Tests.CabinDay
{
    public class SittingTests : CabinTest
    {
        /// <summary>
        /// The object is named after its type, and the type and seat point are written straight
        /// into its fields.
        /// </summary>
        static CabinSittablePlace Place(SitPlaceType type, Vector3 seat)
        {
            var place = SceneKit.Make<CabinSittablePlace>(type.ToString());
            Set(place, "type", type);
            Get<Transform>(place, "playerSitPoint").position = seat;
            return place;
        }

        [Fact]
        public void ThePlayerSitsOnTheCouchAndGetsUpWithSpace()
        {
            CabinSittablePlace couch = null;
            var scene = CabinDayScene.Build(s => couch = Place(SitPlaceType.Couch, new Vector3(2f, 0.5f, 3f))).Start().OutOfTruck();
            Transform rig = scene.player.sittingCam.playerBody;

            // After 0.6 s the walking body is inactive, the rig sits on the seat and the sitting
            // camera is Camera.main.
            scene.Click(couch.gameObject);
            Engine.Run(0.6f);
            Assert.False(scene.body.gameObject.activeSelf);
            Assert.Equal(new Vector3(2f, 0.5f, 3f), rig.position);
            Assert.Same(scene.player.sittingCam.GetComponent<Camera>(), Camera.main);
            Assert.Equal(CabinGameManager.PlayerState.SittingAtSittablePlace, scene.manager.currentPlayerState);
            Assert.Equal("GetUp", scene.controls.text);

            // The seated view turns with the mouse inside its cone.
            Engine.SetAxis("Mouse X", 80f);
            // An axis of 80 in one step ends at 55 degrees rather than further, the edge of the
            // seated view's cone.
            Engine.Step();
            Assert.Equal(55f, scene.player.sittingCam.yRotation);

            // 1.5 s passes before Space; getting up then takes under 1.6 s and clears the prompt.
            Engine.Run(1.5f);
            Engine.Tap(KeyCode.Space);
            Engine.Run(1.6f);
            Assert.True(scene.body.gameObject.activeSelf);
            Assert.False(rig.gameObject.activeSelf);
            Assert.Equal(CabinGameManager.PlayerState.Normal, scene.manager.currentPlayerState);
            Assert.Equal("", scene.controls.text);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheBedOffersSleepWhenLookedAtAndSleepingClosesTheEyesUntilThePlayerGetsUp()
        {
            CabinSittablePlace bed = null;
            var scene = CabinDayScene.Build(s =>
            {
                bed = Place(SitPlaceType.LayingBed, Vector3.zero);
                // Layer 9 with a mask of only bit 9 lets the player's look ray find the bed,
                // through the collider added next.
                bed.gameObject.layer = 9;
                bed.gameObject.AddComponent<BoxCollider>();
                Set(bed, "layerMask", (LayerMask)(1 << 9));
            }).Start().OutOfTruck();
            EyesClosingUI eyes = scene.ui.eyesUI;
            eyes.eyesParent.SetActive(false);
            Transform sleepPoint = Get<Transform>(scene.player, "bedSleepPoint");
            sleepPoint.position = new Vector3(-3f, 0.6f, 2f);
            CabinDayScene.CenterMouse();
            // At z 3 the bed is out of reach, at z 1.5 close enough for the Sleep prompt, and
            // dropped to y -3 it is out of the centred view.
            bed.transform.position = new Vector3(0f, 1.6f, 3f);
            Engine.Step();
            Assert.Equal("", scene.controls.text);

            bed.transform.position = new Vector3(0f, 1.6f, 1.5f);
            Engine.Step();
            Assert.Equal("Sleep", scene.controls.text);
            bed.transform.position = new Vector3(0f, -3f, 1.5f);
            Engine.Step();
            Assert.Equal("", scene.controls.text);
            bed.transform.position = new Vector3(0f, 1.6f, 1.5f);
            Engine.Step();
            Engine.Tap(KeyCode.Mouse0);
            Engine.Run(0.6f);
            // Lying down puts the rig at the player's bedSleepPoint, not at the place's seat,
            // which is at zero.
            Assert.Equal(sleepPoint.position, scene.player.sittingCam.playerBody.position);
            Assert.True(eyes.eyesParent.activeSelf);
            Engine.Run(1.5f);
            // After 1.5 s the top lid has reached -530.
            Assert.Equal(-530f, eyes.topLid.anchoredPosition.y, 1);
            Assert.Equal("GetUp", scene.controls.text);

            Engine.Tap(KeyCode.Space);
            Engine.Run(0.6f);
            Assert.True(scene.body.gameObject.activeSelf);
            // The body is back after 0.6 s, and the overlay is gone 1.6 s later.
            Engine.Run(1.6f);
            Assert.False(eyes.eyesParent.activeSelf);
            Assert.Equal(CabinGameManager.PlayerState.Normal, scene.manager.currentPlayerState);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AClosedOffPlaceIgnoresClicksAndATableTakesItsOwnSeat()
        {
            CabinSittablePlace table = null;
            var scene = CabinDayScene.Build(s => table = Place(SitPlaceType.DiningTable, new Vector3(1f, 0.5f, 1f))).Start().OutOfTruck();
            // A closed-off place moves to the TransparentFX layer, and even a direct Clicked
            // leaves the body active.
            table.SetInteractable(false);
            Assert.Equal(LayerMask.NameToLayer("TransparentFX"), table.gameObject.layer);
            table.Clicked();
            Engine.Run(0.6f);
            Assert.True(scene.body.gameObject.activeSelf);

            table.SetInteractable(true);
            // After switching to BasementTable the place still seats the player at its own seat
            // point.
            table.ChangeType(SitPlaceType.BasementTable);
            scene.Click(table.gameObject);
            Engine.Run(0.6f);
            Assert.Equal(new Vector3(1f, 0.5f, 1f), scene.player.sittingCam.playerBody.position);
            Assert.Equal(CabinGameManager.PlayerState.SittingAtSittablePlace, scene.manager.currentPlayerState);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
