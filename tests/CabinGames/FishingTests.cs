/*
 * Drives the cabin fishing scenes through the engine. BuildLake builds the shed, the lake's water
 * box, the rod with its float and reeling canvas, Mike at the shed and at the water, the seat and
 * the hiker, and stores them in fields that each test reads. The tests pick up the rod, bait it,
 * sit down and cast with CastIntoWater, then steer the reeling through the Horizontal axis. They
 * check subtitles, conversations and the dialogue's Lua variables along the way.
 * FishingRod.carpCaught is static, so the constructor zeroes it, and a test that needs earlier
 * catches sets it before building. One test calls ChooseFish on a bare rod to check how often each
 * fish comes up with sweet corn.
 */
using System.Linq;
using Player;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.CabinGames
{
    public class FishingTests : GameTest
    {
        CabinRig rig;
        FishingRod rod;
        FishingRodPickable shedRod;
        ShedManager shed;
        /// <summary>
        /// cornCan is the shed's corn can, kept 20 units below the origin except while a test aims
        /// at it. water is the box the float must trigger to land.
        /// </summary>
        GameObject cornCan, water;
        FishingSitDown seat;
        MikeCabin mikeAtShed;
        MikeFishing mike;
        FishingUIManager reeling;
        FishCaughtUI caughtPanel;
        CabinHiker hiker;
        FishingRodChild rodModel;

        /// <summary>
        /// carpCaught is static and survives from one test instance to the next, so each test
        /// starts from no carp. Tests that want earlier catches overwrite it after this runs.
        /// </summary>
        public FishingTests() => FishingRod.carpCaught = 0;

        /// <summary>The shed with its rod and corn can, the lake's water, the fishing spot, both Mikes and the hiker.</summary>
        void BuildLake()
        {
            rig = CabinRig.Build(r =>
            {
                // The box spans x −10..10, y −1..0 and z 2..42 (centre (0, −0.5, 22), size
                // 20×1×40). A float past z 5, as the first test checks, is well inside it.
                water = new GameObject("Stream");
                water.AddComponent<BoxCollider>().size = new Vector3(20f, 1f, 40f);
                water.transform.position = new Vector3(0f, -0.5f, 22f);
                water.layer = 4;

                var rope = SceneKit.Make<RopePrefab>("Rope");
                rope.stream = water;
                rope.floater = new GameObject("Float", typeof(Rigidbody)).AddComponent<Floater>();
                rope.floater.stream = water;
                rope.floaterTransform = rope.floater.transform;
                rope.floaterRb = rope.floater.GetComponent<Rigidbody>();
                rope.lureTransform = new GameObject("Hook", typeof(Rigidbody)).transform;
                rope.lureRb = rope.lureTransform.GetComponent<Rigidbody>();
                // Moves every UnityEngine.Object held in a public field of the rope under the
                // rope: a GameObject is used as it is, a component by its GameObject. Null fields
                // fail the pattern. The water is excluded so the lake is not pulled under the
                // rope, and the rope is excluded so it is not parented to itself.
                foreach (var f in typeof(RopePrefab).GetFields())
                    if (f.GetValue(rope) is Object part && part != water && part != rope)
                        (part as GameObject ?? ((Component)part).gameObject).transform.SetParent(rope.transform);
                // Written by reflection; the first test expects rod.rope to be set once the shed
                // rod is clicked.
                Set(r.Player, "ropePrefab", rope);

                var camera = r.Eye.gameObject;
                r.Player.lockCameraMovement = camera.AddComponent<LockCameraMovement>();
                r.Player.lockCameraMovement.thisCam = camera.GetComponent<Camera>();
                // Starts disabled because the tests expect sitting at the spot to turn it on.
                r.Player.lockCameraMovement.enabled = false;

                var canvas = new GameObject("FishingMinigame");
                // The canvas starts inactive, so the FishingUIManager under it is not active and
                // enabled until a strike shows the canvas. Tests wait on
                // reeling.isActiveAndEnabled for the start and on the canvas going inactive for
                // the end of reeling.
                canvas.SetActive(false);
                reeling = CabinRig.Sounding(SceneKit.Make<FishingUIManager>("Reeling", canvas.transform));
                Set(reeling, "leftPivot", new GameObject("Left").transform);
                Set(reeling, "rightPivot", new GameObject("Right").transform);
                // The pivots sit at x −2 and x 2, and the two sizes below make the hook 1 wide
                // against a fish bar 11 wide.
                Get<Transform>(reeling, "leftPivot").localPosition = Vector3.left * 2f;
                Get<Transform>(reeling, "rightPivot").localPosition = Vector3.right * 2f;
                Get<RectTransform>(reeling, "hookFishBar").sizeDelta = new Vector2(11f, 1f);
                Get<RectTransform>(reeling, "hookTransform").sizeDelta = new Vector2(1f, 1f);

                caughtPanel = SceneKit.Make<FishCaughtUI>("FishCaught");
                caughtPanel.fishName = new GameObject("FishName").AddComponent<TextMeshProUGUI>();
                rod = CabinRig.Sounding(SceneKit.Make<FishingRod>("FishingRod", r.Eye));
                // The held rod stays inactive until the shed rod is clicked; the first test checks
                // that it becomes active then.
                rod.gameObject.SetActive(false);
                rodModel = new GameObject("RodModel").AddComponent<FishingRodChild>();
                rodModel.fishingRod = rod;
                rodModel.transform.SetParent(rod.transform);
                rod.cabinGameManager = r.Manager;
                rod.cabinUIManager = r.Ui;
                rod.interactableObjectUI = r.Crosshair;
                rod.firstPersonController = r.Player.firstPersonController;
                // Three hidden bucket slots. Keeping a carp shows the slot for that catch: the
                // tests expect slot 0 after the first carp and slot 2 after the third.
                rod.carpsInBucket = new[] { new GameObject("Carp1"), new GameObject("Carp2"), new GameObject("Carp3") };
                foreach (var carp in rod.carpsInBucket) carp.SetActive(false);
                rod.splashEffectPrefab = new GameObject("SplashFX", typeof(ParticleSystem));
                rod.splashSFXPrefab = new GameObject("SplashSFX", typeof(AudioSource));
                rod.fishingMinigameCanvas = canvas;
                rod.fishingUIManager = reeling;
                rod.fishCaughtUI = caughtPanel;
                Set(reeling, "fishingRod", rod);
                r.Player.fishingRod = rod;

                shedRod = SceneKit.Make<FishingRodPickable>("ShedRod");
                shedRod.cabinGameManager = r.Manager;
                r.Manager.cabinHouseManager = SceneKit.Make<CabinHouseManager>();
                shed = r.Manager.cabinHouseManager.shedManager = SceneKit.Make<ShedManager>();
                shed.playerController = r.Player;
                shed.firstPersonController = r.Player.firstPersonController;
                shed.cabinGameManager = r.Manager;
                shed.cabinUIManager = r.Ui;
                shed.fishingRod = rod;
                shed.rod1 = shedRod;
                shed.rod2 = SceneKit.Make<FishingRodPickable>("ShedRod2");
                shed.shrimpCanPickable = SceneKit.Make<Bait>("Prawns");
                shed.cheeseCanPickable = SceneKit.Make<Bait>("Cheese");
                shed.maggotsPickable = SceneKit.Make<Bait>("Maggots");
                shed.cornCanPickable = SceneKit.Make<Bait>("Corn");
                // Only bit 18 is set, matching layer 18, which the first test gives the fishing
                // board before aiming at it.
                shed.layerMask = 1 << 18;
                cornCan = shed.cornCan;
                cornCan.AddComponent<BoxCollider>();
                // Parks the can 20 units below the origin, out of the way of other aims.
                cornCan.transform.position = Vector3.down * 20f;
                shed.MakeBaitInteractable();

                mikeAtShed = r.Manager.mikeCabin = SceneKit.Make<MikeCabin>("MikeAtShed");
                // With Mike in the FishingTalking state, the first test expects the Mike Fishing
                // Conversation to open after the rod is picked up.
                mikeAtShed.state = MikeCabin.State.FishingTalking;
                Set(mikeAtShed, "cabinGameManager", r.Manager);
                Get<UnityEngine.Animations.Rigging.MultiAimConstraint>(mikeAtShed, "aimConstraint").data.sourceObjects = new UnityEngine.Animations.Rigging.WeightedTransformArray(1);
                mike = r.Manager.mikeFishing = SceneKit.Make<MikeFishing>("MikeFishing");
                // Mike at the lake starts inactive; tests switch him on at the point where he
                // would be at the water.
                mike.gameObject.SetActive(false);
                Set(mike, "cabinGameManager", r.Manager);
                seat = SceneKit.Make<FishingSitDown>("FishingChair");
                seat.cabinGameManager = r.Manager;

                hiker = SceneKit.Make<CabinHiker>("Hiker");
                hiker.animator = hiker.gameObject.AddComponent<Animator>();
                hiker.navAgent = hiker.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
                hiker.gameObject.AddComponent<CapsuleCollider>();
                hiker.player = r.Player.transform;
                hiker.cabinGameManager = r.Manager;
                hiker.transform.position = new Vector3(-10f, 0f, 20f);
                hiker.WaypointAcrossBridge.position = new Vector3(10f, 0f, 20f);
                // The hiker starts hidden at x −10 and the bridge waypoint is at x 10, both on the
                // z 20 line, so his walk crosses x 0. That is where the second test fires the
                // bridge's middle trigger.
                hiker.gameObject.SetActive(false);
                Set(r.Manager, "cabinHiker", hiker);
            });
        }

        /// <summary>The Cast animation's events on the rod model, in the order the clip fires them.</summary>
        void CastAnimation()
        {
            // Resetting the trigger clears the cast request the press set; then BringBack runs
            // before MoveFloater, the order the clip uses.
            rod.animator.ResetTrigger("Cast");
            rodModel.BringBack();
            rodModel.MoveFloater();
        }

        /// <summary>Tilts the standing player's view down by the given degrees (the mouse's Y axis).</summary>
        static void LookDown(float degrees)
        {
            // The axis gets half the angle for one step. LookDown(40) sets Mouse Y to −20; a later
            // LookDown(−36) sets +18, leaving the view 4 degrees below where it started.
            Engine.SetAxis("Mouse Y", -degrees / 2f);
            Engine.Step();
        }

        /// <summary>Casts at the water ahead: the float flies, lands (the water's trigger) and bobs.</summary>
        void CastIntoWater(int seed)
        {
            // Seeds Unity's generator so that the random draws after the cast repeat identically
            // on every run.
            Random.InitState(seed);
            CabinRig.Press(KeyCode.Mouse0);
            // The press is expected to set Cast on the animator; the float is launched by the
            // events CastAnimation replays.
            Assert.True(rod.animator.GetBool("Cast"));
            CastAnimation();
            Engine.Run(0.3f);
            // After 0.3 s of flight the float gets the water's trigger enter. The helper then
            // waits up to 2 s for isKinematic, which marks the float as settled and bobbing.
            Engine.Trigger(rod.floater.gameObject, water.GetComponent<Collider>());
            Assert.True(Engine.RunUntil(() => rod.isKinematic, 2f));
        }

        [Fact]
        public void RodAndCornFromTheShedCatchACarpAtTheLakeThatMikeCheersKept()
        {
            BuildLake();

            // In the shed: the rod, corn on the hook, then a look at the fishing board.
            rig.Click(shedRod.gameObject);
            Assert.Same(shedRod, rig.Player.currentHoldingObject);
            Assert.True(rod.gameObject.activeSelf);
            Assert.NotNull(rod.rope);
            Assert.True(rig.Ui.fishingBaitCanvas.activeSelf);
            // Two seconds let the shed conversation open; FishingConvoIndex reads 4 at this point.
            Engine.Run(2f);
            Assert.Equal("Mike Fishing Conversation", PackageHost.Conversation);
            Assert.Equal(4, DialogueLua.GetVariable("FishingConvoIndex").asInt);
            rig.EndTalk();
            rig.Aim(cornCan);
            // Aiming at the can shows the PutOnHold hint. The right button then puts corn on the
            // hook, which shows on the rod and in the bait image.
            Assert.Equal("PutOnHold", rig.Controls);
            CabinRig.Press(KeyCode.Mouse1);
            Assert.Equal(FishingRod.OnRod.SweetCorn, rod.onRod);
            Assert.True(rod.corn.activeSelf);
            Assert.Same(rig.Ui.cornSprite, rig.Ui.baitImage.sprite);
            // Sends the can back below the scene so it cannot catch the aim at the board.
            cornCan.transform.position = Vector3.down * 20f;
            shed.fishingBoard.AddComponent<FishingInfoBoard>();
            shed.fishingBoard.layer = 18;
            rig.Aim(shed.fishingBoard);
            Assert.Equal("FishingBoard", rig.Controls);
            CabinRig.Press(KeyCode.Mouse0);
            Assert.True(rig.Ui.fishingInfoBoardParent.activeSelf);
            // While the board is open the first-person controller is off; Space closes the board.
            Assert.False(rig.Player.firstPersonController.enabled);
            CabinRig.Press(KeyCode.Space);
            Assert.False(rig.Ui.fishingInfoBoardParent.activeSelf);
            shed.fishingBoard.transform.position = Vector3.down * 20f;

            // At the lake: Mike has sat down and talks first; the player sits at the spot.
            mike.gameObject.SetActive(true);
            // SatDown opens Mike's talk at the lake, and 0.6 s later the index reads 6.
            mike.SatDown();
            Engine.Run(0.6f);
            Assert.Equal(6, DialogueLua.GetVariable("FishingConvoIndex").asInt);
            rig.EndTalk();
            rig.Click(seat.gameObject);
            // Sitting takes up to 3 s and must turn the camera lock on. The extra second lets the
            // sit finish before the cast.
            Assert.True(Engine.RunUntil(() => rig.Manager.isSittingFishing, 3f));
            Assert.True(rig.Player.lockCameraMovement.enabled);
            Engine.Run(1f);

            CastIntoWater(7);
            // A float beyond z 5 has cleared the water's near edge at z 2.
            Assert.True(rod.floaterTransform.position.z > 5f);
            Assert.True(rod.lureReached);
            // Instantiated copies take the prefab name plus "(Clone)", so the prefix finds the
            // splash that was spawned.
            Assert.NotNull(Object.FindObjectsOfType<ParticleSystem>().FirstOrDefault(p => p.name.StartsWith("SplashFX(")));

            // A bite within 12 s: the hint shows, and a click strikes.
            Assert.True(Engine.RunUntil(() => rod.fishHit, 13f));
            // The 13 s wait allows a second of margin over the 12 s bite window, after which the
            // Hit hint must be showing.
            Assert.Equal("Hit", rig.Controls);
            CabinRig.Press(KeyCode.Mouse0);
            // The strike must open the reeling within 2 s and put the player in the
            // FishingMinigame state.
            Assert.True(Engine.RunUntil(() => reeling.isActiveAndEnabled, 2f));
            Assert.Equal(CabinGameManager.PlayerState.FishingMinigame, rig.Manager.currentPlayerState);

            // Reeling: the Horizontal axis keeps the hook on the fish until the bar is full.
            Transform fish = Get<Transform>(reeling, "fishMarker"), hook = Get<RectTransform>(reeling, "hookTransform");
            Assert.True(Engine.RunUntil(() =>
            {
                // Each frame pushes the hook towards the fish. Sign gives −1 when the fish is left
                // of the hook and +1 otherwise, including when they are level: fish at x −3 and
                // hook at x 1 gives −1. The loop ends when the canvas closes, within 40 s.
                Engine.SetAxis("Horizontal", Mathf.Sign(fish.localPosition.x - hook.localPosition.x));
                return !rod.fishingMinigameCanvas.activeSelf;
            }, 40f));
            // Zeroes the axis so it does not carry into later frames; after 1.1 s the catch panel
            // names the fish.
            Engine.SetAxis("Horizontal", 0f);
            Engine.Run(1.1f);
            Assert.Equal("Common Carp", caughtPanel.fishName.text);
            Assert.True(caughtPanel.commonCarp.activeSelf);
            Assert.True(rod.fishCaughtUIParent.activeSelf);

            rod.Keep(); // the catch panel's Keep button
            // This is the first kept carp: the static count goes from 0 to 1 and bucket slot 0
            // shows.
            Assert.Equal(1, FishingRod.carpCaught);
            Assert.True(rod.carpsInBucket[0].activeSelf);
            Assert.False(rod.fishCaughtUIParent.activeSelf);
            Engine.Run(0.6f);
            // 0.6 s after the keep, Mike's cheer has moved the index to 7 and the player is
            // talking.
            Assert.Equal(7, DialogueLua.GetVariable("FishingConvoIndex").asInt);
            Assert.True(rig.Manager.playerTalking);
            Assert.Empty(Engine.Exceptions);
        }
    
        [Fact]
        public void TheFirstCastAfterACarpSendsTheHikerAcrossTheBridgeWhereHeStopsToLookThenLeaves()
        {
            // With one carp already caught, this test's first cast counts as the first cast after
            // a carp.
            FishingRod.carpCaught = 1;
            BuildLake();
            // The bridge's middle trigger, as the scene wires it to the hiker.
            var middle = new GameObject("BridgeMiddle", typeof(BoxCollider)).AddComponent<TriggerEventInvoker>();
            middle.enterGameObject = hiker.gameObject;
            middle.onTriggerEnterEvent = new UnityEngine.Events.UnityEvent();
            middle.onTriggerEnterEvent.AddListener(hiker.StopAndLookAtPlayerThenContinueWalking);
            // The shed rod is marked as picked up before. Cheese goes straight on with
            // SetLureOrBait instead of coming from a can.
            shed.pickedUpRodOnce = true;
            rig.Click(shedRod.gameObject);
            rod.SetLureOrBait(FishingRod.OnRod.Cheese);
            rig.Click(seat.gameObject);
            Assert.True(Engine.RunUntil(() => rig.Manager.isSittingFishing, 3f));
            Engine.Run(1f);
            // The hiker is still hidden after sitting, so it is the cast that brings him out.
            Assert.False(hiker.gameObject.activeSelf);

            CastIntoWater(1);
            Assert.True(hiker.gameObject.activeSelf);
            Assert.True(rig.Manager.cabinHikerWalkDone);
            // Walking from x −10 towards the waypoint at x 10, he reaches the bridge middle at x 0
            // within 5 s.
            Assert.True(Engine.RunUntil(() => hiker.transform.position.x >= 0f, 5f));
            Engine.Trigger(middle.gameObject, hiker.GetComponent<Collider>());
            Vector3 stop = hiker.transform.position;
            Engine.Run(4f);
            // He must not move at all for the 4 s after the trigger.
            Assert.Equal(stop, hiker.transform.position);
            Vector3 toPlayer = rig.Player.transform.position - stop;
            // The height difference is removed so only his horizontal facing counts; it must be
            // within 10 degrees of the player.
            Assert.True(Vector3.Angle(hiker.transform.forward, new Vector3(toPlayer.x, 0f, toPlayer.z)) < 10f);
            // Unity's == reports a destroyed object as null, so this waits up to 6 s for the hiker
            // to be removed.
            Assert.True(Engine.RunUntil(() => hiker == null, 6f));
            Assert.True(Logged("!Hiker stop and turn"));
            Assert.Empty(Engine.Exceptions);
        }
    
        [Fact]
        public void CastsAreRefusedOnAnEmptyRodAtTheFeetAndBeyondFifteenMetresAndAFloatOnMikeMakesHimTalk()
        {
            BuildLake();
            shed.pickedUpRodOnce = true;
            rig.Click(shedRod.gameObject);
            // With nothing on the hook the cast is refused: the EmptyFishingRod subtitle shows and
            // the error sound plays.
            CabinRig.Press(KeyCode.Mouse0);
            Assert.Equal("EmptyFishingRod", rig.Subtitle.text);
            Assert.True(Get<AudioSource>(rod, "errorAS").isPlaying);

            rod.SetLureOrBait(FishingRod.OnRod.Maggots);
            // 40 degrees down aims the cast at the player's own feet.
            LookDown(40f);
            CabinRig.Press(KeyCode.Mouse0);
            Assert.Equal("CloseToGround", rig.Subtitle.text);
            // Raising the view by 36 degrees leaves it 4 below where it started, and the cast
            // would land beyond reach. It is refused, but casting stays allowed.
            LookDown(-36f);
            CabinRig.Press(KeyCode.Mouse0);
            Assert.Equal("TooFar", rig.Subtitle.text);
            Assert.True(rod.canCast);

            // Mike sits by the water, within reach; the float lands on him and comes back.
            mike.gameObject.SetActive(true);
            mike.satDownConvoDone = true;
            mike.gameObject.AddComponent<BoxCollider>();
            // Mike is placed 6 units straight ahead of the eye, inside the reach, with a collider
            // the float can hit.
            mike.transform.position = rig.Eye.position + rig.Eye.forward * 6f;
            rod.mike = mike.gameObject;
            CabinRig.Press(KeyCode.Mouse0);
            CastAnimation();
            // The float landing on Mike must start his conversation within 2 s.
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 2f));
            Assert.Equal("Mike Fishing Hit", PackageHost.Conversation);
            Assert.InRange(DialogueLua.GetVariable("MikeHitIndex").asInt, 1, 7);
            Assert.True(rod.canCast);
            Assert.False(rod.isKinematic);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AMissedBiteWaitsForTheNextAndAFishLostOnWrongBaitGetsMikesWrongBaitLine()
        {
            BuildLake();
            shed.pickedUpRodOnce = true;
            rig.Click(shedRod.gameObject);
            rod.SetLureOrBait(FishingRod.OnRod.Maggots);
            mike.gameObject.SetActive(true);
            mike.satDownConvoDone = true;
            rig.Click(seat.gameObject);
            Assert.True(Engine.RunUntil(() => rig.Manager.isSittingFishing, 3f));
            Engine.Run(1f);
            CastIntoWater(1);

            Assert.True(Engine.RunUntil(() => rod.fishHit, 13f));
            // Without a strike, 2.1 s after the bite the hit has lapsed, the hint is gone and a
            // new wait between 3 and 12 s has been drawn.
            Engine.Run(2.1f);
            Assert.False(rod.fishHit);
            Assert.Equal("", rig.Controls);
            Assert.InRange(rod.fishTimer, 3f, 12f);

            Assert.True(Engine.RunUntil(() => rod.fishHit, 13f));
            CabinRig.Press(KeyCode.Mouse0);
            Assert.True(Engine.RunUntil(() => reeling.isActiveAndEnabled, 2f));
            Transform fish = Get<Transform>(reeling, "fishMarker"), hook = Get<RectTransform>(reeling, "hookTransform");
            Assert.True(Engine.RunUntil(() =>
            {
                // The negated sign drives the hook away from the fish each frame, so the catch
                // fails and the canvas closes within 20 s.
                Engine.SetAxis("Horizontal", -Mathf.Sign(fish.localPosition.x - hook.localPosition.x));
                return !rod.fishingMinigameCanvas.activeSelf;
            }, 20f));
            Engine.SetAxis("Horizontal", 0f);
            Assert.True(Logged("Fish Lost"));
            Assert.True(rod.fishLostAs.isPlaying);
            // After the loss the state is Normal again and the camera lock is still on, so the
            // player is still seated.
            Assert.True(rig.Player.lockCameraMovement.enabled);
            Assert.Equal(CabinGameManager.PlayerState.Normal, rig.Manager.currentPlayerState);
            Engine.Run(1.6f);
            // Maggots were on the hook here; 1.6 s after the loss Mike's wrong-bait conversation
            // runs, with its index between 1 and 4.
            Assert.Equal("Mike Fishing Wrong Bait", PackageHost.Conversation);
            Assert.InRange(DialogueLua.GetVariable("FishingConvoWrongBaitIndex").asInt, 1, 4);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SweetCornBitesFollowTheBaitTableChubIncluded()
        {
            // Needs no lake; the drawn fish is read back from the private nextCatch after each
            // ChooseFish.
            var rod = new GameObject("FishingRod").AddComponent<FishingRod>();
            rod.onRod = FishingRod.OnRod.SweetCorn;
            var caught = new System.Collections.Generic.Dictionary<FishingRod.Fish, int>();
            // Seed 5 makes the 2000 draws repeat. The order check needs exactly these four fish to
            // come up, BlueGill most often, then CommonCarp, Chub and GoldFish.
            Random.InitState(5);
            for (int i = 0; i < 2000; i++)
            {
                rod.ChooseFish();
                FishingRod.Fish fish = Get<FishingRod.Fish>(rod, "nextCatch");
                caught.TryGetValue(fish, out int count);
                caught[fish] = count + 1;
            }
            Assert.Equal(new[] { FishingRod.Fish.BlueGill, FishingRod.Fish.CommonCarp, FishingRod.Fish.Chub, FishingRod.Fish.GoldFish },
                caught.OrderByDescending(c => c.Value).Select(c => c.Key));
            // As shares of the 2000 draws: Chub 7–13% and CommonCarp 30–40%.
            Assert.InRange(caught[FishingRod.Fish.Chub], 140, 260);
            Assert.InRange(caught[FishingRod.Fish.CommonCarp], 600, 800);
        }

        [Fact]
        public void TheThirdCarpKeptEndsTheFishingWithMikesCookingTalk()
        {
            // Two carp are already kept, so this Keep is the third.
            FishingRod.carpCaught = 2;
            BuildLake();
            mike.gameObject.SetActive(true);
            mike.satDownConvoDone = true;
            // The catch is set by reflection, so the test skips the cast and the reeling.
            Set(rod, "nextCatch", FishingRod.Fish.CommonCarp);
            rod.Keep();
            Assert.True(rod.carpsInBucket[2].activeSelf);
            Engine.Run(0.6f);
            Assert.Equal("Mike Cooking Main", PackageHost.Conversation);
            // The third carp must switch to the cooking conversation at index 1 and mark the
            // fishing as done.
            Assert.Equal(1, DialogueLua.GetVariable("MikeCookingConvoIndex").asInt);
            Assert.True(rig.Manager.fishingDone);
            Assert.Empty(Engine.Exceptions);
        }

    }
}
