/*
 * Holds the dark cabin scene's testing switches, using the same pattern as the daytime cabin
 * checklist. OnEnable registers this component as the static instance and clears both intro flags
 * when global testing is off. TestingSetup, called from other code, sends the chosen testingMode
 * to one cabinGameManager setup method. Update adds the Left Alt speed-up and Left Shift scene
 * hotkeys, but not a Shift+9 scene end. It derives directly from MonoBehaviour rather than
 * ChecklistBase.
 */
using UnityEngine;

public class CabinSceneDarkChecklist : MonoBehaviour
{
    /// <summary>
    /// Every member here has a case in TestingSetup, so any choice triggers a jump when testing is
    /// on.
    /// </summary>
    public enum TestingMode
    {
        StartOnBed,
        StartWhenMikeGoesToTruck,
        StartWhenHikerKnocks,
        StartHostAtDoor,
        StartHostHittingDoor,
        StartHostInBasement,
        StartHostOutsideBedroomDoor
    }

    /// <summary>
    /// Separate from CabinSceneChecklist's instance, so both can be registered at once.
    /// </summary>
    private static CabinSceneDarkChecklist instance;

    [field: SerializeField] public bool DisableIntro { get; set; }
    /// <summary>
    /// Cleared alongside DisableIntro when testing is off, so the hiker intro plays in normal runs.
    /// </summary>
    [field: SerializeField] public bool DisableHikerIntro { get; set; }

    public TestingMode testingMode;
    /// <summary>
    /// Same manager type as the daytime cabin checklist; the dark-scene setup methods are called on
    /// it.
    /// </summary>
    [SerializeField] CabinGameManager cabinGameManager;

    private void OnEnable()
    {
        instance = this;

        // Flags keep their inspector values only under global testing.
        if (!ChecklistAccess.IsGlobalTestingEnabled())
        {
            DisableIntro = false;
            DisableHikerIntro = false;
        }
    }

    public static CabinSceneDarkChecklist GetInstance()
    {
        return instance;
    }

    public void TestingSetup()
    {
        if (ChecklistAccess.IsGlobalTestingEnabled())
        {
            // StartHostOutsideBedroomDoor calls TestingModeStartHostBreakingDoor; the other cases
            // call the manager method of matching name.
            switch (testingMode)
            {
                case TestingMode.StartOnBed:
                    cabinGameManager.TestingModeStartOnBed();
                    break;
                case TestingMode.StartWhenMikeGoesToTruck:
                    cabinGameManager.TestingModeStartWhenMikeGoesToTruck();
                    break;
                case TestingMode.StartWhenHikerKnocks:
                    cabinGameManager.TestingModeStartWhenHikerKnocks();
                    break;
                case TestingMode.StartHostAtDoor:
                    cabinGameManager.TestingModeStartHostAtDoor();
                    break;
                case TestingMode.StartHostHittingDoor:
                    cabinGameManager.TestingModeStartHostHittingDoor();
                    break;
                case TestingMode.StartHostInBasement:
                    cabinGameManager.TestingModeStartHostInBasement();
                    break;
                case TestingMode.StartHostOutsideBedroomDoor:
                    cabinGameManager.TestingModeStartHostBreakingDoor();
                    break;
            }
        }
    }

    public void Update()
    {
        if (!ChecklistAccess.IsGlobalTestingEnabled())
            return;

        // Time.timeScale is shared by every scene, so the 3x speed carries over if a scene is
        // loaded while Alt is held.
        if (Input.GetKeyDown(KeyCode.LeftAlt))
        {
            Time.timeScale = 3.0f;
        }
        else if (Input.GetKeyUp(KeyCode.LeftAlt))
        {
            Time.timeScale = 1f;
        }

        // Shift plus R reloads the active scene by build index, and Shift plus 1 to 7 loads a
        // named scene. Only the first match in the chain acts in a frame.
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
                // Each scene name must be in the build settings for LoadScene to find it.
                UnityEngine.SceneManagement.SceneManager.LoadScene("CabinSceneDark");
            }
        }
    }
}
