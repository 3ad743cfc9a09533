/*
 * Plays the diner visit through a built PizzeriaScene, stepping the engine at 30 frames a second.
 * The test itself fires the events that conversations, animations and triggers would raise. The
 * long test walks the story in order: the white intro and the truck's arrival, eating and burping
 * at the table, then taking the keys and loading the cabin scene. Along the way it checks mixer
 * levels, radio volume, control hints and the dialogue variable. The shorter tests check when the
 * pause phone may open, and how the boundary walls, road trigger and zone edge react to the seated
 * and walking states.
 */
using System.Collections.Generic;
using System.Linq;
using PixelCrushers.DialogueSystem;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Pizzeria
{
    public class VisitTests : GameTest
    {
        /// <summary>
        /// Reads the current value of an exposed mixer parameter, in decibels.
        /// </summary>
        static float Mixer(PizzeriaScene scene, string parameter)
        {
            scene.Mixer.GetFloat(parameter, out float value);
            return value;
        }

        /// <summary>
        /// Steps at 30 frames a second, so fades and timers that advance per frame move in
        /// play-like steps.
        /// </summary>
        static void Wait(float seconds) => Engine.Run(seconds, 1f / 30f);

        /// <summary>
        /// True once the engine's play log holds an entry for this source.
        /// </summary>
        static bool Heard(AudioSource source) => Engine.Played.Any(p => p.source == source);

        [Fact]
        public void ArrivalTalkWalkInSitBurpTakeTheKeysAndLeaveForTheCabin()
        {
            Scenes.Install();
            // Coming from the menu, the first step clears FromMenu and sets MoePizza. The mixer
            // stays at -80 while the white intro shows.
            PlayerPrefs.SetInt("FromMenu", 1);
            var scene = new PizzeriaScene(walking: false);
            PizzeriaPlayerController player = scene.Player;
            GameObject intro = Get<GameObject>(scene.UI, "whiteIntroCanvas");

            // Arrival: the intro over the mixer held at -80, then the sound fades up and the truck drives in.
            Engine.Step();
            Assert.Equal(1, PlayerPrefs.GetInt("MoePizza"));
            Assert.Equal(0, PlayerPrefs.GetInt("FromMenu"));
            Assert.True(intro.activeSelf);
            Assert.Equal(-80f, Mixer(scene, "GameVolume"));
            Assert.True(Engine.RunUntil(() => !intro.activeSelf, 10f));
            // After the intro the game volume takes about 1.6 s to fade up to 0. The radio starts
            // at its outdoor level of 0.2.
            Wait(1.6f);
            Assert.Equal(0f, Mixer(scene, "GameVolume"));
            Assert.Equal(0.2f, scene.Radio.volume, 3);
            Assert.True(Heard(Get<AudioSource>(scene.Manager, "editorTestStartMusic")));

            // The truck parks; two seconds later the view turns to Mike and his truck-stop talk starts.
            Assert.True(Engine.RunUntil(() => PackageHost.Conversation != null, 30f, 1f / 30f));
            Assert.Equal(new Vector3(-10f, 0f, 0f), scene.Truck.transform.position);
            Assert.Equal(1, DialogueLua.GetVariable("MikePizzeriaConversation").asInt);
            PackageHost.EndConversation();
            scene.Manager.ConvoOver(); // the conversation's end event

            // Getting out (the talk's closing sequence): Mike leaves the truck, the player walks.
            scene.Mike.GetOut();
            scene.TruckCamera.SetActive(false);
            scene.Walker.gameObject.SetActive(true);
            scene.Door.OpenDoor(); // Mike opens the diner door (his door animation's event)
            // Outdoors the ambience reaches 0 dB. After the door trigger and SetVolumeInRoom,
            // clicking the door brings the ambience to -10 and the radio to full volume within 1.1
            // s.
            Wait(1.1f);
            Assert.Equal(0f, Mixer(scene, "AmbienceVolume"));
            scene.Door.PlayerInTrigger(); // the door's inside trigger
            scene.Indoor.SetVolumeInRoom();
            PizzeriaKit.Click(player, scene.Door.gameObject);
            Wait(1.1f);
            Assert.Equal(-10f, Mixer(scene, "AmbienceVolume"));
            Assert.Equal(1f, scene.Radio.volume, 3);

            // Sit at the table and get up again with Space.
            PizzeriaKit.Click(player, scene.Chair.gameObject);
            Wait(0.6f);
            Assert.False(scene.Walker.gameObject.activeSelf);
            Assert.True(player.playerSitdownPizzeria.activeSelf);
            Assert.Equal("GetUp", PizzeriaKit.Controls(scene.UI));
            // The get-up key is pressed only after 1.6 s, once sitting down has finished. 2.1 s
            // later the walker is back and the state is Normal.
            Wait(1.6f);
            Engine.Tap(KeyCode.Space);
            Wait(2.1f);
            Assert.True(scene.Walker.gameObject.activeSelf);
            Assert.Equal(PizzeriaGameManager.PlayerState.Normal, scene.Manager.currentPlayerState);

            // Back at the table with the pizza; the last slice (PizzaBox) allows burping: two right clicks.
            player.HoldObject(scene.Box);
            PizzeriaKit.Click(player, scene.Chair.gameObject);
            Wait(2.1f);
            Assert.True(player.pizzaOnTable.activeSelf);
            scene.Manager.AllowBurpAndGetUp();
            Assert.Equal("BurpGetUp", PizzeriaKit.Controls(scene.UI));
            Assert.Equal("PizzaPerfectFuel", PizzeriaKit.Subtitle);
            // Each right click plays the next burp, burp1 then burp2. 2.1 s later the burp talk
            // has set MikePizzeriaConversation to 15.
            Engine.Tap(KeyCode.Mouse1);
            Assert.True(Heard(scene.Manager.burp1));
            Engine.Tap(KeyCode.Mouse1);
            Assert.True(Heard(scene.Manager.burp2));
            Wait(2.1f);
            Assert.Equal(15, DialogueLua.GetVariable("MikePizzeriaConversation").asInt);
            PackageHost.EndConversation();
            scene.Mike.EndConversationStandingOrSitting(); // the burp talk's end events
            scene.Manager.GetUpEnable();
            // Getting up after GetUpEnable clears the pizza from the table.
            Engine.Tap(KeyCode.Space);
            Wait(2.1f);
            Assert.True(scene.Walker.gameObject.activeSelf);
            Assert.False(player.pizzaOnTable.activeSelf);

            // Mike hands over the keys (the key talk's end event); the truck door now ends the scene.
            scene.Manager.TakeKeys();
            Wait(2.1f);
            Assert.True(scene.Manager.keysUI.activeSelf);
            Assert.True(Heard(scene.Manager.keysAS));
            // The truck start sound plays between 1.4 s and 1.6 s after the door click, by which
            // time the game volume has faded to -80. The cabin scene loads within 5 s and is
            // stored as NextScene.
            PizzeriaKit.Click(player, scene.TruckDoor.gameObject);
            Wait(1.4f);
            Assert.False(Heard(scene.Manager.truckStart));
            Wait(0.2f);
            Assert.Equal(-80f, Mixer(scene, "GameVolume"), 1);
            Assert.True(Heard(scene.Manager.truckStart));
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "CabinScene", 5f));
            Assert.Equal("CabinScene", PlayerPrefs.GetString("NextScene"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ThePhoneOpensAfterTheIntroFreezesTheTruckViewAndWaitsOutATalk()
        {
            var scene = new PizzeriaScene(walking: false);
            var truckView = Get<DrivingCam>(scene.Player, "drivingCam");
            // Escape is ignored during the first 6 s of the intro. After that it opens and closes
            // the phone, freezing and unfreezing the truck view with it, but it does nothing while
            // a conversation is running.
            Engine.Tap(KeyCode.Escape);
            Assert.False(scene.UI.phoneUI.isPaused);
            Wait(6f);
            Engine.Tap(KeyCode.Escape);
            Assert.True(scene.UI.phoneUI.isPaused);
            Assert.True(truckView.FreezeCam);
            Engine.Tap(KeyCode.Escape);
            Assert.False(scene.UI.phoneUI.isPaused);
            Assert.False(truckView.FreezeCam);
            scene.UI.inCoversation = true;
            Engine.Tap(KeyCode.Escape);
            Assert.False(scene.UI.phoneUI.isPaused);
        }

        [Fact]
        public void WalkingTheBoundariesTurnOnTheRoadSendsACarAndTheZoneEdgeWarnsOnce()
        {
            var scene = new PizzeriaScene(walking: false);
            OutOfPlayZonePizzeria edge = null;
            var wall = new GameObject("Boundary");
            Engine.Build(() =>
            {
                edge = SceneKit.Make<OutOfPlayZonePizzeria>("ZoneEdge");
                edge.enterGameObject = scene.Walker.gameObject;
                edge.onlyOnce = true;
                var boundaries = SceneKit.Make<BoundaryCollidersTogglePizzeria>();
                Set(boundaries, "boundaryColliders", new List<GameObject> { wall });
                Set(boundaries, "firstPersonController", scene.Walker.gameObject);
            });
            var body = scene.Walker.gameObject.AddComponent<CapsuleCollider>();
            scene.Walker.tag = "Player";
            // Counts the active looping cars, so the road trigger's effect shows as a change from
            // the count taken at the start.
            int Cars() => Object.FindObjectsOfType<CarInALoop>().Count(c => c.carIsActive);
            Engine.Step();
            int cars = Cars();
            Assert.False(wall.activeSelf);
            // Seated in the truck, the boundary wall is off and the road trigger sends no car.
            // Once walking, the wall turns on and the same trigger activates one more car.
            Engine.Trigger(scene.Manager.gameObject, body); // the road's trigger, seated in the truck
            Assert.Equal(cars, Cars());

            scene.TruckCamera.SetActive(false);
            scene.Walker.gameObject.SetActive(true);
            Engine.Step();
            Assert.True(wall.activeSelf);
            Engine.Trigger(scene.Manager.gameObject, body);
            Assert.Equal(cars + 1, Cars());
            Engine.Trigger(edge.gameObject, body);
            Assert.Equal("OutOfZonePizzeria", PizzeriaKit.Subtitle);
            SubTextManager.GetInstance().HideSubText();
            // With onlyOnce set, the zone edge warns on the first entry only. After leaving and
            // entering again the subtitle stays empty.
            Engine.Trigger(edge.gameObject, body, "Exit");
            Engine.Trigger(edge.gameObject, body);
            Assert.Equal("", PizzeriaKit.Subtitle);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
