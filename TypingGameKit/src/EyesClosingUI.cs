/*
 * Animates two eyelid rects over 1.5 seconds: CloseEyes shows the parent and moves the lids to
 * -530 and 530, and OpenEyes moves them back to 200 and -200, hiding the parent once the bottom
 * lid arrives.
 */
using DG.Tweening;
using UnityEngine;

public class EyesClosingUI : MonoBehaviour
{

    public GameObject eyesParent;

    public RectTransform topLid;
    public RectTransform bottomLid;

    //closes eyes
    public void CloseEyes()
    {
        eyesParent.SetActive(true);
        topLid.DOAnchorPosY(-530, 1.5f);
        bottomLid.DOAnchorPosY(530, 1.5f);
    }

    //open eyes
    public void OpenEyes()
    {
        topLid.DOAnchorPosY(200, 1.5f);
        bottomLid.DOAnchorPosY(-200, 1.5f).onComplete = DisableParent;
    }

    public void DisableParent()
    {
        eyesParent.SetActive(false);
    }
}
