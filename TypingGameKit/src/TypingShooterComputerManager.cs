/*
 * Loads the scene at gameSceneIndex additively as a mini-game, shown through the renderTexture
 * object in place of the black screen and the computer camera. Escape closes it again. Opening,
 * closing and restarting all go through asynchronous load or unload coroutines guarded by
 * inTransition, so a second request during one is ignored. Restart unloads the scene and then
 * reopens it from the unload callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TypingShooterComputerManager : MonoBehaviour
{
    public bool insideMiniGame;
    public bool gameFocused;
    public ComputerManager computerManager;
    public GameObject blackScreenImage;
    public GameObject renderTexture;
    public GameObject blackScreenDuringRestart;

    public GameObject computerCamera;
    public int gameSceneIndex = 9;

    private bool inTransition=false;
    public bool canGetup = true;

    private void Awake()
    {
        renderTexture.SetActive(false);
        blackScreenDuringRestart.SetActive(false);
    }
    /// <summary>
    /// Escape works only inside the mini-game and outside a transition. Closing also hides and
    /// locks the cursor.
    /// </summary>
    private void LateUpdate()
    {
        if(Input.GetKeyDown(KeyCode.Escape) && insideMiniGame && !inTransition)
        {
            CloseMiniGame();
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }

    }

    /// <summary>
    /// insideMiniGame is set before loading starts, so Escape can close the game as soon as the
    /// transition flag clears.
    /// </summary>
    public void OpenMiniGame()
    {
        if (!inTransition)
        {
            Time.timeScale = 1;

                insideMiniGame = true;
                LoadAdditiveScene();
        }

    }
    public void LoadAdditiveScene()
    {
        if (!inTransition)
        {
            inTransition = true;
            StartCoroutine(_LoadAdditiveScene());
        }

    }

    /// <summary>
    /// Waits for the additive load, then swaps the black screens for the render texture. Making the
    /// loaded scene active means GameObjects created from then on belong to it. The computer camera
    /// is turned off last.
    /// </summary>
    public System.Collections.IEnumerator _LoadAdditiveScene()
    {
       
    AsyncOperation operation =  SceneManager.LoadSceneAsync(gameSceneIndex, LoadSceneMode.Additive);
   
        while (!operation.isDone)
        {


            yield return null;
        }
      
       
        blackScreenDuringRestart.SetActive(false);
        blackScreenImage.SetActive(false);
        renderTexture.SetActive(true);
        SceneManager.SetActiveScene(SceneManager.GetSceneByBuildIndex(gameSceneIndex));
        gameFocused = true;
        inTransition = false;
      canGetup = true;
        computerCamera.SetActive(false);
    }

    /// <summary>
    /// The computer camera is turned back on before unloading. The callback restores the black
    /// screen, clears insideMiniGame and inTransition, and tells computerManager to close the
    /// TypeMaster window.
    /// </summary>
    public void CloseMiniGame()
    {
        if (!inTransition)
        {
            computerCamera.SetActive(true);
            inTransition = true;
            _UnloadAdditiveScene( () =>
            {
                blackScreenImage.SetActive(true);
                renderTexture.SetActive(false);
                blackScreenDuringRestart.SetActive(false);
                insideMiniGame = false;
                computerManager.CloseTypeMasterWindow();
                inTransition = false;
                Time.timeScale = 1;
                canGetup = true;
            });
            
        }
    }
    
  /// <summary>
  /// The restart black screen is shown until _LoadAdditiveScene hides it. The callback clears
  /// inTransition before OpenMiniGame, because OpenMiniGame ignores any call made during a
  /// transition.
  /// </summary>
  public  void RestartMiniGame()
    {
        Time.timeScale = 1;
        blackScreenDuringRestart.SetActive(true);
        computerCamera.SetActive(true);
        inTransition = true;
        _UnloadAdditiveScene(() =>{
            inTransition=false;
        OpenMiniGame();
    
        });
    }


    /// <summary>
    /// If the scene is not loaded, the callback runs immediately and synchronously, so the caller's
    /// state is still reset.
    /// </summary>
    private void _UnloadAdditiveScene(System.Action callback)
    {
        Scene sceneToUnload = SceneManager.GetSceneByBuildIndex(gameSceneIndex);
        if (sceneToUnload.isLoaded)
        {

          AsyncOperation  unloadOperation = SceneManager.UnloadSceneAsync(sceneToUnload);
            StartCoroutine(UnloadSceneCoroutine(unloadOperation,callback));

        }
        else
        {
            Debug.LogWarning("Scene not loaded, cannot unload.");
            callback?.Invoke();
        }
    }

    private System.Collections.IEnumerator UnloadSceneCoroutine(AsyncOperation unloadOperation, System.Action callback)
    {
        while (!unloadOperation.isDone)
        {
            yield return null;
        }

        callback?.Invoke();
    }
}
