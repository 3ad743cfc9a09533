// Test helper: the office restroom (one stall with its toilet, lid, seat, door and seated camera, the
// sink) and the janitor with his walk, jumpscare and cleaning points, wired as the scene wires them.
using System.Collections.Generic;
using Player;
using UnityEngine;

namespace Tests.Office
{
    /// <summary>
    /// Holds the restroom parts the tests click, trigger or inspect. Add fills all seven fields.
    /// </summary>
    public class Restroom
    {
        public OfficeToiletManager Toilet;
        public GameObject ToiletClick, StallCamera, JumpscareTrigger;
        public OneSidedDoor Door;
        public RestroomWash Sink;
        public OfficeJanitor Janitor;

        /// <summary>
        /// Makes a bare root object at (x, 0, z), used for the janitor's waypoints. Height is
        /// always 0 unless raised afterwards, as the lock points are.
        /// </summary>
        static Transform Point(string name, float x, float z)
        {
            var t = new GameObject(name).transform;
            t.position = new Vector3(x, 0f, z);
            return t;
        }

        /// <summary>The restroom around z = 20; the player comes in at z = 18 looking along +z.</summary>
        public static Restroom Add(OfficeRig o)
        {
            var r = new Restroom();
            // The stall manager is the root; the click target, lid, seat and stall door are made
            // as its children.
            r.Toilet = SceneKit.Make<OfficeToiletManager>("Stall0");
            r.ToiletClick = SceneKit.Make<OfficeToiletClick>("ToiletClick", r.Toilet.transform).gameObject;
            var lid = OfficeRig.Child<OfficeToiletLid>(r.Toilet, "Lid");
            var seat = OfficeRig.Child<OfficeToiletSeat>(r.Toilet, "Seat");
            r.Door = OfficeRig.Child<OneSidedDoor>(r.Toilet, "StallDoor");
            // The seated view is a separate root, not under the toilet. It starts inactive, and
            // the tests take its becoming active as the sign the player sat down.
            r.StallCamera = new GameObject("StallCamera");
            var fovZoom = r.StallCamera.AddComponent<FovZoom>();
            var camera = SceneKit.Make<Camera>("ToiletCamera", r.StallCamera.transform);
            camera.tag = "MainCamera";
            fovZoom.thisCam = camera;
            r.StallCamera.SetActive(false);
            // The same FovZoom is given both to the camera and to the toilet manager. The
            // SittingCameraV2 is added on the camera's own object.
            OfficeRig.Wire(r.Toilet, ("allOfficeToiletsManager", o.Toilets), ("officeLayoutGameManager", o.Game), ("officeLayoutUIManager", o.Ui),
                ("sittingCameraParent", r.StallCamera), ("sittingCam", camera.gameObject.AddComponent<SittingCameraV2>()), ("fovZoom", fovZoom),
                ("toiletLid", lid), ("toiletSeat", seat), ("toiletClick", r.ToiletClick.GetComponent<OfficeToiletClick>()),
                ("toiletDoor", r.Door));
            // The click sphere is assigned directly rather than through Wire. The seat-and-lid
            // test checks it is off after the lid is clicked.
            r.Toilet.toiletClickSphereCollider = r.ToiletClick.AddComponent<SphereCollider>();
            OfficeRig.Sound(GameTest.Get<AudioSource>(r.Toilet, "peeAS"), 4f);
            // Lid, seat and click target each point back at this one manager, so a click on any of
            // them reaches this stall.
            foreach (Component part in new Component[] { lid, seat, r.ToiletClick.GetComponent<OfficeToiletClick>() })
                GameTest.Set(part, "toiletManager", r.Toilet);
            // The all-toilets manager is given a one-stall array holding only this toilet.
            GameTest.Set(o.Toilets, "toiletManager", new[] { r.Toilet });

            r.Sink = OfficeRig.Child<RestroomWash>(new GameObject("Sinks").transform, "Sink");
            OfficeRig.Wire(r.Sink, ("firstPersonController", o.Fpc), ("gameManager", o.Game));
            OfficeRig.Sound(GameTest.Get<AudioSource>(r.Sink, "washAudioSource"), 3f);

            // The four reaction sounds live on a GenericAudioReferences object. The janitor test
            // finds jumpscare1 through that type's instance.
            var sounds = SceneKit.Make<GenericAudioReferences>();
            foreach (AudioSource sound in new[] { sounds.jumpscare1, sounds.gasp, sounds.mikeAwkward, sounds.nonFatalHeartbeat })
                OfficeRig.Sound(sound, 2f);
            r.Janitor = OfficeRig.Child<OfficeJanitor>(new GameObject("JanitorRoot").transform, "Janitor");
            r.Janitor.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
            r.Janitor.gameObject.AddComponent<Animator>();
            // The janitor's face sits 1.7 above his origin in local space. The player controller
            // is given the same transform below, so both sides agree where to look.
            r.Janitor.playerLookHere = new GameObject("JanitorFace").transform;
            r.Janitor.playerLookHere.SetParent(r.Janitor.transform, false);
            r.Janitor.playerLookHere.localPosition = Vector3.up * 1.7f;
            // The lock points are placed first, raised to 1.6 with no rotation, and then parented.
            // Setting a Transform's parent keeps its world position, so LockL stays at (−0.3, 1.6,
            // 0).
            var lockParent = Point("LockPoints", 0f, 0f);
            r.Janitor.lockPointL = Point("LockL", -0.3f, 0f);
            r.Janitor.lockPointR = Point("LockR", 0.3f, 0f);
            foreach (Transform l in new[] { r.Janitor.lockPointL, r.Janitor.lockPointR })
                l.SetPositionAndRotation(l.position + Vector3.up * 1.6f, Quaternion.identity);
            r.Janitor.lockPointL.parent = r.Janitor.lockPointR.parent = lockParent;
            // Along the +z line through the stall, the stall point is at 22, behind the toilet,
            // and the jump points are at 21 and 19. The look-at point at 18 is where the tests
            // stand the player.
            var points = new OfficeJanitor.JanitorPoints
            {
                JanitorStallPoint = Point("StallPoint", 0f, 22f), JumpscarePoint1 = Point("Jumpscare1", 0f, 21f),
                JumpscarePoint2 = Point("Jumpscare2", 0f, 19f), JumpscareLookAtPoint = Point("LookAt", 0f, 18f),
            };
            var jumpscare = SceneKit.Make<OnTrigger>("JumpscareTrigger");
            jumpscare.enterGameObject = o.Fpc.gameObject;
            // The scene wires the trigger in front of the stalls to the janitor's jumpscare.
            jumpscare.triggerEvent.AddListener(r.Janitor.TriggerJumpscare);
            r.JumpscareTrigger = jumpscare.gameObject;
            // The janitor starts at x 6 and cleans at x 8 and x 10, all at z 20. He gets no
            // interactables to disable and one short footstep clip.
            OfficeRig.Wire(r.Janitor, ("officeLayoutGameManager", o.Game), ("officeLayoutUIManager", o.Ui),
                ("officeLayoutPlayerController", o.Player), ("officeLayoutChecklist", Object.FindObjectOfType<OfficeLayoutChecklist>()),
                ("firstPersonController", o.Fpc), ("phoneNoBatteryUI", Object.FindObjectOfType<PhoneNoBattery>()),
                ("interactablesToDisable", new SwitchObjectLayer[0]), ("dialogueCamera", o.DialogueCamera.GetComponent<Camera>()),
                ("allOfficeToiletsManager", o.Toilets), ("phoneCallTrigger", o.PhoneCallTrigger), ("tableManager", o.Table),
                ("playerCamera", o.Eyes), ("jumpscareTrigger", r.JumpscareTrigger), ("lockPointParent", lockParent),
                ("janitorStartPosition", Point("JanitorStart", 6f, 20f)), ("janitorPoints", new List<OfficeJanitor.JanitorPoints> { points }),
                ("cleaningPoints", new[] { Point("Clean0", 8f, 20f), Point("Clean1", 10f, 20f) }),
                ("footStepsSounds", new[] { Engine.CreateAsset<AudioClip>("Step", 0.3f) }));
            // PhoneNoBattery, the all-toilets manager and the player controller each get a back
            // reference to this janitor.
            GameTest.Set(Object.FindObjectOfType<PhoneNoBattery>(), "officeJanitor", r.Janitor);
            o.Toilets.officeJanitor = r.Janitor;
            GameTest.Set(o.Player, "janitorLookHere", r.Janitor.playerLookHere);
            // Kept inactive until the janitor's post-jumpscare conversation ends, which turns it
            // on.
            o.PhoneCallTrigger.SetActive(false);
            return r;
        }

        /// <summary>Walks the player's body to the point, looking along +z.</summary>
        public static void WalkTo(OfficeRig o, float x, float z)
        {
            // Only the position changes, and height is forced to 0.
            o.Fpc.transform.position = new Vector3(x, 0f, z);
        }
    }
}
