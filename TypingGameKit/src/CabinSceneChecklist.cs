/*
 * Holds the cabin scene's testing switches and, when global testing is on, moves the scene to a
 * chosen point and adds debug hotkeys. OnEnable makes this component the static instance that
 * GetInstance returns. When global testing is off it also clears the three inspector flags, so
 * code reading them sees false in normal play. TestingSetup is not a Unity message, so it runs
 * only when other code calls it; it sends the inspector-chosen testingMode to one cabinGameManager
 * setup method. Update is gated by the same global flag; it speeds up time while Left Alt is held
 * and loads scenes on Left Shift combinations.
 */
using UnityEngine;

public class CabinSceneChecklist : ChecklistBase
{
    /// <summary>
    /// Starting point picked in the inspector. StartAtStart has no case in TestingSetup, so
    /// choosing it leaves the scene's normal flow untouched.
    /// </summary>
    public enum TestingMode
    {
        StartAtStart,
        StartOutside,
        StartInsideBeforeFridgeStocking,
        StartInsideAfterFridgeStocking,
        StartInsideBeforeHostScare,
        StartAfterHostTour,
        StartAfterShower,
        StartFishing,
        StartAfterFishing,
        StartInKitchen,
        StartInKitchenAfterOvenStart,
        StartOnDiningTableAfterOvenStart,
        StartOnBasementTableAfterOvenStart,
        StartInKitchenAfterOvenComplete,
        StartBeforeMikeJumpscare,
        StartHiding,
        StartMikeHiding,
        StartAfterCatJumpscare
    }

    /// <summary>
    /// Set to the most recently enabled component. It stays null until one has been enabled.
    /// </summary>
    private static CabinSceneChecklist instance;

    /// <summary>
    /// [field: SerializeField] serializes the auto-property's backing field, so these flags can be
    /// ticked in the inspector and read through GetInstance.
    /// </summary>
    [field: SerializeField] public bool DisableIntro { get; set; }
    [field: SerializeField] public bool MikeLosesJenga { get; set; }
    [field: SerializeField] public bool LockBoxInTestMode { get; set; }

    /// <summary>
    /// Read only by TestingSetup; it has no effect unless global testing is enabled.
    /// </summary>
    public TestingMode testingMode;
    /// <summary>
    /// Every testing jump and the Shift+9 EndScene call go through this reference, so it must be
    /// assigned in the inspector for them to reach the manager.
    /// </summary>
    [SerializeField] CabinGameManager cabinGameManager;

    private void OnEnable()
    {
        instance = this;

        // IsGlobalTestingEnabled also returns false when the settings asset cannot be loaded. In
        // that case, flags left ticked in the inspector are cleared here too.
        if (!ChecklistAccess.IsGlobalTestingEnabled())
        {
            DisableIntro = false;
            MikeLosesJenga = false;
            LockBoxInTestMode = false;
        }
    }

    public static CabinSceneChecklist GetInstance()
    {
        return instance;
    }

    public void TestingSetup()
    {
        if (ChecklistAccess.IsGlobalTestingEnabled())
        {
            // Each mode maps to exactly one manager method, though some names differ. For example,
            // StartAfterFishing calls TestingModeStartNearFishingArea and
            // StartOnBasementTableAfterOvenStart calls TestingModeStartOnBasementTable.
            switch (testingMode)
            {
                case TestingMode.StartOutside:
                    cabinGameManager.TestingModeStartOutsideAwake();
                    break;
                case TestingMode.StartInsideBeforeFridgeStocking:
                    cabinGameManager.TestingModeStartInsideBeforeFridgeStocking();
                    break;
                case TestingMode.StartInsideAfterFridgeStocking:
                    cabinGameManager.TestingModeStartInsideAfterFridgeStocking();
                    break;
                case TestingMode.StartInsideBeforeHostScare:
                    cabinGameManager.TestingModeStartInsideBeforeHostScare();
                    break;
                case TestingMode.StartAfterHostTour:
                    cabinGameManager.TestingModeStartAfterHostTour();
                    break;
                case TestingMode.StartAfterShower:
                    cabinGameManager.TestingModeStartAfterShower();
                    break;
                case TestingMode.StartFishing:
                    cabinGameManager.TestingModeStartFishing();
                    break;
                case TestingMode.StartAfterFishing:
                    cabinGameManager.TestingModeStartNearFishingArea();
                    break;
                case TestingMode.StartInKitchen:
                    cabinGameManager.TestingModeStartInKitchen();
                    break;
                case TestingMode.StartInKitchenAfterOvenStart:
                    cabinGameManager.TestingModeStartInKitchenAfterOvenStart();
                    break;
                case TestingMode.StartOnDiningTableAfterOvenStart:
                    cabinGameManager.TestingModeStartOnDiningTableAfterOvenStart();
                    break;
                case TestingMode.StartOnBasementTableAfterOvenStart:
                    cabinGameManager.TestingModeStartOnBasementTable();
                    break;
                case TestingMode.StartInKitchenAfterOvenComplete:
                    cabinGameManager.TestingModeStartInKitchenAfterOvenComplete();
                    break;
                case TestingMode.StartBeforeMikeJumpscare:
                    cabinGameManager.TestingModeStartBeforeMikeJumpscare();
                    break;
                case TestingMode.StartHiding:
                    cabinGameManager.TestingModeStartHiding();
                    break;
                case TestingMode.StartMikeHiding:
                    cabinGameManager.TestingModeMikeHiding();
                    break;
                case TestingMode.StartAfterCatJumpscare:
                    cabinGameManager.TestingModeAfterCatJumpscare();
                    break;
            }
        }
    }

    public void Update()
    {
        if (!ChecklistAccess.IsGlobalTestingEnabled())
            return;

        // GetKeyDown and GetKeyUp are true only on the frame the key changes. So the 3x speed
        // lasts while Left Alt is held and drops back to 1 on release. Time.timeScale is global,
        // so leaving the scene while Alt is held keeps the 3x speed.
        if (Input.GetKeyDown(KeyCode.LeftAlt))
        {
            Time.timeScale = 3.0f;
        }
        else if (Input.GetKeyUp(KeyCode.LeftAlt))
        {
            Time.timeScale = 1f;
        }

        // Shift must be held while the second key is pressed. Because of the else-if chain, only
        // the first matching key in this order acts in a frame.
        if (Input.GetKey(KeyCode.LeftShift))
        {
            if (Input.GetKeyDown(KeyCode.R))
            {
                // Reloading by build index restarts the current scene, whichever it is.
                UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                // Each name must match a scene in the build settings for LoadScene to find it.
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
            else if (Input.GetKeyDown(KeyCode.Alpha9))
            {
                // Shift+9 hands the end of the scene to the manager; of the scene checklists, only
                // this one offers it.
                cabinGameManager.EndScene();
            }
        }
    }
}
