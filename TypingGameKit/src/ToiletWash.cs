/*
 * Handles clicks on a tap. When the tap works, it runs a timed hand-washing sequence that fades
 * the screen, turns off first-person movement, plays water audio and then marks hands as washed on
 * the cabin house manager. When isNotFixed is set, it shows a localized subtitle instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ToiletWash : MonoBehaviour, Iinteractable
{
    [SerializeField] private CabinGameManager cabinGameManager;
    [SerializeField] private AudioSource washAs;
    [SerializeField] private bool isInteractable = true, isNotFixed = false;

    GameObject Iinteractable.gameObject => base.gameObject;

    void Iinteractable.Clicked(Action removedFromHand)
    {
        // A broken tap shows the subtitle for 5 s on every click, whatever isInteractable holds.
        if (!isNotFixed)
        {
            if (isInteractable)
            {
                FadeInOutWash();
            }
        }
        else
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "TapDidntWork"), 5f);
        }

    }

    public void FadeInOutWash()
    {
        StartCoroutine(WashHands());
    }



    IEnumerator WashHands()
    {
        isInteractable = false;
        this.gameObject.layer = 1;
        // Movement stays off for 5 s in all: 1 s before the sound plus 4 s after it.
        cabinGameManager.playerController.firstPersonController.enabled = false;
        StartCoroutine(cabinGameManager.RequestFadeInAndFadeOut(.5f, .5f, 4f, () => { }));

        yield return new WaitForSeconds(1);
        washAs.Play();

        yield return new WaitForSeconds(4);

        // washedHands is set only once the full sequence ends, after input and movement are
        // restored.
        isInteractable = true;
        this.gameObject.layer = 0;
        cabinGameManager.playerController.firstPersonController.enabled = true;
        cabinGameManager.cabinHouseManager.washedHands = true;
    }

}
