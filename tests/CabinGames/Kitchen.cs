/*
 * Builds the kitchen scene for cooking tests: a subclass calls BuildKitchen, which passes a setup
 * callback to CabinRig.Build and fills the protected fields with the marinade bowl, the casserole,
 * the carryable spices, fish and veggies, the oven and its door, Mike and the living-room TV.
 * Ticks and Item are the small factories it uses for to-do list images and carryable groceries.
 * Fields that aren't assigned directly are filled by name through Set and Get, so those strings
 * must match the game's field names. The optional livingRoom callback runs last inside the same
 * build, so every kitchen piece is already wired when it runs.
 */
using System;
using System.Linq;
using Player;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Tests.CabinGames
{
    /// <summary>The kitchen scene: the marinade bowl with its seven spices, the casserole, the fish, the oven, Mike and the living room's TV.</summary>
    public abstract class KitchenTest : GameTest
    {
        /// <summary>
        /// The rig returned by CabinRig.Build; its Manager and Player are what the kitchen pieces
        /// below are wired to.
        /// </summary>
        protected CabinRig rig;
        protected MikeCabinCookController mike;
        protected MarinadeDish bowl;
        protected CasseroleDish casserole;
        /// <summary>
        /// One carryable item per MarinadeRecipe value, built in the enum's order, the same order
        /// as the bowl's ingredients, so index i refers to the same spice in both.
        /// </summary>
        protected MiniCoolerItems[] spices;
        protected MiniCoolerItems fish1, fish2, veggies;
        protected Oven oven;
        protected CabinDoorWithLight ovenDoor;
        protected InteractableTV tv;

        /// <summary>To-do list images; the ticks are hidden until their ingredient is in, as the game expects them.</summary>
        protected static Image[] Ticks(int count, bool shown = false) => Enumerable.Range(0, count).Select(i =>
        {
            // The object gets a RectTransform when it is created, so the Image is added to a UI
            // object.
            var tick = new GameObject("Tick", typeof(RectTransform));
            // With the default shown = false, the tick starts inactive. Ticks(7) gives seven
            // hidden images and Ticks(2, true) gives two visible ones.
            tick.SetActive(shown);
            return tick.AddComponent<Image>();
        }).ToArray();

        /// <summary>Something the player can carry (the cooler's groceries), tagged as an ingredient.</summary>
        protected static MiniCoolerItems Item<TTag>(string name, Action<TTag> tag) where TTag : Component
        {
            var item = new GameObject(name, typeof(Rigidbody)).AddComponent<MiniCoolerItems>();
            Set(item, "holdingScale", Vector3.one);
            // The tag component is added to the item and handed to the callback, which sets its
            // ingredient type. For example, MarinadeIngredientObject is used for spices and
            // CasseroleIngredientObject for the fish and veggies.
            tag(item.gameObject.AddComponent<TTag>());
            return item;
        }

        /// <summary>
        /// livingRoom may be null. When it is given, it runs at the end of the build callback with
        /// the same rig, for extra living-room setup.
        /// </summary>
        protected void BuildKitchen(Action<CabinRig> livingRoom = null)
        {
            rig = CabinRig.Build(r =>
            {
                // The manager starts with fishing done and a house manager that places the player
                // in the kitchen.
                r.Manager.fishingDone = true;
                r.Manager.cabinHouseManager = SceneKit.Make<CabinHouseManager>();
                r.Manager.cabinHouseManager.playerPositionCabin = CabinHouseManager.PositionCabin.Kitchen;

                bowl = CabinRig.Sounding(SceneKit.Make<MarinadeDish>("MarinadeBowl"));
                bowl.gameObject.AddComponent<StandardPickable>();
                bowl.gameObject.AddComponent<Rigidbody>();
                bowl.gameObject.AddComponent<AudioSource>();
                // The bowl is itself a casserole ingredient of type Marinade, and the casserole
                // also holds it through its marinade field.
                bowl.gameObject.AddComponent<CasseroleIngredientObject>().IngredientType = CasseroleRecipie.Marinade;
                bowl.cabinGameManager = r.Manager;
                bowl.layerMask = 1;
                // The bowl gets seven hidden crosses for its list and two images that start shown.
                bowl.cross = Ticks(7);
                bowl.images = Ticks(2, true);
                // One MarinadeIngredient is built for each enum value, each with its own in-bowl
                // object and a one-second clip. For a value X, these are named "XInBowl" and
                // "XSFX".
                Set(bowl, "ingredients", Enum.GetValues(typeof(MarinadeRecipe)).Cast<MarinadeRecipe>()
                    .Select(t => new MarinadeIngredient { type = t, gameObject = new GameObject(t + "InBowl"), addSFX = Engine.CreateAsset<AudioClip>(t + "SFX", 1f) }).ToArray());
                // Each spice's IngredientType is written through Set by field name, while the
                // casserole items below assign their property directly.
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
                // Three hidden crosses, one for each casserole ingredient below: the two fish and
                // the veggies.
                casserole.cross = Ticks(3);
                // What each ingredient shows in the dish: the two fish and the veggies' renderers.
                Set(casserole, "ingredients", new[] { ("fish1", CasseroleRecipie.Fish1), ("fish2", CasseroleRecipie.Fish2), ("veggies", CasseroleRecipie.ChoppedVeggies) }
                    .Select(i => new CasseroleIngredient { type = i.Item2, gameObject = Get<Renderer>(casserole, i.Item1).gameObject, addSFX = Engine.CreateAsset<AudioClip>(i.Item2 + "SFX", 1f) }).ToArray());
                // Carryable counterparts of the casserole's three ingredients, tagged with the
                // same CasseroleRecipie values used in its ingredient list.
                fish1 = Item<CasseroleIngredientObject>("Carp1", o => o.IngredientType = CasseroleRecipie.Fish1);
                fish2 = Item<CasseroleIngredientObject>("Carp2", o => o.IngredientType = CasseroleRecipie.Fish2);
                veggies = Item<CasseroleIngredientObject>("VeggiePlate", o => o.IngredientType = CasseroleRecipie.ChoppedVeggies);
                // veggiePlate points at the carryable veggies item's own object, not at a copy.
                Set(casserole, "veggiePlate", veggies.gameObject);

                oven = CabinRig.Sounding(SceneKit.Make<Oven>("Oven"));
                // Get returns the oven's renderer, which is given a shared material created as an
                // asset.
                Get<MeshRenderer>(oven, "ovenMeshRenderer").sharedMaterial = Engine.CreateAsset<Material>("Oven");
                ovenDoor = SceneKit.Make<CabinDoorWithLight>("OvenDoor");
                ovenDoor.affectsAudioMixer = false;
                Set(oven, "ovenDoor", ovenDoor);
                Set(oven, "doorNotInteractibleTrigger", SceneKit.Make<TriggerActionOnInteract>("OvenDoorLocked"));

                mike = CabinRig.Sounding(SceneKit.Make<MikeCabinCookController>("Mike"));
                // The navigation agent and the animator are added to Mike's own object and then
                // assigned by field name.
                Set(mike, "navMeshAgent", mike.gameObject.AddComponent<NavMeshAgent>());
                Set(mike, "animator", mike.gameObject.AddComponent<Animator>());
                mike.gameObject.AddComponent<MikeKitchenAnimationEvents>();
                // Mike's three plate objects, in order: the plate, the served plate and the eaten
                // plate.
                Set(mike, "plates", new[] { new GameObject("MikesPlate"), new GameObject("MikesPlateServed"), new GameObject("MikesPlateEaten") });
                Set(mike, "cabinGameManager", r.Manager);
                Set(mike, "casserole", casserole);
                tv = SceneKit.Make<InteractableTV>("LivingRoomTV");
                Set(tv, "type", InteractableTV.Type.LivingRoom);
                // Each of the TV's two video lists gets one 30-second clip named after the list.
                foreach (string videos in new[] { "nonEatingSequenceVideos", "eatingSequenceVideos" })
                    Set(tv, videos, new System.Collections.Generic.List<UnityEngine.Video.VideoClip> { Engine.CreateAsset<UnityEngine.Video.VideoClip>(videos, 30f) });
                Set(mike, "interactableTV", tv);
                Set(mike, "fridgeDoor", SceneKit.Make<CabinDoor>("Fridge"));
                Set(mike, "miniFridgeDoor", SceneKit.Make<CabinDoor>("MiniFridge"));
                Set(mike, "iceboxConvoTrigger", SceneKit.Make<TriggerActionOnInteract>("IceBox"));
                Set(mike, "playerTransform", r.Player.transform);
                // The bucket pickup point and the fish wash point are placed three units away on
                // the ground plane; Get returns the transforms so their positions can be set.
                Get<Transform>(mike, "bucketPickupPoint").position = new Vector3(3f, 0f, 0f);
                Get<Transform>(mike, "fishWashPoint").position = new Vector3(3f, 0f, 3f);
                Set(r.Manager, "mikeCabinCookController", mike);
                Set(r.Manager, "oven", oven);
                // The Jenga controller is registered on the manager but starts inactive.
                var jenga = SceneKit.Make<JengaController>("Jenga");
                jenga.gameObject.SetActive(false);
                Set(r.Manager, "jengaController", jenga);
                // Runs only after every kitchen piece above has been wired.
                livingRoom?.Invoke(r);
            });
        }
    }
}
