/*
 * On the credits scene, fades the credits music if its persistent instance exists. If the saved
 * DiedOnce value is still 0, which is the default when nothing was stored, it also unlocks the
 * zero-deaths achievement after eight seconds.
 */
using System.Collections;
using UnityEngine;

public class CreditsManager : MonoBehaviour
{
    void Start()
    {
        if(PlayerPrefs.GetInt("DiedOnce", 0) == 0)
        {
            StartCoroutine(UnlockZeroDeathsAfterDelay());
        }

        if(DontDestroyCreditsMusic.Instance != null)
        {
            DontDestroyCreditsMusic.Instance.FadeCreditsLoopMusic();
        }
    }

    internal static IEnumerator UnlockZeroDeathsAfterDelay()
    {
        // The coroutine runs on this component, so leaving the scene before the eight seconds pass
        // cancels the unlock.
        yield return new WaitForSeconds(8);

        steamAch.Instance.UnlockZeroDeaths();
    }
}
