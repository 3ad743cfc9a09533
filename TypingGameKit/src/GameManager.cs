using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Base of the scene managers: the scene's player and UI, the pause and talk flags, the black fades
/// the UI runs, and the start of the scene's game.
/// </summary>
public abstract class GameManager : MonoBehaviour
{
    public PlayerController playerController;
    public UIManager uiManager;
    public bool isPaused;
    public bool playerTalking;

    /// <summary>
    /// A subclass that declares its own Start replaces this one (Unity calls the most derived), and
    /// then starts StartGame itself.
    /// </summary>
    void Start()
    {
        StartCoroutine(StartGame());
    }

    public virtual IEnumerator StartGame()
    {
        yield break;
    }

    /// <summary>
    /// Fades to black, runs fadeOutComplete, holds waitTime, runs fadeInStart and fades back in. The
    /// caller runs it with its own StartCoroutine.
    /// </summary>
    public IEnumerator RequestFadeInAndFadeOut(float fadeOutDuration, float fadeInDuration, float waitTime, Action fadeOutComplete, Action fadeInStart = null)
    {
        yield return uiManager.ShowFadeInAndOut(fadeOutDuration, fadeInDuration, waitTime, fadeOutComplete ?? delegate { }, fadeInStart ?? delegate { });
    }

    public IEnumerator RequestFadeOut(float duration)
    {
        yield return uiManager.FadeOutBlackScreen(duration);
    }

    /// <summary>
    /// Hands movement and the mouse look to the player once an intro is over.
    /// </summary>
    public void StartCharacterMovement()
    {
        playerController.firstPersonController.enabled = true;
        CursorModeUtility.HideCursor();
    }

    /// <summary>
    /// Leaves the scene through the LoadingScreen scene, which reads the target under NextScene.
    /// </summary>
    protected void LoadSceneAsync(string sceneName)
    {
        PlayerPrefs.SetString("NextScene", sceneName);
        SceneManager.LoadSceneAsync("LoadingScreen");
    }

    /// <summary>
    /// The phone key: opens or closes the pause phone through UIManager.OpenPhone, except while a
    /// conversation holds the screen. isPaused follows the phone.
    /// </summary>
    protected void TogglePhone()
    {
        if (uiManager.inCoversation)
        {
            return;
        }

        uiManager.InteractPhoneUI();
        isPaused = uiManager.phoneUI.isPaused;
    }
}
