// Test helper: the objects most scenes hold, built as a scene file would set them up.
using Player;
using UnityEngine;

namespace Tests
{
    public static class Rigs
    {
        /// <summary>
        /// The first-person player: a body with the scene's PlayerController subclass and the
        /// FirstPersonController, its camera (tagged MainCamera) at eye height looking along +z, both
        /// hands, and the scene's InputManager; the interact ray sees the Default layer.
        /// </summary>
        public static T Player<T>() where T : PlayerController
        {
            T player = null;
            Engine.Build(() =>
            {
                var input = SceneKit.Make<InputManager>();
                player = SceneKit.Make<T>("Player");
                var fpc = player.gameObject.AddComponent<FirstPersonController>();
                var camera = new GameObject("PlayerCamera").AddComponent<Camera>();
                camera.tag = "MainCamera";
                camera.transform.SetParent(player.transform, false);
                camera.transform.localPosition = new Vector3(0f, 1.6f, 0f);
                fpc.playerCamera = camera;
                player.firstPersonController = fpc;
                foreach (string hand in new[] { "rightHand", "leftHand" })
                {
                    var t = new GameObject(hand).transform;
                    t.SetParent(camera.transform, false);
                    GameTest.Set(player, hand, t);
                }
                GameTest.Set(player, "inputManager", input);
                GameTest.Set(player, "interactableMask", (LayerMask)1);
            });
            return player;
        }

        /// <summary>Puts the object in front of the player's eyes (with a collider) and clicks it.</summary>
        public static void Click(PlayerController player, GameObject target)
        {
            Transform eye = player.firstPersonController.playerCamera.transform;
            target.transform.position = eye.position + eye.forward * 1.5f;
            if (target.GetComponent<Collider>() == null) target.AddComponent<BoxCollider>();
            Engine.Press(KeyCode.Mouse0);
            Engine.Step();
            Engine.Release(KeyCode.Mouse0);
            Engine.Step();
        }
    }
}
