/*
 * Toggles the seat between a closed rotation and an open one tilted -90 degrees on X when clicked,
 * tweening its local rotation with DOTween and playing the matching sound shortly after the tween
 * starts. A flag blocks further clicks until the tween's completion callback clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class ToiletSeat : MonoBehaviour, Iinteractable
{
    [SerializeField] private ToiletManager toiletManager;

    public bool isOpen;
    [SerializeField] private AudioSource openAS, closeAS;

    bool isInteractable = true;

    GameObject Iinteractable.gameObject => base.gameObject;

    void Iinteractable.Clicked(Action removedFromHand)
    {
        // Clicks that arrive during the 0.35 s tween are ignored; InteractbleTrue, set as
        // onComplete, re-enables input.
        if (isInteractable)
        {
            isInteractable = false;

            if (!isOpen)
            {
                transform.DOLocalRotateQuaternion(Quaternion.Euler(-90, 0, 0), .35f).SetEase(Ease.InBack).onComplete = InteractbleTrue;
                StartCoroutine(PlayOpenAS());
            }
            else
            {
                transform.DOLocalRotateQuaternion(Quaternion.Euler(0, 0, 0), .35f).SetEase(Ease.InBack).onComplete = InteractbleTrue;
                StartCoroutine(PlayCloseAS());
            }
            // isOpen flips right away, so it reports the target state while the animation is still
            // running.
            isOpen = !isOpen;
        }
    }

    void InteractbleTrue()
    {
        isInteractable = true;
    }

    public IEnumerator PlayOpenAS()
    {
        // The sound starts 0.2 s into the 0.35 s tween.
        yield return new WaitForSeconds(.2f);

        openAS.Play();
    }

    public IEnumerator PlayCloseAS()
    {
        yield return new WaitForSeconds(.2f);

        closeAS.Play();
    }
}
