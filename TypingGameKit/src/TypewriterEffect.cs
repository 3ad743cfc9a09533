using System.Collections;
using TMPro;
using UnityEngine;

public static class TypewriterEffect
{
    /// <summary>
    /// Reveals one character per interval; for example, 10 characters at 0.05 s take about 0.5 s
    /// plus one frame per character.
    /// </summary>
    public static IEnumerator RevealCharacters(TMP_Text wordTMP, float timeIntrervalPerCharacter)
    {
        // Forces the layout so that characterCount is valid before counting.
        wordTMP.ForceMeshUpdate();

        TMP_TextInfo textInfo = wordTMP.textInfo;

        int totalVisibleChars = textInfo.characterCount; // Get # of Visible Character in text object
        int visibleCount = 0; // Counter for reveal characters

        wordTMP.maxVisibleCharacters = visibleCount; // Max # of chars to reveal
        wordTMP.enabled = true;

        while (true)
        {
            // Re-read every step, so text changed during the reveal is covered.
            totalVisibleChars = textInfo.characterCount;
            if (visibleCount > totalVisibleChars)
            {
                yield break;
            }

            wordTMP.maxVisibleCharacters = visibleCount; // Increase max visible char after every time interval passes

            yield return new WaitForSeconds(timeIntrervalPerCharacter);
            visibleCount += 1;

            // The extra frame wait adds one frame to each character's interval.
            yield return null;

        }
    }
}
