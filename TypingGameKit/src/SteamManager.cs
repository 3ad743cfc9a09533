/*
 * Keeps a single persistent Steam client for the game. The first instance initializes Steamworks,
 * survives scene loads, pumps callbacks every frame and shuts the client down on quit, while later
 * copies destroy themselves.
 */
using UnityEngine;

public class SteamManager : MonoBehaviour {
    private static SteamManager instance;

    // Placeholder: set to the game's Steam app id
    private const uint STEAM_APP_ID = 0;

    private void Awake() {
        if (instance == null) {
            instance = this;
        } else {
            Destroy(gameObject);
            return;
        }

        // A failed Init is only logged: the object still persists, and Update keeps calling
        // RunCallbacks.
        try {
            Steamworks.SteamClient.Init(STEAM_APP_ID, true);
        } catch (System.Exception e) {
            Debug.Log("Couldn't initialize Steam Client");
            Debug.Log(e);
        }
        
        DontDestroyOnLoad(gameObject);
    }

    private void OnApplicationQuit() {
        Steamworks.SteamClient.Shutdown();
    }

    private void Update() {
        Steamworks.SteamClient.RunCallbacks();
    }
}
