/*
 * Shows and hides a pop-up error window with a combined slide and grow tween, plays an error sound
 * and shows a localized subtitle shortly after opening. Open and close each flip
 * isErrorMessageOpen and raise isErrorMessageInTransition. The tween's onComplete clears that flag
 * again, through StopTransition or through DisableWindow, which also deactivates the window.
 * ToggleMessage ignores calls while the flag is set, so a new tween cannot start over a running
 * one.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ComputerFatalError : MonoBehaviour
{
    [SerializeField] private float subAfterSeconds = 0.2f;
    [SerializeField] private bool isErrorMessageOpen = false;
    [SerializeField] private bool isErrorMessageInTransition = false;
    [SerializeField] private GameObject errorWindow;  
    [SerializeField] private RectTransform errorWindowRect;  
    /// <summary>
    /// Local-space poses of the window: opening runs from startPos to endPos plus a random offset,
    /// and closing returns to startPos.
    /// </summary>
    [SerializeField] private Vector3 endPos = new Vector3(15.519f, 0f, 0f);  
    [SerializeField] private Vector3 startPos = new Vector3(15.519f, 0f, 0f);  
    /// <summary>
    /// Half-widths of the random jitter: with 50, the final X lands anywhere in endPos.x - 50 to
    /// endPos.x + 50.
    /// </summary>
    [SerializeField] private float minRandomXoffset = 50f;
    [SerializeField] private float minRandomYoffset = 50f;

    [SerializeField] private AudioSource errorAudioSource;
    public void OpenErrorMessage()
    {
        // A second open while already open plays no sound, shows no subtitle and starts no tween.
        if (isErrorMessageOpen)
        {
            return;
        }
        
        StartCoroutine(ShowSubAfterSeconds(subAfterSeconds));
        errorAudioSource.Play();

        isErrorMessageOpen = true;
        isErrorMessageInTransition = true;
        errorWindow.SetActive(true);

        RenderWindowOnTop(errorWindow.transform);

        errorWindowRect.localPosition = startPos;

        Vector3 modifiedEndPos = endPos;

        modifiedEndPos.x += Random.Range(-minRandomXoffset, minRandomXoffset);
        modifiedEndPos.y += Random.Range(-minRandomYoffset, minRandomYoffset);
        errorWindowRect.DOLocalMove(modifiedEndPos, 0.3f).SetEase(Ease.OutQuad);
        
        // Scale is reset to 0.1 before growing, so every open animates from the same size to 1
        // over 0.3 s.
        errorWindow.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        errorWindow.transform.DOScale(1, 0.3f).SetEase(Ease.OutQuad).onComplete = StopTransition;
    }

    private IEnumerator ShowSubAfterSeconds(float subAfterSeconds)
    {
        yield return new WaitForSeconds(subAfterSeconds);
        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "pcErrorSub"), 5);
    }

    public void RenderWindowOnTop(Transform transform)
    {
        transform.SetAsLastSibling();
    }

    public void CloseErrorMessage()
    {
        if (!isErrorMessageOpen)
        {
            return;
        }

        isErrorMessageOpen = false;
        isErrorMessageInTransition = true;

        // Scale snaps to 1 first, so the shrink always covers 1 to 0.1 and ends in DisableWindow.
        errorWindow.transform.localScale = new Vector3(1f, 1f, 1f);
        errorWindowRect.DOLocalMove(startPos, 0.3f).SetEase(Ease.InQuad);
        errorWindow.transform.DOScale(0.1f, 0.3f).SetEase(Ease.InQuad).onComplete = DisableWindow;
    }

    public void ToggleMessage()
    {
        if (isErrorMessageInTransition)
        {
            return;
        }
        if (!isErrorMessageOpen)
        {
            OpenErrorMessage();
            return;
        }
        CloseErrorMessage();
    }
    
    public void DisableWindow()
    {
        errorWindow.SetActive(false);
        StopTransition();
    }
    public void StopTransition()
    {
        isErrorMessageInTransition = false;
    }
}
