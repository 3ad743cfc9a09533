// The host's part of the game's scenes: the build's scene list, and for each scene the player reaches
// on its own, the objects that scene needs to start (no scene files exist).
using UnityEngine;
using UnityEngine.Audio;

namespace Player
{
    public static class Scenes
    {
        /// <summary>The build settings' scene list, in build-index order (the typing mini-game is index 9).</summary>
        public static readonly string[] BuildList =
        {
            "Disclaimer", "MainMenu", "LoadingScreen", "OfficeLayout", "ParkingLotScene", "RoadTripLoop",
            "Pizzeria", "CabinScene", "CabinSceneDark", "TypingShooter", "EpilogueEndGame", "CreditsScene",
        };

        /// <summary>Installs the build list and this scene builder on the engine.</summary>
        public static void Install()
        {
            Engine.BuildScenes.Clear();
            Engine.BuildScenes.AddRange(BuildList);
            Engine.SceneBuilder = Build;
        }

        public static void Build(string scene)
        {
            switch (scene)
            {
                case "Disclaimer":
                    // The first scene holds the game's start-up singletons: the achievements on the Steam
                    // object that SteamManager keeps across scene loads (the credits unlock through it).
                    SceneKit.Make<SteamManager>().gameObject.AddComponent<steamAch>();
                    SceneKit.Make<Disclaimer>();
                    break;
                case "MainMenu":
                    BuildMainMenu();
                    break;
                case "LoadingScreen":
                    SceneKit.Make<LoadingScreen>();
                    break;
            }
        }

        static void BuildMainMenu()
        {
            var camera = SceneKit.Make<Camera>("Main Camera");
            camera.tag = "MainCamera";
            SceneKit.Make<MainMenuChecklist>(); // the scene's test panel, idle unless global testing is on
            var menu = SceneKit.Make<UIManagerMainMenu>("UIManager");
            menu.mainCamera = camera.gameObject;
            menu.audioMixer = MainMixer();
            // The episode load buttons are hidden until saved progress unlocks them.
            foreach (var button in new[] { menu.moePizzaLoadButton, menu.mainStreetLoadButton, menu.fishingLoadButton,
                menu.boardGameLoadButton, menu.hideAndSeekLoadButton, menu.midnightLoadButton,
                menu.someoneAtDoorLoadButton, menu.rickLoadButton, menu.basementLoadButton })
                button.SetActive(false);
            // The layout: main buttons in view, intro panel above them, the other panels off to the right;
            // the camera starts at its intro view, the two other views apart from it.
            menu.f2fintroPanel.anchoredPosition = new Vector2(0f, 300f);
            menu.f2fintroPanelToPos.anchoredPosition = new Vector2(0f, 1200f);
            menu.mmButtonsPanelToPos.anchoredPosition = new Vector2(-1500f, 0f);
            menu.episodesPanel.anchoredPosition = new Vector2(1500f, 0f);
            menu.episodeInfoPanel.anchoredPosition = new Vector2(1500f, 300f);
            menu.creditsPanel.anchoredPosition = new Vector2(2000f, 0f);
            menu.savedPanel.anchoredPosition = new Vector2(2500f, 0f);
            menu.optionsPanel.anchoredPosition = new Vector2(3000f, 0f);
            menu.camPos2.position = new Vector3(2f, 0f, 0f);
            menu.camPos3.position = new Vector3(4f, 0f, 1f);
            menu.camPos3.localRotation = Quaternion.Euler(0f, 30f, 0f);
        }

        /// <summary>The game's main mixer with the parameters the code sets exposed.</summary>
        public static AudioMixer MainMixer()
        {
            var mixer = Resources.Load<AudioMixer>("AudioMixer/Main");
            Engine.Expose(mixer, "GameVolume", "AmbienceVolume", "FootstepsVolume", "Game", "Ambience");
            return mixer;
        }
    }
}
