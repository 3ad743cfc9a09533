/*
 * Opens or closes a toilet lid when it is clicked, using a 0.35-second DOTween rotation. It also
 * turns the manager's toilet click collider on or off, so the toilet can only be clicked while the
 * lid is open. Each open or close plays a sound 0.2 seconds later with a slightly varied pitch.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class OfficeToiletLid : MonoBehaviour, Iinteractable
{
    [SerializeField] private OfficeToiletManager toiletManager;
    public bool isOpen = true;
    [SerializeField] private AudioSource openAS;
    [SerializeField] private AudioSource closeAS;
    private bool isInteractable = true;

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        if (isInteractable)
        {
            // The flag is cleared until the tween's onComplete sets it back, so clicks during the
            // animation do nothing.
            isInteractable = false;

            if (!isOpen)
            {
                // The open pose is -90 degrees about local X and the closed pose is zero. The
                // collider is enabled straight away rather than when the tween completes.
                transform.DOLocalRotateQuaternion(Quaternion.Euler(-90, 0, 0), 0.35f).SetEase(Ease.InOutSine).onComplete =
                    InteractbleTrue;
                toiletManager.toiletClickSphereCollider.enabled = true;

                StartCoroutine(PlayOpenAS());
            }
            else
            {
                transform.DOLocalRotateQuaternion(Quaternion.Euler(0, 0, 0), 0.35f).SetEase(Ease.InOutSine).onComplete =
                    InteractbleTrue;
                toiletManager.toiletClickSphereCollider.enabled = false;

                StartCoroutine(PlayCloseAS());
            }

            // isOpen flips as soon as the tween starts, so it already holds the new state while
            // the lid is still moving.
            isOpen = !isOpen;
        }
    }

    private void InteractbleTrue()
    {
        isInteractable = true;
    }

    public IEnumerator PlayOpenAS()
    {
        yield return new WaitForSeconds(0.2f);
        // Random.Range on floats includes both ends, so the pitch varies by up to 5 percent either
        // way.
        openAS.pitch = Random.Range(0.95f, 1.05f);
        openAS.Play();
    }

    public IEnumerator PlayCloseAS()
    {
        yield return new WaitForSeconds(0.2f);
        closeAS.pitch = Random.Range(0.95f, 1.05f);
        closeAS.Play();
    }

}
