/*
 * Holds the parking lot scene's single intro switch and its scene hotkeys. OnEnable registers this
 * component as the static instance and clears the switch when global testing is off.
 * DisableIntro() returns the result. Update offers Shift+R to reload the scene and Shift+1 to 7 to
 * load scenes, with no time speed-up.
 */
using UnityEngine;

public class ParkingLotChecklist : ChecklistBase
{
    /// <summary>
    /// Private and readable only through DisableIntro(), so other code cannot change it.
    /// </summary>
    [SerializeField] private bool disableIntro = false;

    private static ParkingLotChecklist instance;

    private void OnEnable()
    {
        instance = this;

        // In a normal run, an intro left disabled in the inspector is turned back on here.
        if (!ChecklistAccess.IsGlobalTestingEnabled())
        {
            disableIntro = false;
        }
    }

    public static ParkingLotChecklist GetInstance()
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

        // Because of the else-if chain, only the first matching key in this order acts in a frame.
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
