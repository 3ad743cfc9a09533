/*
 * Holds the main menu's testing switches and its debug hotkeys, all gated by the global testing
 * flag. OnEnable registers this component as the static instance and, when testing is off, clears
 * both flags. The intro flag is private and is read through the DisableIntro method, while
 * MikeLosesJenga is a serialized property. Update offers the Left Alt speed-up, a Shift+R reload
 * and Shift+1 to 7 scene loads.
 */
using UnityEngine;

public class MainMenuChecklist : ChecklistBase
{
    [field: SerializeField] public bool MikeLosesJenga { get; set; }
    /// <summary>
    /// Exposed only through DisableIntro(), so other code can read it but not set it.
    /// </summary>
    [SerializeField] private bool disableIntro = false;


    /// <summary>
    /// Holds the last enabled instance; it is null until one has been enabled.
    /// </summary>
    private static MainMenuChecklist instance;

    private void OnEnable()
    {
        instance = this;

        // In a normal run this makes DisableIntro() return false, whatever the inspector holds.
        if (!ChecklistAccess.IsGlobalTestingEnabled())
        {
            disableIntro = false;
            MikeLosesJenga = false;
        }
    }

    public static MainMenuChecklist GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// The value is false unless global testing was on when this component was enabled.
    /// </summary>
    public bool DisableIntro()
    {
        return disableIntro;
    }

    public void Update()
    {
        if (!ChecklistAccess.IsGlobalTestingEnabled())
            return;

        // While Left Alt is held, time runs three times faster. Because timeScale is global, the
        // speed persists if a scene is loaded mid-hold.
        if (Input.GetKeyDown(KeyCode.LeftAlt))
        {
            Time.timeScale = 3.0f;
        }
        else if (Input.GetKeyUp(KeyCode.LeftAlt))
        {
            Time.timeScale = 1f;
        }

        if (Input.GetKey(KeyCode.LeftShift))
        {
            if (Input.GetKeyDown(KeyCode.R))
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
            }
            else if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("OfficeLayout");
            }
            else if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("ParkingLotScene");
            }
            else if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("RoadTripLoop");
            }
            else if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("Pizzeria");
            }
            else if (Input.GetKeyDown(KeyCode.Alpha6))
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("CabinScene");
            }
            else if (Input.GetKeyDown(KeyCode.Alpha7))
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("CabinSceneDark");
            }
        }
    }
}
