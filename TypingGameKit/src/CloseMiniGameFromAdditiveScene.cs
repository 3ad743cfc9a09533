/*
 * Exit and restart buttons inside an additively loaded mini-game scene hand their work to the
 * TypingShooterComputerManager that Start finds once.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class CloseMiniGameFromAdditiveScene : MonoBehaviour
{
    private TypingShooterComputerManager typingShooterComputerManager;

    private void Start()
    {
        // FindObjectOfType searches every loaded scene, so the additive scene can reach the main
        // scene's manager.
        typingShooterComputerManager = FindObjectOfType<TypingShooterComputerManager>();
    }
    public void OnExitButtonPressed()
    {
        if (typingShooterComputerManager != null)
        {
            typingShooterComputerManager.CloseMiniGame();
            // On exit the cursor is hidden and locked again; restart leaves it as it is.
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
        else
        {
            Debug.LogError("TypingShooterComputerManager not found in the main scene.");
        }
    }

    public void OnRestartButtonPressed()
    {
        if (typingShooterComputerManager != null)
        {
            typingShooterComputerManager.RestartMiniGame();
        }
        else
        {
            Debug.LogError("TypingShooterComputerManager not found in the main scene.");
        }
    }
}
