/*
 * Checks the dinner sequence: Mike serving from the cooked casserole, the plate stack, eating on
 * the couch, washing both plates, and Mike's swap for his after-dinner self. BuildDinner adds
 * several objects to the kitchen build: a plate stack that clones an inactive empty plate, the
 * full fish plate the player is handed, and the couch dinner with three food presets and counters
 * on its start and finish events. It also adds two stackable plates, the sink with its clickable
 * edge and washing slider, an inactive MikePostEating, and fixed positions for Mike's route
 * points. The first test plays the whole dinner in order; the second checks the stack's limits and
 * the eating-sounds setting.
 */
using System.Linq;
using Player;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.CabinGames
{
    public class DinnerTests : KitchenTest
    {
        PlateGenerator plates;
        EatableFish dinner;
        MiniCoolerItems playerPlate, mikesPlate;
        Sink sink;
        SinkClickable sinkEdge;
        /// <summary>
        /// Counts the dinner's OnStartEating and OnFinishEating raises; one full meal must give
        /// exactly one of each.
        /// </summary>
        int started, finished;

        /// <summary>The plates stack, the fish plate the player serves, the dinner on the couch's table and the sink.</summary>
        void BuildDinner() => BuildKitchen(r =>
        {
            // The stack clones platePrefab, so each plate it gives is named "Plate(Clone)", the
            // name both tests look for.
            plates = CabinRig.Sounding(SceneKit.Make<PlateGenerator>("PlatesStack"));
            var emptyPlate = Item<CasseroleIngredientObject>("Plate", o => o.IngredientType = CasseroleRecipie.EmptyPlate);
            emptyPlate.gameObject.SetActive(false);
            Set(plates, "platePrefab", emptyPlate);
            Set(plates, "cabinGameManager", r.Manager);
            Set(mike, "plateGenerator", plates);
            // The player is handed this object itself, not a copy: its name, FishPlate, is what
            // the test reads after serving.
            var fishPlate = Item<CasseroleIngredientObject>("FishPlate", o => o.IngredientType = CasseroleRecipie.EmptyPlate);
            fishPlate.gameObject.SetActive(false);
            Set(r.Player, "fishPlateFull", fishPlate);

            dinner = CabinRig.Sounding(SceneKit.Make<EatableFish>("DinnerOnTheCouchTable"));
            // The presets are full, half and bones; the first bite swaps full for half, and a
            // later bite shows the bones.
            Set(dinner, "foodPresets", new[] { new GameObject("Full"), new GameObject("Half"), new GameObject("Bones") });
            dinner.OnStartEating += () => started++;
            dinner.OnFinishEating += () => finished++;

            playerPlate = Item<CasseroleIngredientObject>("PlayerPlate", o => o.IngredientType = CasseroleRecipie.StackablePlate);
            mikesPlate = Item<CasseroleIngredientObject>("MikesPlate", o => o.IngredientType = CasseroleRecipie.StackablePlate);
            sink = CabinRig.Sounding(SceneKit.Make<Sink>("Sink"));
            sinkEdge = SceneKit.Make<SinkClickable>("SinkEdge");
            sinkEdge.cabinGameManager = r.Manager;
            Set(r.Player, "sink", sink);
            r.Ui.dishWashingSlider = SceneKit.Make<DishWashingSlider>("DishWashingSlider");

            // The after-dinner Mike starts inactive, with an Animator and a NavMeshAgent, until
            // Mike gets up from the sofa.
            r.Manager.mikePostEating = SceneKit.Make<MikePostEating>("MikeAfterDinner");
            r.Manager.mikePostEating.gameObject.AddComponent<Animator>();
            r.Manager.mikePostEating.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
            Set(r.Manager.mikePostEating, "cabinGameManager", r.Manager);
            r.Manager.mikePostEating.gameObject.SetActive(false);

            // Mike's route: take-out (2,0,2), placing (2,0,4), plates (4,0,4), the sofa at
            // (-4,0,4) and the seat at (-5,0,4).
            Get<Transform>(mike, "takeOutCasserolePoint").position = new Vector3(2f, 0f, 2f);
            Get<Transform>(mike, "placeCasserolePoint").position = new Vector3(2f, 0f, 4f);
            Get<Transform>(mike, "platePickupPoint").position = new Vector3(4f, 0f, 4f);
            Get<Transform>(mike, "livingRoomSofaPoint").position = new Vector3(-4f, 0f, 4f);
            Get<Transform>(mike, "sitOnSofaPoint").position = new Vector3(-5f, 0f, 4f);
        });

        [Fact]
        public void ServedFromTheCasseroleThePlayerEatsInFrontOfTheTVAndWashesBothPlates()
        {
            BuildDinner();
            // Mike takes the cooked casserole out (his clips' events), serves himself, and asks to eat by the TV.
            mike.EndConvoGoToOven();
            // Mike's clip events are called by hand in order, and each arrival is checked by exact
            // position within six seconds.
            Assert.True(Engine.RunUntil(() => mike.transform.position == Get<Transform>(mike, "takeOutCasserolePoint").position, 6f));
            mike.GoToCasserolePlacePoint();
            Assert.True(Engine.RunUntil(() => mike.transform.position == Get<Transform>(mike, "placeCasserolePoint").position, 6f));
            // Placing the casserole and taking his plate hides the second fish and opens the
            // eating talk at index 6, in the Eating sequence.
            mike.PlaceCasseroleAndPickupPlate();
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 10f));
            Assert.Equal(6, DialogueLua.GetVariable("MikeCookingConvoIndex").asInt);
            Assert.Equal(SequenceType.Eating, rig.Manager.CurrentSequence);
            Assert.False(Get<Renderer>(casserole, "fish2").gameObject.activeSelf);
            rig.EndTalk(mike.EndConvoTryTurnTowardsLivingRoomSofa);

            // An empty hand takes a cloned plate; clicking the casserole with it swaps in the full
            // fish plate, hides the first fish and plays the serving sound.
            rig.Click(plates.gameObject);
            Assert.Equal("Plate(Clone)", rig.Player.currentHoldingObject.name);
            rig.Click(casserole.gameObject);
            Assert.Equal("FishPlate", rig.Player.currentHoldingObject.name);
            Assert.False(Get<Renderer>(casserole, "fish1").gameObject.activeSelf);
            Assert.Contains(Engine.Played, p => p.clip == Get<AudioClip>(casserole, "takeFishInPlateSFX"));
            // Mike counts as seated once he is parented to the sofa seat point.
            Assert.True(Engine.RunUntil(() => mike.transform.parent == Get<Transform>(mike, "sitOnSofaPoint"), 10f));

            // On the couch: no bite before the TV is on; the TV's click (the scene's event) lets the player eat.
            rig.Click(dinner.gameObject);
            // Before the TV is on, a click on the dinner only brings up TVShowEat.
            Assert.Equal("TVShowEat", rig.Subtitle.text);
            // The TV click sets Mike's isTVOn, and the dinner's flag is set by hand, as the
            // scene's event would set it.
            rig.Click(tv.gameObject);
            dinner.HasTurnedOnTV = true;
            Assert.True(Get<bool>(mike, "isTVOn"));
            GameObject[] presets = Get<GameObject[]>(dinner, "foodPresets");
            // The first bite shows half and plays the eating sound; a bite right after does not
            // yet show the bones, one five seconds later does, and after five more a click only
            // says DoneWithIt.
            rig.Click(dinner.gameObject);
            Assert.True(presets[1].activeSelf && !presets[0].activeSelf);
            Assert.True(Get<AudioSource>(dinner, "audioSource").isPlaying);
            rig.Click(dinner.gameObject);
            Assert.False(presets[2].activeSelf);
            Engine.Run(5f);
            rig.Click(dinner.gameObject);
            Assert.True(presets[2].activeSelf);
            Engine.Run(5f);
            rig.Click(dinner.gameObject);
            Assert.Equal("DoneWithIt", rig.Subtitle.text);
            Assert.Equal((1, 1), (started, finished));

            // Both plates to the sink: one in each hand.
            CabinRig.Press(KeyCode.G);
            // Clicked empty-handed, the sink edge asks for plates; clicked with one plate, it asks
            // for both.
            rig.Click(sinkEdge.gameObject);
            Assert.Equal("GetPlates", rig.Subtitle.text);
            rig.Click(playerPlate.gameObject);
            rig.Click(sinkEdge.gameObject);
            Assert.Equal("DoBothPlates", rig.Subtitle.text);
            rig.Click(mikesPlate.gameObject);
            // The second plate goes into the second hand slot.
            Assert.Same(mikesPlate, rig.Player.currentSecondHoldingObject);
            rig.Click(sinkEdge.gameObject);
            // At 1.6 s both plates are hidden, the water sound and particles run, the slider shows
            // and the sitting camera is active.
            Engine.Run(1.6f);
            Assert.False(playerPlate.gameObject.activeSelf || mikesPlate.gameObject.activeSelf);
            Assert.True(sink.washingDishes.isPlaying && sink.washingPS1.isPlaying);
            Assert.True(rig.Ui.dishWashingSlider.sliderParent.activeSelf);
            Assert.True(rig.Player.sittingCam.isActiveAndEnabled);
            // Sixteen seconds later the washed plates show, the particles and slider stop, and 2.1
            // s after that the walking controller is back.
            Engine.Run(16f);
            Assert.True(sink.washedPlates.activeSelf);
            Assert.False(sink.washingPS1.isPlaying);
            Assert.False(rig.Ui.dishWashingSlider.sliderParent.activeSelf);
            Engine.Run(2.1f);
            Assert.True(rig.Player.firstPersonController.isActiveAndEnabled);

            // Mike gets up from the sofa (the scene's call once his plate is done): his plate goes on
            // the table and the hide-and-seek Mike takes his place.
            mike.GetUpFromSofa();
            // 2.1 s after getting up, Mike's plate is on the table, this Mike is inactive and the
            // after-dinner Mike is active at the same position.
            Engine.Run(2.1f);
            Assert.True(Get<GameObject>(mike, "mikePlateOnTable").activeSelf);
            Assert.False(mike.gameObject.activeSelf);
            Assert.True(rig.Manager.mikePostEating.gameObject.activeSelf);
            Assert.Equal(mike.transform.position, rig.Manager.mikePostEating.transform.position);
            Assert.Empty(Engine.Exceptions);
        }
    
        [Fact]
        public void PlatesComeOnlyToAnEmptyHandTheTwentiethMakesAMessAndBitesAreSilentWithEatingSoundsOff()
        {
            BuildDinner();
            // A held fish blocks the stack: clicking it leaves the fish in hand.
            rig.Click(fish1.gameObject);
            rig.Click(plates.gameObject);
            Assert.Same(fish1, rig.Player.currentHoldingObject);
            CabinRig.Press(KeyCode.G);
            // Each round takes a plate and then presses G; the mess line must not show before the
            // twentieth plate and must show after it, with twenty clones present and twenty get
            // sounds played.
            for (int plate = 1; plate <= 20; plate++)
            {
                Assert.NotEqual("MadeMess", rig.Subtitle.text);
                rig.Click(plates.gameObject);
                CabinRig.Press(KeyCode.G);
            }
            Assert.Equal("MadeMess", rig.Subtitle.text);
            Assert.Equal(20, Object.FindObjectsOfType<MiniCoolerItems>().Count(p => p.name == "Plate(Clone)"));
            Assert.Equal(20, Engine.Played.Count(p => p.clip == Get<AudioClip>(plates, "plateGetSFX")));

            // With the eating-sounds preference at 0, a bite still shows the half preset but plays
            // no sound.
            PlayerPrefs.SetInt(PlayerPrefKeys.EATING_SOUNDS, 0);
            dinner.HasTurnedOnTV = true;
            rig.Click(dinner.gameObject);
            Assert.True(Get<GameObject[]>(dinner, "foodPresets")[1].activeSelf);
            Assert.False(Get<AudioSource>(dinner, "audioSource").isPlaying);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
