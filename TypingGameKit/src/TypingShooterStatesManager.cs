/*
 * Switches the typing shooter between menu, play and game-over screens. Each switch toggles the
 * play-screen objects and canvases, changes the music through the audio manager, and shows or
 * hides the cursor. Start opens the menu only when startFromMenu is set; otherwise the objects
 * keep their scene states.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TypingShooterStatesManager : MonoBehaviour
{
    /// <summary>
    /// Build index of the scene that OnExit unloads. The unload is asynchronous and nothing waits
    /// for it to finish.
    /// </summary>
    [SerializeField] private int sceneBuildIndex = 9;
    [SerializeField] private List<GameObject> playScreenGameobjects;
    [SerializeField] private TypingShooterAudioManager typingShooterAudioManager;
    [SerializeField] private GameObject menuCanvas;
    [SerializeField] private GameObject scoreCanvas;
    public bool startFromMenu;
    private void Start()
    {
        if (startFromMenu)
        {
            StartFromMenu();
        }
    }

    public void OnPlay()
    {
        typingShooterAudioManager.PlayPlayStateSound();
        foreach(GameObject gameObject in playScreenGameobjects)
        {
            gameObject.SetActive(true);
        }
        menuCanvas.SetActive(false);
        HideCursor();
    }

    public void OnGameover()
    {
        typingShooterAudioManager.PlayGameOverSound();
        // Game over shows the score but leaves the menu canvas and the hidden cursor as they are;
        // returning to the menu restores both.
        scoreCanvas.SetActive(true);
        foreach (GameObject gameObject in playScreenGameobjects)
        {
            gameObject.SetActive(false);
        }
    }

    public void ReturnToMainMenu()
    {
        StartFromMenu();
    }

    public void StartFromMenu()
    {
        typingShooterAudioManager.PlayMenuStateSound();
        menuCanvas.SetActive(true);
        foreach (GameObject gameObject in playScreenGameobjects)
        {
            gameObject.SetActive(false);
        }
        
        ShowCursor();
    }

    public void OnExit()
    {
        SceneManager.UnloadSceneAsync(sceneBuildIndex);
    }

    public void ShowCursor()
    {
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    public void HideCursor()
    {
        Cursor.visible = false;
        // Confined keeps the hidden cursor inside the game window instead of locking it to the
        // centre.
        Cursor.lockState = CursorLockMode.Confined;
    }

}
