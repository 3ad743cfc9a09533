/*
 * Checks small scene props by running time and reading transforms, collider sizes and material
 * values. The first test runs a clock hand, a spinning fan, a cart moving between two points with
 * a pause at each, and a ball that returns to its start. The second flips layer, rotation, box
 * collider and emission back and forth, and ends with a check of the Remap extension on float.
 */
using System.Collections.Generic;
using Player;
using UnityEngine;
using Xunit;

namespace Tests.Services
{
    public class PropTests : GameTest
    {
        [Fact]
        public void ClockTicksFanSpinsCartPatrolsAndAKnockedBallComesBack()
        {
            ClockSeconds clock = null;
            KeepRotatingEuler fan = null;
            LerpBetweenTransforms cart = null;
            ResetPosition ball = null;
            Engine.Build(() =>
            {
                clock = new GameObject("SecondHand").AddComponent<ClockSeconds>();
                fan = new GameObject("CeilingFan").AddComponent<KeepRotatingEuler>();
                // 90 degrees scaled by speed 2: after 0.5 s the fan is expected at 90 degrees, so
                // it turns 180 degrees per second.
                fan.objectRotation = new Vector3(0f, 90f, 0f);
                fan.rotateSpeed = 2f;
                cart = new GameObject("Cart").AddComponent<LerpBetweenTransforms>();
                var a = new GameObject("A").transform;
                var b = new GameObject("B").transform;
                b.position = new Vector3(1f, 0f, 0f);
                // b is listed first, so the cart, starting at the origin where a sits, heads to b
                // at x = 1 first.
                cart.targetTransforms = new List<Transform> { b, a };
                // At speed 1 the 1 m leg takes about a second: x is 0.5 at 0.5 s and 1 at 1.1 s.
                cart.lerpSpeed = 1f;
                ball = new GameObject("Ball").AddComponent<ResetPosition>();
                // This starting position is the one the ball is reset to later.
                ball.transform.position = new Vector3(0f, 0f, 5f);
            });
            Engine.Run(0.5f);
            Assert.Equal(90f, fan.transform.eulerAngles.y, 0);
            Assert.Equal(0.5f, cart.transform.position.x, 1);
            Engine.Run(0.6f);
            // 6 degrees at 1.1 s and 18 at 3.1 s, not 6.6 and 18.6, so the hand advances 6 degrees
            // per whole second.
            Assert.Equal(6f, clock.transform.localEulerAngles.z, 1);
            Assert.Equal(1f, cart.transform.position.x);
            Engine.Run(0.8f);
            Assert.Equal(1f, cart.transform.position.x); // waits a second at each point
            Engine.Run(1.2f);
            Assert.Equal(18f, clock.transform.localEulerAngles.z, 1);
            // After waiting at b from 1.1 s to about 2.1 s, the cart comes back and is near x = 0
            // at 3.1 s.
            Assert.InRange(cart.transform.position.x, 0f, 0.05f);

            ball.transform.position = new Vector3(0f, 0f, 9f);
            Engine.Step();
            // Moving to z = 9 at height 0 is kept. The next move, which also lifts the ball to y =
            // 3, is expected to put it back at (0, 0, 5).
            Assert.Equal(new Vector3(0f, 0f, 9f), ball.transform.position);
            ball.transform.position = new Vector3(0f, 3f, 10f);
            Engine.Step();
            Assert.Equal(new Vector3(0f, 0f, 5f), ball.transform.position);
        }

        [Fact]
        public void SwitchedLayersRotationsCollidersAndEmissionComeBack()
        {
            SwitchObjectLayer trashCan = null;
            SwitchRotation lid = null;
            ChangeBoxColliderSize box = null;
            EmissionLerper sign = null;
            Engine.Build(() =>
            {
                trashCan = new GameObject("TrashCan").AddComponent<SwitchObjectLayer>();
                lid = new GameObject("Lid").AddComponent<SwitchRotation>();
                // Set by field name; once the lid runs it is expected at the original rotation,
                // with y = 30.
                Set(lid, "originalRotation", new Vector3(0f, 30f, 0f));
                Set(lid, "customRotation", new Vector3(80f, 30f, 0f));
                var collider = new GameObject("Stool", typeof(BoxCollider)).GetComponent<BoxCollider>();
                collider.size = new Vector3(1f, 2f, 1f);
                box = collider.gameObject.AddComponent<ChangeBoxColliderSize>();
                Set(box, "objectCollider", collider);
                Set(box, "newSize", new Vector3(3f, 3f, 3f));
                Set(box, "newCenter", Vector3.up);
                sign = new GameObject("NeonSign").AddComponent<EmissionLerper>();
                sign.material = Engine.CreateAsset<Material>("NeonMaterial");
                sign.material.SetColor("_EmissionColor", new Color(1f, 0.2f, 0.2f, 0.8f));
            });
            Engine.Step();
            Assert.Equal(30f, lid.transform.eulerAngles.y, 1);

            trashCan.SwitchToCustomLayer();
            // Switching twice still lets the switch back restore the default layer 0.
            trashCan.SwitchToCustomLayer();
            Assert.Equal(LayerMask.NameToLayer("Ignore Raycast"), trashCan.gameObject.layer);
            trashCan.SwitchToOriginalLayer();
            Assert.Equal(0, trashCan.gameObject.layer);

            lid.SwitchToCustomRotation();
            Assert.Equal(80f, lid.transform.eulerAngles.x, 1);
            lid.SwitchToOriginalRotation();
            Assert.Equal(0f, lid.transform.eulerAngles.x, 1);

            var collider = box.GetComponent<BoxCollider>();
            // Each toggle swaps between the collider's starting size with a zero center and the
            // configured size and center.
            box.ToggleColliderValues();
            Assert.Equal((new Vector3(3f, 3f, 3f), Vector3.up), (collider.size, collider.center));
            box.ToggleColliderValues();
            Assert.Equal((new Vector3(1f, 2f, 1f), Vector3.zero), (collider.size, collider.center));

            // A 0.5 s fade from alpha 0.8: at 0.25 s alpha is expected between 0.3 and 0.5, then
            // exactly 0 with RGB unchanged.
            sign.StartLerpToHidden(0.5f);
            Engine.Run(0.25f);
            Assert.InRange(sign.material.GetColor("_EmissionColor").a, 0.3f, 0.5f);
            Engine.Run(0.3f);
            Assert.Equal(new Color(1f, 0.2f, 0.2f, 0f), sign.material.GetColor("_EmissionColor"));
            sign.StartLerpToOriginal(0f); // falls back to its own second
            // Alpha is back at 0.8 only after the full second, plus a small margin.
            Engine.Run(1.05f);
            Assert.Equal(0.8f, sign.material.GetColor("_EmissionColor").a, 3);

            // The result isn't clamped: 15 on the range 0..10 maps past 100, to 150.
            Assert.Equal(150f, 15f.Remap(0f, 10f, 0f, 100f));
        }
    }
}
