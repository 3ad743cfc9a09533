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
                    // The first scene holds the game's start-up singletons; steamAch rides on the kept Steam object.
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
            Engine.AddResource("AudioMixer/Main", MainMixer());
            var camera = SceneKit.Make<Camera>("Main Camera");
            camera.tag = "MainCamera";
            var menu = SceneKit.Make<UIManagerMainMenu>("UIManager");
            menu.mainCamera = camera.gameObject;
            menu.audioMixer = MainMixer();
        }

        /// <summary>The game's main mixer with the parameters the code sets exposed.</summary>
        static AudioMixer MainMixer()
        {
            var mixer = Resources.Load<AudioMixer>("AudioMixer/Main");
            Engine.Expose(mixer, "GameVolume", "AmbienceVolume", "FootstepsVolume", "Game", "Ambience");
            return mixer;
        }
    }
}
