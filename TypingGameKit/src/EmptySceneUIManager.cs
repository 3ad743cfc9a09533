/*
 * Intro display for the empty scene. ShowIntroTexts first hides the fade and intro canvases, then
 * shows them again with the black fade image unless the office layout checklist disables the
 * intro.
 */
using System.Collections;
using UnityEngine;

public class EmptySceneUIManager : UIManager {
    [Header("Simple Fade Setup")]
    [SerializeField] private GameObject introCanvas;

    public IEnumerator ShowIntroTexts() {
        fadeCanvas.gameObject.SetActive(false);
        introCanvas.SetActive(false);
        if (OfficeLayoutChecklist.GetInstance() != null
            && OfficeLayoutChecklist.GetInstance().DisableIntro) {
            yield break;
        }
        fadeCanvas.gameObject.SetActive(true);
        introCanvas.SetActive(true);

        fadeBlackImage.gameObject.SetActive(true);

        yield break;
    }
}
