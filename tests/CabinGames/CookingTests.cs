using System;
using System.Linq;
using Player;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.CabinGames
{
    public class CookingTests : GameTest
    {
        CabinRig rig;
        MikeCabinCookController mike;
        MarinadeDish bowl;
        CasseroleDish casserole;
        MiniCoolerItems[] spices;
        MiniCoolerItems fish1, fish2, veggies;
        Oven oven;
        CabinDoorWithLight ovenDoor;

        static Image[] Ticks(int count) => Enumerable.Range(0, count).Select(i => new GameObject("Tick", typeof(RectTransform)).AddComponent<Image>()).ToArray();

        /// <summary>Something the player can carry (the cooler's groceries), tagged as an ingredient.</summary>
        static MiniCoolerItems Item<TTag>(string name, Action<TTag> tag) where TTag : Component
        {
            var item = new GameObject(name, typeof(Rigidbody)).AddComponent<MiniCoolerItems>();
            Set(item, "holdingScale", Vector3.one);
            tag(item.gameObject.AddComponent<TTag>());
            return item;
        }

        /// <summary>The kitchen: the marinade bowl with its seven spices, the casserole, the fish, the oven and Mike.</summary>
        void BuildKitchen()
        {
            rig = CabinRig.Build(r =>
            {
                r.Manager.fishingDone = true;
                r.Manager.cabinHouseManager = SceneKit.Make<CabinHouseManager>();
                r.Manager.cabinHouseManager.playerPositionCabin = CabinHouseManager.PositionCabin.Kitchen;

                bowl = CabinRig.Sounding(SceneKit.Make<MarinadeDish>("MarinadeBowl"));
                bowl.gameObject.AddComponent<StandardPickable>();
                bowl.gameObject.AddComponent<Rigidbody>();
                bowl.gameObject.AddComponent<AudioSource>();
                bowl.gameObject.AddComponent<CasseroleIngredientObject>().IngredientType = CasseroleRecipie.Marinade;
                bowl.cabinGameManager = r.Manager;
                bowl.layerMask = 1;
                bowl.cross = Ticks(7);
                bowl.images = Ticks(2);
                Set(bowl, "ingredients", Enum.GetValues(typeof(MarinadeRecipe)).Cast<MarinadeRecipe>()
                    .Select(t => new MarinadeIngredient { type = t, gameObject = new GameObject(t + "InBowl"), addSFX = Engine.CreateAsset<AudioClip>(t + "SFX", 1f) }).ToArray());
                spices = Enum.GetValues(typeof(MarinadeRecipe)).Cast<MarinadeRecipe>()
                    .Select(t => Item<MarinadeIngredientObject>(t.ToString(), o => Set(o, "<IngredientType>k__BackingField", t))).ToArray();

                casserole = CabinRig.Sounding(SceneKit.Make<CasseroleDish>("Casserole"));
                casserole.gameObject.AddComponent<StandardPickable>();
                casserole.gameObject.AddComponent<Rigidbody>();
                casserole.gameObject.AddComponent<AudioSource>();
                casserole.gameObject.AddComponent<BoxCollider>();
                casserole.cabinGameManager = r.Manager;
                casserole.marinade = bowl;
                casserole.layerMask = 1;
                casserole.cross = Ticks(3);
                // What each ingredient shows in the dish: the two fish and the veggies' renderers.
                Set(casserole, "ingredients", new[] { ("fish1", CasseroleRecipie.Fish1), ("fish2", CasseroleRecipie.Fish2), ("veggies", CasseroleRecipie.ChoppedVeggies) }
                    .Select(i => new CasseroleIngredient { type = i.Item2, gameObject = Get<Renderer>(casserole, i.Item1).gameObject, addSFX = Engine.CreateAsset<AudioClip>(i.Item2 + "SFX", 1f) }).ToArray());
                fish1 = Item<CasseroleIngredientObject>("Carp1", o => o.IngredientType = CasseroleRecipie.Fish1);
                fish2 = Item<CasseroleIngredientObject>("Carp2", o => o.IngredientType = CasseroleRecipie.Fish2);
                veggies = Item<CasseroleIngredientObject>("VeggiePlate", o => o.IngredientType = CasseroleRecipie.ChoppedVeggies);
                Set(casserole, "veggiePlate", veggies.gameObject);

                oven = CabinRig.Sounding(SceneKit.Make<Oven>("Oven"));
                Get<MeshRenderer>(oven, "ovenMeshRenderer").sharedMaterial = Engine.CreateAsset<Material>("Oven");
                ovenDoor = SceneKit.Make<CabinDoorWithLight>("OvenDoor");
                ovenDoor.affectsAudioMixer = false;
                Set(oven, "ovenDoor", ovenDoor);
                Set(oven, "doorNotInteractibleTrigger", SceneKit.Make<TriggerActionOnInteract>("OvenDoorLocked"));

                mike = CabinRig.Sounding(SceneKit.Make<MikeCabinCookController>("Mike"));
                Set(mike, "navMeshAgent", mike.gameObject.AddComponent<NavMeshAgent>());
                Set(mike, "animator", mike.gameObject.AddComponent<Animator>());
                mike.gameObject.AddComponent<MikeKitchenAnimationEvents>();
                Set(mike, "cabinGameManager", r.Manager);
                Set(mike, "casserole", casserole);
                Set(mike, "interactableTV", SceneKit.Make<InteractableTV>("LivingRoomTV"));
                Set(mike, "fridgeDoor", SceneKit.Make<CabinDoor>("Fridge"));
                Set(mike, "miniFridgeDoor", SceneKit.Make<CabinDoor>("MiniFridge"));
                Set(mike, "iceboxConvoTrigger", SceneKit.Make<TriggerActionOnInteract>("IceBox"));
                Set(mike, "playerTransform", r.Player.transform);
                Get<Transform>(mike, "bucketPickupPoint").position = new Vector3(3f, 0f, 0f);
                Get<Transform>(mike, "fishWashPoint").position = new Vector3(3f, 0f, 3f);
                Set(r.Manager, "mikeCabinCookController", mike);
            });
        }

        [Fact]
        public void MarinadeFishAndVeggiesGoInTheCasseroleThatCooksInTheClosedOven()
        {
            BuildKitchen();
            // The end of Mike's carp talk sends him off with the bucket; in the kitchen he asks for the marinade.
            mike.EndConvoGoToBucket();
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 10f));
            Assert.Equal("Mike Cooking", PackageHost.Conversation);
            Assert.Equal(2, DialogueLua.GetVariable("MikeCookingConvoIndex").asInt);
            Assert.Equal(SequenceType.Cooking, rig.Manager.CurrentSequence);
            rig.EndTalk(mike.EndConvoWashFishes);

            rig.Click(bowl.gameObject);
            Assert.Equal("ThrowInIngredients", rig.Subtitle.text);
            Assert.True(bowl.todoCanvas.activeSelf);
            rig.Click(spices[0].gameObject);
            rig.Click(bowl.gameObject);
            Assert.True(spices[0] == null);
            Assert.True(bowl.cross[4].gameObject.activeSelf); // ginger paste, fifth on the list
            rig.Click(bowl.gameObject);
            Assert.Equal("MissingIngredient", rig.Subtitle.text);
            foreach (MiniCoolerItems spice in spices.Skip(1))
            {
                rig.Click(spice.gameObject);
                rig.Click(bowl.gameObject);
            }
            Assert.True(bowl.cross.All(tick => tick.gameObject.activeSelf));
            Assert.True(Get<GameObject>(bowl, "marinade").activeSelf);
            Assert.Equal(7, Engine.Played.Count(p => p.clip.name.EndsWith("SFX") && p.source.gameObject == bowl.gameObject));

            // The marinade only goes on the two fish.
            rig.Click(bowl.gameObject);
            Assert.Same(bowl.GetComponent<StandardPickable>(), rig.Player.currentHoldingObject);
            rig.Click(casserole.gameObject);
            Assert.Equal("CasseroleFishes", rig.Subtitle.text);
            CabinRig.Press(KeyCode.G);
            foreach (GameObject item in new[] { fish1.gameObject, fish2.gameObject, bowl.gameObject })
            {
                rig.Click(item);
                rig.Click(casserole.gameObject);
            }
            Assert.True(casserole.cross[0].gameObject.activeSelf && casserole.cross[1].gameObject.activeSelf);
            Assert.True(veggies.gameObject.activeSelf);
            Engine.Run(3.1f); // Mike asks for the veggies once the marinade is in
            Assert.Equal(7, DialogueLua.GetVariable("MikeCookingConvoIndex").asInt);
            rig.EndTalk(mike.EndConvo);

            CabinRig.Press(KeyCode.G);
            rig.Click(veggies.gameObject);
            rig.Click(casserole.gameObject);
            Assert.True(casserole.canHold);
            Assert.True(casserole.cross[2].gameObject.activeSelf);
            rig.Click(mike.gameObject);
            Assert.Equal(8, DialogueLua.GetVariable("MikeCookingConvoIndex").asInt);
            rig.EndTalk(mike.EndConvo);

            // Into the oven: open the door, put the dish in, close it; it starts after two seconds.
            rig.Click(casserole.gameObject);
            Assert.Same(casserole.GetComponent<StandardPickable>(), rig.Player.currentHoldingObject);
            rig.Click(ovenDoor.gameObject);
            Engine.Run(0.6f);
            rig.Click(oven.gameObject);
            Assert.Null(rig.Player.currentHoldingObject);
            Assert.Same(Get<Transform>(oven, "placePoint"), casserole.transform.parent);
            Assert.True(casserole.isPlacedInOven);
            rig.Click(ovenDoor.gameObject);
            Engine.Run(2.6f);
            AudioSource running = Get<AudioSource>(oven, "audioSource");
            Assert.True(Get<AudioSource>(oven, "ovenBeep").isPlaying);
            Assert.True(running.isPlaying && running.loop);
            Assert.True(Get<MeshRenderer>(oven, "ovenMeshRenderer").material.IsKeywordEnabled("_EMISSION"));
            Assert.True(Get<Light>(ovenDoor, "pointLight").enabled);
            Assert.False(ovenDoor.isInteractable);

            oven.SetCasseroleIsCooked(); // the cooking time is up (the scene's timer)
            oven.OvenComplete();
            Assert.False(running.isPlaying);
            Assert.True(casserole.canHold);
            Engine.Run(2.1f);
            Assert.True(ovenDoor.isInteractable);
            Assert.Empty(Engine.Exceptions);
        }
    
        [Fact]
        public void MikeFetchesTheVeggiesTalksFacingTheChoppingBoardThenTurnsToThePlayerTheSceneGaveHim()
        {
            BuildKitchen();
            Transform fridge = Get<Transform>(mike, "fridgeOpenPoint"), board = Get<Transform>(mike, "veggieChopPoint");
            fridge.position = new Vector3(0f, 0f, 4f);
            board.SetPositionAndRotation(new Vector3(4f, 0f, 4f), Quaternion.Euler(0f, 90f, 0f));
            mike.transform.position = Get<Transform>(mike, "fishWashPoint").position;

            mike.TurnToFridge(); // the fish-washing clip's last event
            Assert.True(Engine.RunUntil(() => Vector3.Distance(mike.transform.position, fridge.position) < 0.2f, 6f));
            Assert.False(Get<CabinDoor>(mike, "fridgeDoor").isInteractable);
            mike.GoToChoppingTable(); // the bag clip's event
            Assert.True(Engine.RunUntil(() => mike.transform.position == board.position, 6f));

            // The scene hands Mike the seated player's body; the placing clip's event starts the chopping.
            var seated = new GameObject("SittingRig").transform;
            seated.position = new Vector3(4f, 0f, 0f);
            mike.SetPlayerTransform(seated);
            mike.StartChoppingVeggies();
            Engine.Run(0.1f);
            Assert.Equal("Mike Cooking", PackageHost.Conversation);
            Assert.Equal(4, DialogueLua.GetVariable("MikeCookingConvoIndex").asInt);
            Assert.True(Vector3.Angle(mike.transform.forward, board.forward) < 1f);
            Engine.Run(2f);
            Assert.True(Vector3.Angle(mike.transform.forward, seated.position - mike.transform.position) < 5f);

            rig.EndTalk(mike.EndConvoCutVeggies);
            Assert.True(Vector3.Angle(mike.transform.forward, board.forward) < 1f);
            Assert.Contains(Engine.Played, p => p.clip == Get<AudioClip>(mike, "veggieChoppingSFX"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheToDoListsFadeToTheirLowAlphasAndBackToTheirSoftOnes()
        {
            BuildKitchen();
            Graphic[] marinadeList = bowl.images.Concat<Graphic>(bowl.cross).ToArray();
            bowl.SetUITransparency(true); // the scene's call while the list is not in use
            Assert.All(marinadeList, g => Assert.Equal(0.1f, g.color.a, 3));
            bowl.SetUITransparency(false);
            Assert.All(bowl.images, g => Assert.Equal(0.39f, g.color.a, 3));
            Assert.All(bowl.cross, g => Assert.Equal(0.66f, g.color.a, 3));
            mike.TurnToFridge(); // the casserole's list comes back as Mike leaves the sink
            Assert.All(casserole.cross, g => Assert.Equal(0.39f, g.color.a, 3));
        }

        [Fact]
        public void TheOvenTakesOnlyTheCasseroleAndAClosedEmptyOvenStaysOff()
        {
            BuildKitchen();
            rig.Click(fish1.gameObject);
            rig.Click(oven.gameObject);
            Assert.Equal("DidNotGoThere", rig.Subtitle.text);
            Assert.Same(fish1, rig.Player.currentHoldingObject);
            rig.Click(ovenDoor.gameObject);
            Engine.Run(0.6f);
            rig.Click(ovenDoor.gameObject);
            Engine.Run(3f);
            Assert.False(ovenDoor.IsOpen);
            Assert.True(ovenDoor.isInteractable);
            Assert.False(Get<AudioSource>(oven, "ovenBeep").isPlaying);
            Assert.False(Get<AudioSource>(oven, "audioSource").isPlaying);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
