/*
 * Forwards a click to ComputerManager, which highlights only icons with this index, then
 * optionally hides this icon's outline and shadow after removeHighlightTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ComputerIcon : MonoBehaviour
{    
    [SerializeField] private bool removeHighlightAfterSeconds = true;
    [SerializeField] private float removeHighlightTime = 1f;
    [SerializeField] private ComputerManager computerManager;
    public int index;
    public GameObject whiteShadowGO, whiteOutlineGO;
    public void OnIconClicked()
    {
        computerManager.EnableClickedAndDisableOtherIcons(index);
        if (removeHighlightAfterSeconds)
        {
            // Stopping the earlier timer makes repeated clicks restart the countdown from zero.
            StopAllCoroutines();
            StartCoroutine(RemovehighlightInSeconds(removeHighlightTime));
        }
    }

    private IEnumerator RemovehighlightInSeconds(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        whiteOutlineGO.SetActive(false);
        whiteShadowGO.SetActive(false);

    }
}
