/*
 * Holds the office scene's testing switches and its scene hotkeys. OnEnable registers this
 * component as the static instance and clears DisableIntro and CompleteSceneWithLKey when global
 * testing is off. testingMode and the three restroom bools are not cleared and are not read in
 * this class, so they keep their inspector values in any run. Code that reads them has to check
 * the global flag itself. Update has the Shift scene hotkeys but no Left Alt speed-up.
 */
using UnityEngine;

public class OfficeLayoutChecklist : ChecklistBase
{
    /// <summary>
    /// Chosen in the inspector but not used here; any use lies with code that reads testingMode.
    /// </summary>
    public enum TestingMode
    {
        StartAtStart,
        StartInKitchen,
        StartNearCoffeeMachine,
        StartNearTheRestroom,
    }

    /// <summary>
    /// Serialized but not used by any method in this class.
    /// </summary>
    [SerializeField] OfficeLayoutGameManager officeGameManager;

    [field: SerializeField] public bool DisableIntro { get; set; }
    /// <summary>
    /// Cleared when testing is off, along with DisableIntro.
    /// </summary>
    [field: SerializeField] public bool CompleteSceneWithLKey { get; set; }

    [Header("Restroom"), Tooltip("When checked, janitor will spawn direclty at the assigned player stall")]
    public bool testingJumpscare;

    [Tooltip("When checked, janitor will start walking towards the stall")]
    public bool testingWalkTowardsRestroom;

    /// <summary>
    /// Unlike the two flags above, these three bools are not reset by OnEnable.
    /// </summary>
    [Tooltip("Can skip requirement to make coffee if this is enabled")]
    public bool testingToilets;

    private static OfficeLayoutChecklist instance;

    public TestingMode testingMode;

    private void OnEnable()
    {
        instance = this;

        // Only the two properties are reset here, so the public fields keep their inspector values
        // even with testing off.
        if (!ChecklistAccess.IsGlobalTestingEnabled())
        {
            DisableIntro = false;
            CompleteSceneWithLKey = false;
        }
    }

    public static OfficeLayoutChecklist GetInstance()
    {
        return instance;
    }

    public void Update()
    {
        if (!ChecklistAccess.IsGlobalTestingEnabled())
            return;

        // Shift plus R reloads the active scene, and Shift plus 1 to 7 loads a named scene. Only
        // the first matching key in the chain acts in a frame.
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
