/*
 * Opens or closes a toilet seat on click by tweening its local rotation with DOTween and playing a
 * sound 0.2 s later. A flag ignores clicks until the 0.35 s tween finishes.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class OfficeToiletSeat : MonoBehaviour, Iinteractable
{
    #region Iinteractable
    private bool isInteractable = true;

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        if (isInteractable)
        {
            // This is restored only by the tween's onComplete, so a click during the rotation does
            // nothing.
            isInteractable = false;
            if (!isOpen)
            {
                // A local X rotation of -90 degrees is the open pose, and 0 is the closed pose.
                transform.DOLocalRotateQuaternion(Quaternion.Euler(-90, 0, 0), 0.35f).SetEase(Ease.InOutSine).onComplete = () => { InteractbleTrue(); };
                StartCoroutine(PlayOpenAS());
            }
            else
            {
                transform.DOLocalRotateQuaternion(Quaternion.Euler(0, 0, 0), 0.35f).SetEase(Ease.InOutSine).onComplete = () => { InteractbleTrue(); };
                StartCoroutine(PlayCloseAS());
            }
            // This flips immediately, so isOpen already holds the target pose while the tween
            // runs.
            isOpen = !isOpen;
        }
    }
    GameObject Iinteractable.gameObject { get { return gameObject; } }

    #endregion

    private void InteractbleTrue()
    {
        isInteractable = true;
    }

    [SerializeField] private OfficeToiletManager toiletManager;
    public bool isOpen = false;

    [SerializeField] private AudioSource openAS;
    [SerializeField] private AudioSource closeAS;

    public IEnumerator PlayOpenAS()
    {
        // The delay makes the sound start partway through the 0.35 s rotation.
        yield return new WaitForSeconds(0.2f);
        openAS.Play();
    }
    public IEnumerator PlayCloseAS()
    {
        yield return new WaitForSeconds(0.2f);
        closeAS.Play();
    }
}
