/*
 * Shows a list of TMP texts one at a time with a typewriter reveal. Callers yield on
 * ShowIntroTexts to wait until the whole sequence is done. Each text stays up 2 s after its
 * reveal. The last one is followed by a further 1.5 s pause before the coroutine ends.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class WhiteIntroManager : MonoBehaviour
{
    [SerializeField] private TMP_Text[] textsToShow;
    private const float perCharacterDuration = 0.06f;
    private const float iterationInterval = 2f;
    private const float waitBeforeTheEndIsTriggered = 1.5f;

    private void Start()
    {
        CursorModeUtility.HideCursor();
    }

    public IEnumerator ShowIntroTexts()
    {
        yield return StartCoroutine(RevealIntroTexts());
    }

    IEnumerator RevealIntroTexts()
    {
        // Every text is hidden first, so none shows before its turn.
        for (int i = 0; i < textsToShow.Length; i++)
        {
            textsToShow[i].enabled = false;
        }

        for (int i = 0; i < textsToShow.Length; i++)
        {
            // Waits until TypewriterEffect has revealed this text at 0.06 s per character.
            yield return TypewriterEffect.RevealCharacters(textsToShow[i], perCharacterDuration);
            if (i < textsToShow.Length - 1)
            {
                yield return new WaitForSeconds(iterationInterval);
                textsToShow[i].enabled = false;
                // One empty frame between hiding this text and revealing the next.
                yield return null;
            }
            else
            {
                yield return new WaitForSeconds(iterationInterval);
                textsToShow[i].enabled = false;
                yield return new WaitForSeconds(waitBeforeTheEndIsTriggered);
            }
        }
    }
}
