// Test helper: the parking lot scene's manager, UI, pause phone with its chats, and the white intro,
// wired as the scene file wires them; the scene's services run on it.
using System.Collections.Generic;
using Player;
using TMPro;
using UnityEngine;

namespace Tests.Services
{
    /// <summary>
    /// Holds every object of the built scene in public fields so tests can drive and inspect them.
    /// All of them are created inside the single Engine.Build call in the constructor.
    /// </summary>
    sealed class ParkingLotRig
    {
        public ParkingLotPlayerController player;
        public ParkingLotGameManager game;
        public ParkingLotUIManager ui;
        public ParkingLotManager manager;
        public Phone phone;
        public NotifSystem notifs;
        public WhiteIntroManager intro;
        /// <summary>
        /// One text per intro line, in the order given, handed to the intro manager as its
        /// textsToShow.
        /// </summary>
        public TMP_Text[] introTexts;

        /// <summary>Builds the scene; the chats get one character per list of batch sizes (messages named "Mike 0.1"...).</summary>
        public ParkingLotRig(string[] introLines, params (string name, int[] batches)[] chats)
        {
            Scenes.MainMixer();
            // The mixer and the player rig are made before the build callback, so the player
            // already exists when the managers are wired to it.
            player = Rigs.Player<ParkingLotPlayerController>();
            player.firstPersonController.enabled = false;
            Engine.Build(() =>
            {
                var canvas = new GameObject("Canvas", typeof(RectTransform));
                game = SceneKit.Make<ParkingLotGameManager>();
                ui = SceneKit.Make<ParkingLotUIManager>("UIManager");
                manager = SceneKit.Make<ParkingLotManager>();
                phone = SceneKit.Make<Phone>("Phone", canvas.transform);
                notifs = SceneKit.Make<NotifSystem>("NotifSystem", phone.transform);
                intro = SceneKit.Make<WhiteIntroManager>("WhiteIntro");
                introTexts = new TMP_Text[introLines.Length];
                for (int i = 0; i < introLines.Length; i++)
                {
                    introTexts[i] = new GameObject("IntroText" + i, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
                    introTexts[i].text = introLines[i];
                }
                Set(intro, "textsToShow", introTexts);

                game.playerController = player;
                game.uiManager = ui;
                // The game manager holds the same player through both of these public fields.
                game.parkingLotPlayerController = player;
                Set(game, "parkingLotUIManager", ui);
                Set(game, "parkingLotManager", manager);
                // The game manager shares the player's own InputManager, read from the player by
                // field name.
                Set(game, "inputManager", Get<InputManager>(player, "inputManager"));
                ui.phoneUI = phone;
                Set(ui, "controlsText", new GameObject("Controls", typeof(RectTransform)).AddComponent<TextMeshProUGUI>());
                Set(ui, "whiteIntroManager", intro);
                Set(ui, "parkingLotGameManager", game);
                Set(ui, "parkingLotPlayerController", player);
                Set(ui, "parkingLotManager", manager);
                // The manager, UI manager and game manager reference one another both ways, so
                // each can reach the other two.
                Set(manager, "parkingLotUIManager", ui);
                Set(manager, "parkingLotGameManager", game);
                Set(manager, "parkingLotPlayerController", player);
                phone.notifSystem = notifs;
                notifs.phone = phone;
                // The character list is replaced, so only the chats passed to the constructor
                // exist.
                notifs.characters = new List<Character>();
                foreach (var (name, batches) in chats)
                {
                    // Each character's panel has setAsLastSibling on it and is placed under the
                    // phone canvas.
                    var panel = new GameObject(name + "Panel", typeof(RectTransform)).AddComponent<setAsLastSibling>();
                    panel.transform.SetParent(phone.phoneCanvas.transform, false);
                    var character = new Character { characterNameString = name, characterPanel = panel, batches = new List<BatchOfMessages>() };
                    for (int b = 0; b < batches.Length; b++)
                    {
                        // numberOfMessages equals the count of message objects made. For the chat
                        // ("Mike", [2, 3]) this gives Mike 0.0 and Mike 0.1, then Mike 1.0 to Mike
                        // 1.2.
                        var batch = new BatchOfMessages { message = new List<GameObject>(), numberOfMessages = batches[b] };
                        for (int m = 0; m < batches[b]; m++)
                            batch.message.Add(new GameObject($"{name} {b}.{m}", typeof(RectTransform)));
                        character.batches.Add(batch);
                    }
                    notifs.characters.Add(character);
                }
            });
        }

        /// <summary>
        /// Reads a UI manager field by name, e.g. Ui&lt;TMP_Text&gt;("controlsText").
        /// </summary>
        public T Ui<T>(string field) => Get<T>(ui, field);

        /// <summary>
        /// Forward to GameTest's named-field helpers, since this class doesn't derive from
        /// GameTest.
        /// </summary>
        static void Set(object target, string field, object value) => GameTest.Set(target, field, value);
        static T Get<T>(object target, string field) => GameTest.Get<T>(target, field);
    }
}
