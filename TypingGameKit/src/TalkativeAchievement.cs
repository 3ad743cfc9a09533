using UnityEngine;

/// <summary>
/// Counts the diners the player has talked to and unlocks TALKATIVE when the count reaches
/// convosToUnlock.
/// </summary>
public class TalkativeAchievement : MonoBehaviour
{
    [SerializeField] private int convosToUnlock = 3;

    private int convoCount;

    public void IncreaseConvoCount()
    {
        convoCount++;
        // Only the call that reaches the count unlocks; later ones add nothing.
        if (convoCount != convosToUnlock)
            return;

        if (steamAch.Instance != null)
        {
            steamAch.Instance.UnlockTalkativeAch();
        }
        else
        {
            Debug.Log("SteamAch Instance Not Found");
        }
    }
}
