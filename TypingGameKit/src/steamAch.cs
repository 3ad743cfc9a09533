using UnityEngine;
using Steamworks;

/// <summary>
/// Unlocks, reads and clears Steam achievements by their API names through Facepunch.Steamworks.
/// </summary>
public class steamAch : MonoBehaviour
{
    //achievement IDS
    //For full list of ACHIEVEMENTS. view the SteamWorks SDK
    public static string SURVIVOR = "SURVIVOR";
    /// <summary>
    /// The value must equal the achievement's API name in Steam. Here the constant CHECKED_IN maps
    /// to "CHECKEDIN" with no underscore.
    /// </summary>
    public static string CHECKED_IN = "CHECKEDIN";
    public static string LOUD = "LOUD";
    public static string REEL = "REEL";
    public static string PURR = "PURR";
    public static string TYPEMASTER = "TYPEMASTER";
    public static string CREAMY = "CREAMY";
    public static string TALKATIVE = "TALKATIVE";
    public static string KOBE = "KOBE";
    public static string ZERODEATHS = "ZERODEATHS";

    /// <summary>
    /// ResetAllAchievements and the debug keys cover these nine. ZERODEATHS is in neither and can
    /// only be set through UnlockZeroDeaths.
    /// </summary>
    private string[] achievementIdList = { SURVIVOR, CHECKED_IN, LOUD, REEL, PURR, TYPEMASTER, CREAMY, TALKATIVE, KOBE };

    public static steamAch Instance; 

    private void Awake()
    {
        // Each Awake overwrites Instance, so the most recently woken component wins.
        Instance = this; 
    }

    private void Update()
    {
        HandleDebug();
    }

    private void HandleDebug()
    {
        // Debug keys work only when global testing is on. Keys 1 to 9 unlock the achievements in
        // list order, and 0 clears them all.
        if (ChecklistAccess.IsGlobalTestingEnabled())
        {
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                UnlockSurvivorAch();
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                UnlockCheckedInAch();
            }
            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                UnlockLoudAch();
            }
            if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                UnlockReelAch();
            }
            if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                UnlockPurrAch();
            }
            if (Input.GetKeyDown(KeyCode.Alpha6))
            {
                UnlockTypeMasterAch();
            }
            if (Input.GetKeyDown(KeyCode.Alpha7))
            {
                UnlockCreamyAch();
            }
            if (Input.GetKeyDown(KeyCode.Alpha8))
            {
                UnlockTalkativeAch();
            }
            if (Input.GetKeyDown(KeyCode.Alpha9))
            {
                UnlockKobeAch();
            }
            if (Input.GetKeyDown(KeyCode.Alpha0))
            {
                ResetAllAchievements();
            }
        }
    }

    //method that will unlock the achievemnet AFTER the player has met the conions in the game 
    public void UnlockAchievement(string ID) 
    {
        //make ssure only work if steam has started to autinticate 
        if (SteamClient.IsValid) 
        {

            //Grab achievement by its Steam Achievement ID

            //Tells the steam API to unlock the achievemnet 
            var achievement = new Steamworks.Data.Achievement(ID);
            // Passing true stores the stats right away, so no separate store call is needed. When
            // SteamClient is not valid, nothing is sent and nothing is logged.
            achievement.Trigger(true);

            //Indicate in console that the achierment has bee completed and unlocked 
            Debug.Log("Achievemnet Unlocked: " + ID);
        }
    }

    /// <summary>
    /// Only logs the state, and reads it without checking SteamClient.IsValid.
    /// </summary>
    public void IsThisAchievementUnlocked(string id)
    {
        var ach = new Steamworks.Data.Achievement(id);
        Debug.Log("Achievement " + id + " status: " + ach.State.ToString());

    }

    //option to reset Achievements
    public void ClearAchievementStatus(string id)
    {
        //clears the achievement completion status 
        var ach = new Steamworks.Data.Achievement(id);
        ach.Clear();

        //Debug log in console that this achievement has been cleared/reset 
        Debug.Log("Achievement " + id + " Cleared ");

    }

    public void ResetAllAchievements()
    {
        foreach (string ID in achievementIdList) 
        {
            ClearAchievementStatus(ID);

            // Inside the loop, so this message is logged once per ID, nine times in all.
            Debug.Log("Reset All Achievements");
        }
    }

    public void UnlockZeroDeaths() 
    {
        UnlockAchievement(ZERODEATHS);
    }
    public void UnlockSurvivorAch() 
    {
        UnlockAchievement(SURVIVOR);
    }

    public void UnlockCheckedInAch()
    {
        UnlockAchievement(CHECKED_IN);
    }

    public void UnlockLoudAch()
    {
        UnlockAchievement(LOUD);
    }

    public void UnlockReelAch()
    {
        UnlockAchievement(REEL);
    }

    public void UnlockPurrAch()
    {
        UnlockAchievement(PURR);
    }

    public void UnlockTypeMasterAch()
    {
        UnlockAchievement(TYPEMASTER);
    }

    public void UnlockCreamyAch()
    {
        UnlockAchievement(CREAMY);
    }

    public void UnlockTalkativeAch()
    {
        UnlockAchievement(TALKATIVE);
    }

    public void UnlockKobeAch()
    {
        UnlockAchievement(KOBE);
    }
}
