/*
 * Checks the cooking sequence in a built kitchen: the marinade bowl's ingredient list, the
 * casserole filled from the bowl, the fish and veggies, the oven and its door, Mike's walks
 * between kitchen points and the to-do lists' transparency. Each test builds the kitchen, then
 * picks items up and drops them on targets with CabinRig.Click, and reads private fields by name
 * to check state, sounds and lights. The long test runs the recipe in order, since the code shown
 * refuses steps taken early: an unfinished bowl answers MissingIngredient instead of being lifted,
 * and the casserole only becomes holdable once the veggies are in.
 */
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
    public class CookingTests : KitchenTest
    {
        [Fact]
        public void MarinadeFishAndVeggiesGoInTheCasseroleThatCooksInTheClosedOven()
        {
            BuildKitchen();
            // The end of Mike's carp talk sends him off with the bucket; in the kitchen he asks for the marinade.
            mike.EndConvoGoToBucket();
            // Mike's talk must open within ten seconds of the bucket trip, at cooking index 2, and
            // the sequence must become Cooking.
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 10f));
            Assert.Equal("Mike Cooking", PackageHost.Conversation);
            Assert.Equal(2, DialogueLua.GetVariable("MikeCookingConvoIndex").asInt);
            Assert.Equal(SequenceType.Cooking, rig.Manager.CurrentSequence);
            // Closes the talk through Mike's wash-fish handler rather than the manager's.
            rig.EndTalk(mike.EndConvoWashFishes);

            // Clicking the bowl empty-handed shows its to-do list and asks for the ingredients.
            rig.Click(bowl.gameObject);
            Assert.Equal("ThrowInIngredients", rig.Subtitle.text);
            Assert.True(bowl.todoCanvas.activeSelf);
            // Each spice is picked up and then clicked onto the bowl, which destroys it (Unity's
            // null check turns true) and shows its cross; the first spice shows cross 4.
            rig.Click(spices[0].gameObject);
            rig.Click(bowl.gameObject);
            Assert.True(spices[0] == null);
            Assert.True(bowl.cross[4].gameObject.activeSelf); // ginger paste, fifth on the list
            // With the list still incomplete, clicking the bowl reports the missing ingredient
            // instead of lifting it.
            rig.Click(bowl.gameObject);
            Assert.Equal("MissingIngredient", rig.Subtitle.text);
            foreach (MiniCoolerItems spice in spices.Skip(1))
            {
                rig.Click(spice.gameObject);
                rig.Click(bowl.gameObject);
            }
            // Every cross shown brings up the marinade; by now exactly seven clips whose names end
            // in SFX have played from the bowl's own object.
            Assert.True(bowl.cross.All(tick => tick.gameObject.activeSelf));
            Assert.True(Get<GameObject>(bowl, "marinade").activeSelf);
            Assert.Equal(7, Engine.Played.Count(p => p.clip.name.EndsWith("SFX") && p.source.gameObject == bowl.gameObject));

            // The marinade only goes on the two fish.
            rig.Click(bowl.gameObject);
            // Once complete, the bowl is lifted as the player's held pickable.
            Assert.Same(bowl.GetComponent<StandardPickable>(), rig.Player.currentHoldingObject);
            // The casserole turns the bowl away and prompts for the fish first; after G, the loop
            // carries fish1, fish2 and finally the bowl over.
            rig.Click(casserole.gameObject);
            Assert.Equal("CasseroleFishes", rig.Subtitle.text);
            CabinRig.Press(KeyCode.G);
            foreach (GameObject item in new[] { fish1.gameObject, fish2.gameObject, bowl.gameObject })
            {
                rig.Click(item);
                rig.Click(casserole.gameObject);
            }
            // Crosses 0 and 1 mark the two fish, and the veggies appear with them.
            Assert.True(casserole.cross[0].gameObject.activeSelf && casserole.cross[1].gameObject.activeSelf);
            Assert.True(veggies.gameObject.activeSelf);
            // 3.1 s covers Mike's delay before he asks for the veggies at index 7.
            Engine.Run(3.1f); // Mike asks for the veggies once the marinade is in
            Assert.Equal(7, DialogueLua.GetVariable("MikeCookingConvoIndex").asInt);
            rig.EndTalk(mike.EndConvo);

            CabinRig.Press(KeyCode.G);
            rig.Click(veggies.gameObject);
            rig.Click(casserole.gameObject);
            // With the veggies in (cross 2), the casserole becomes holdable, and clicking Mike
            // then plays index 8.
            Assert.True(casserole.canHold);
            Assert.True(casserole.cross[2].gameObject.activeSelf);
            rig.Click(mike.gameObject);
            Assert.Equal(8, DialogueLua.GetVariable("MikeCookingConvoIndex").asInt);
            rig.EndTalk(mike.EndConvo);

            // Into the oven: open the door, put the dish in, close it; it starts after two seconds.
            rig.Click(casserole.gameObject);
            Assert.Same(casserole.GetComponent<StandardPickable>(), rig.Player.currentHoldingObject);
            // The door is opened and given 0.6 s before the dish is placed.
            rig.Click(ovenDoor.gameObject);
            Engine.Run(0.6f);
            // Placing the dish empties the hand and puts the casserole under the oven's place
            // point.
            rig.Click(oven.gameObject);
            Assert.Null(rig.Player.currentHoldingObject);
            Assert.Same(Get<Transform>(oven, "placePoint"), casserole.transform.parent);
            Assert.True(casserole.isPlacedInOven);
            // With the dish in, Mike is done with the cooking: no click replays it, and his next talk is the board games.
            rig.Click(mike.gameObject);
            // With the dish in, clicking Mike opens no talk, and his next talk key is the board
            // game's.
            Assert.Null(PackageHost.Conversation);
            Assert.Equal("Board Game Seq", Get<string>(mike, "currentConvoKey"));
            // Closing the door with the dish inside starts the oven after about two seconds; at
            // 2.6 s the beep, the looping run sound, the emissive material and the door light are
            // on, and the door can no longer be clicked.
            rig.Click(ovenDoor.gameObject);
            Engine.Run(2.6f);
            AudioSource running = Get<AudioSource>(oven, "audioSource");
            Assert.True(Get<AudioSource>(oven, "ovenBeep").isPlaying);
            Assert.True(running.isPlaying && running.loop);
            Assert.True(Get<MeshRenderer>(oven, "ovenMeshRenderer").material.IsKeywordEnabled("_EMISSION"));
            Assert.True(Get<Light>(ovenDoor, "pointLight").enabled);
            Assert.False(ovenDoor.isInteractable);

            // The cooked flag and then Mike's oven handler finish the oven: the completion clip
            // plays, the light and run sound stop, the dish is holdable, and the door unlocks
            // within 2.1 s.
            oven.SetCasseroleIsCooked(); // the cooking time is up (the scene's timer)
            mike.EndConvoGoToOven(); // the end of the talk that sends Mike for the dish: the oven has finished
            Assert.Contains(Engine.Played, p => p.clip == Get<AudioClip>(oven, "ovenCompleteClip"));
            Assert.False(Get<Light>(ovenDoor, "pointLight").enabled);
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
            // Fridge at (0,0,4), chop point at (4,0,4) turned to face +x, and Mike starts at the
            // wash point.
            Transform fridge = Get<Transform>(mike, "fridgeOpenPoint"), board = Get<Transform>(mike, "veggieChopPoint");
            fridge.position = new Vector3(0f, 0f, 4f);
            board.SetPositionAndRotation(new Vector3(4f, 0f, 4f), Quaternion.Euler(0f, 90f, 0f));
            mike.transform.position = Get<Transform>(mike, "fishWashPoint").position;

            mike.TurnToFridge(); // the fish-washing clip's last event
            // Mike must get within 0.2 of the fridge in six seconds, and the fridge door is not
            // clickable while he is there.
            Assert.True(Engine.RunUntil(() => Vector3.Distance(mike.transform.position, fridge.position) < 0.2f, 6f));
            Assert.False(Get<CabinDoor>(mike, "fridgeDoor").isInteractable);
            mike.GoToChoppingTable(); // the bag clip's event
            // Arrival at the chop point is checked by exact equality of positions.
            Assert.True(Engine.RunUntil(() => mike.transform.position == board.position, 6f));

            // The scene hands Mike the seated player's body; the placing clip's event starts the chopping.
            var seated = new GameObject("SittingRig").transform;
            // The seated body is at (4,0,0), straight behind the chop point along -z, so facing it
            // is a quarter turn away from the board's +x.
            seated.position = new Vector3(4f, 0f, 0f);
            mike.SetPlayerTransform(seated);
            mike.StartChoppingVeggies();
            // 0.1 s in, the talk at index 4 is open and Mike still faces the board; two seconds
            // later he faces the seated body within 5 degrees.
            Engine.Run(0.1f);
            Assert.Equal("Mike Cooking", PackageHost.Conversation);
            Assert.Equal(4, DialogueLua.GetVariable("MikeCookingConvoIndex").asInt);
            Assert.True(Vector3.Angle(mike.transform.forward, board.forward) < 1f);
            Engine.Run(2f);
            Assert.True(Vector3.Angle(mike.transform.forward, seated.position - mike.transform.position) < 5f);

            // Ending the talk through the cut-veggies handler turns him back to the board and
            // plays the chopping clip.
            rig.EndTalk(mike.EndConvoCutVeggies);
            Assert.True(Vector3.Angle(mike.transform.forward, board.forward) < 1f);
            Assert.Contains(Engine.Played, p => p.clip == Get<AudioClip>(mike, "veggieChoppingSFX"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheToDoListsFadeToTheirLowAlphasAndBackToTheirSoftOnes()
        {
            BuildKitchen();
            // The bowl's images and crosses together, as Graphics, so one check covers both.
            Graphic[] marinadeList = bowl.images.Concat<Graphic>(bowl.cross).ToArray();
            // Faded, every graphic sits at alpha 0.1 (to 3 places).
            bowl.SetUITransparency(true); // the scene's call while the list is not in use
            Assert.All(marinadeList, g => Assert.Equal(0.1f, g.color.a, 3));
            // Restored, the images and crosses return to different alphas: 0.39 and 0.66.
            bowl.SetUITransparency(false);
            Assert.All(bowl.images, g => Assert.Equal(0.39f, g.color.a, 3));
            Assert.All(bowl.cross, g => Assert.Equal(0.66f, g.color.a, 3));
            // Mike's turn to the fridge brings the casserole's crosses back to 0.39.
            mike.TurnToFridge(); // the casserole's list comes back as Mike leaves the sink
            Assert.All(casserole.cross, g => Assert.Equal(0.39f, g.color.a, 3));
        }

        [Fact]
        public void TheOvenTakesOnlyTheCasseroleAndAClosedEmptyOvenStaysOff()
        {
            BuildKitchen();
            // The oven refuses a held fish with DidNotGoThere, and the fish stays in hand.
            rig.Click(fish1.gameObject);
            rig.Click(oven.gameObject);
            Assert.Equal("DidNotGoThere", rig.Subtitle.text);
            Assert.Same(fish1, rig.Player.currentHoldingObject);
            // The door is opened, then closed with nothing inside; three seconds later it is shut
            // and still clickable, and neither the beep nor the run sound plays.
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
