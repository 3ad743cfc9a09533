/*
 * Drives the attic's cat-feeding and stool steps through the cabin rig's player with clicks, key
 * presses and timed engine runs. Each test first calls BuildAttic. Its callback runs inside the
 * rig's build, so the cat, carp, stool, hatch and spot are wired before they wake, and the fields
 * keep them for the asserts. The first test follows the carp from hand to cat and then sets the
 * stool under the hatch. The second checks that a broken look cancels the pick-up and that putting
 * the stool down waits on the floor layer.
 */
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.CabinGames
{
    public class AtticTests : GameTest
    {
        /// <summary>
        /// Filled only by BuildAttic's callback; they stay null in a test that has not called it.
        /// </summary>
        CabinRig rig;
        CarpForFeeding carp;
        AtticCat cat;
        Stool stool;
        SetStool spot;
        AtticDoor hatch;

        /// <summary>The attic with its cat, a carp to feed it, the stool and the spot under the hatch.</summary>
        void BuildAttic() => rig = CabinRig.Build(r =>
        {
            r.Ui.stoolPickUpSlider = SceneKit.Make<StoolPickUpSlider>("PickUpSlider");
            r.Ui.stoolPutDownSlider = SceneKit.Make<StoolPutDownSlider>("PutDownSlider");
            r.Ui.dotRotate = new GameObject("Dot", typeof(RectTransform), typeof(Image)).AddComponent<DotRotate>();
            SceneKit.Make<SteamManager>().gameObject.AddComponent<steamAch>();
            // Sounding gives the cat's empty clip fields created clips, so the meowClip checked
            // later is a real clip to find among the played ones.
            cat = CabinRig.Sounding(SceneKit.Make<AtticCat>("AtticCat"));
            cat.transform.position = new Vector3(3f, 0f, 3f);
            // The cat is reached through the house manager, so the test gives the coordinator one
            // that holds it.
            r.Manager.cabinHouseManager = SceneKit.Make<CabinHouseManager>();
            r.Manager.cabinHouseManager.atticCat = cat;
            carp = SceneKit.Make<CarpForFeeding>("CarpForTheCat");
            carp.gameObject.AddComponent<Rigidbody>();
            carp.cabinGameManager = r.Manager;

            stool = CabinRig.Sounding(SceneKit.Make<Stool>("Stool"));
            stool.gameObject.AddComponent<Rigidbody>();
            stool.boxCollider = stool.gameObject.AddComponent<BoxCollider>();
            stool.cabinGameManager = r.Manager;
            Set(stool, "layerMask", (LayerMask)1);
            Set(stool, "holdingScale", Vector3.one);
            hatch = SceneKit.Make<AtticDoor>("AtticHatch");
            // The hatch watches this body; the trigger at the end of the first test uses a
            // collider added to it.
            Set(hatch, "playerGameObject", r.Player.firstPersonController.gameObject);
            spot = SceneKit.Make<SetStool>("UnderTheHatch");
            spot.cabinGameManager = r.Manager;
            spot.stool = stool;
            spot.atticDoor = hatch;
            stool.setStool = spot;
        });

        /// <summary>Keeps the stool in view while the pick-up bar fills.</summary>
        void PickUpStool()
        {
            rig.Aim(stool.gameObject);
            CabinRig.Press(KeyCode.Mouse0);
            // About three seconds of unbroken look. The second test shows that one second, a break
            // and 2.2 more do not pick it up.
            Engine.Run(3.1f);
        }

        [Fact]
        public void ACarpThrownIntoTheAtticFeedsTheCatAndTheStoolGoesUnderTheHatch()
        {
            BuildAttic();
            rig.Click(carp.gameObject);
            Assert.Same(carp, rig.Player.currentHoldingObject);
            // G lets go of the carp, and it leaves the hand: no parent remains.
            CabinRig.Press(KeyCode.G);
            Assert.Null(carp.transform.parent);
            // It lands on the attic floor, through the scene's two triggers.
            carp.transform.position = new Vector3(2f, 0.2f, 2f);
            // The anchor trigger must come first: it sets the carp's probe anchor before the
            // feeding trigger.
            Engine.Trigger(carp.gameObject, new GameObject("TriggerCarpAnchor", typeof(BoxCollider)).GetComponent<Collider>());
            Assert.Same(carp.anchor, carp.skinnedMeshRenderer.probeAnchor);
            Engine.Trigger(carp.gameObject, new GameObject("TriggerCarp", typeof(BoxCollider)).GetComponent<Collider>());
            Engine.Step();
            Animator catAnimator = Get<Animator>(cat, "animator");
            Assert.Equal(1, catAnimator.GetInteger("State"));
            // The cat goes from state 1 to 2 within four seconds after walking from (3,0,3) to
            // within 0.31 of the carp's spot.
            Assert.True(Engine.RunUntil(() => catAnimator.GetInteger("State") == 2, 4f));
            Assert.True(Vector3.Distance(cat.transform.position, new Vector3(2f, 0f, 2f)) <= 0.31f);
            Assert.Contains(Engine.Played, p => p.clip == Get<AudioClip>(cat, "meowClip"));
            Engine.Run(5.1f);
            Assert.False(carp.gameObject.activeSelf);
            Assert.Equal(0, catAnimator.GetInteger("State"));
            Assert.True(new Steamworks.Data.Achievement(steamAch.PURR).State);

            PickUpStool();
            Assert.Same(stool, rig.Player.currentHoldingObject);
            Assert.Equal("ThrowPlace", rig.Controls);
            // While it is carried, its slope and box collider are off.
            Assert.False(stool.slope.activeSelf || stool.boxCollider.enabled);
            rig.Click(spot.gameObject);
            Assert.Null(rig.Player.currentHoldingObject);
            Assert.Same(spot.stoolPosition.transform, stool.transform.parent);
            Assert.Equal(spot.stoolPosition.transform.position, stool.transform.position);
            Assert.True(stool.slope.activeSelf && stool.putDownAs.isPlaying);
            // Unity's built-in layer 2, Ignore Raycast.
            Assert.Equal(2, spot.gameObject.layer);
            Assert.True(hatch.stoolSet);
            Engine.Trigger(hatch.gameObject, rig.Player.firstPersonController.gameObject.AddComponent<CapsuleCollider>());
            Assert.True(hatch.playerOnStool);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheStoolNeedsAFullSteadyLookAndGoesDownOnlyOnTheFloorLayerWhereTheNightHostHearsIt()
        {
            BuildAttic();
            // The night scene's stool, with the host about (his own behaviour is the night's part).
            rig.Manager.currentCabinSceneType = CabinGameManager.CabinSceneType.CabinSceneDark;
            rig.Manager.hostEndGame = new GameObject("Host").AddComponent<HostEndGame>();
            rig.Manager.hostEndGame.enabled = false;
            rig.Aim(stool.gameObject);
            CabinRig.Press(KeyCode.Mouse0);
            Engine.Run(1f);
            // Moved three units to the right, the stool leaves the crosshair and the pick-up bar
            // empties.
            stool.transform.position += Vector3.right * 3f; // looked away
            Engine.Run(2.2f);
            Assert.Null(rig.Player.currentHoldingObject);
            Assert.False(rig.Ui.stoolPickUpSlider.sliderParent.activeSelf);

            PickUpStool();
            Assert.Same(stool, rig.Player.currentHoldingObject);
            var floor = new GameObject("AtticFloor", typeof(BoxCollider));
            rig.Aim(floor, 2f);
            Assert.False(rig.Ui.dotRotate.isRotating);
            // Only layer 20 counts as floor. The dot starts rotating one step after the layer
            // changes.
            floor.layer = 20;
            Engine.Step();
            Assert.True(rig.Ui.dotRotate.isRotating);
            // Looking off the floor during the wait keeps the stool in hand, and the host hears nothing.
            CabinRig.Press(KeyCode.Mouse0);
            // Off the floor for 3.7 seconds of the wait, the stool stays in hand and the host
            // hears nothing.
            floor.layer = 0;
            Engine.Run(3.7f);
            Assert.Same(stool, rig.Player.currentHoldingObject);
            Assert.False(rig.Manager.hostEndGame.stoolWasPutDown);
            floor.layer = 20;
            Engine.Step();
            CabinRig.Press(KeyCode.Mouse0);
            Assert.False(rig.Player.firstPersonController.enabled);
            Engine.Run(3.1f);
            Assert.Null(rig.Player.currentHoldingObject);
            Assert.True(rig.Player.firstPersonController.enabled);
            // The floor was set 2 units ahead, and the stool comes down 0.5 short of it: 1.5 units
            // from the eye.
            Assert.Equal(2f - 0.5f, Vector3.Distance(rig.Eye.position, stool.transform.position), 2);
            Assert.False(rig.Manager.hostEndGame.stoolWasPutDown);
            // The host hears it only once the slope is up, 0.6 seconds after the hand empties.
            Engine.Run(0.6f);
            Assert.True(stool.slope.activeSelf);
            Assert.True(rig.Manager.hostEndGame.stoolWasPutDown);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
