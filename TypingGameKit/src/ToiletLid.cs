/*
 * Toggles a toilet lid open or closed with a 0.35 s DOTween rotation and a delayed, slightly
 * pitch-varied sound. The lid also switches ToiletManager's click sphere collider, so the toilet
 * itself can be clicked only while the lid is open.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class ToiletLid : MonoBehaviour, Iinteractable
{
    [SerializeField]
    private ToiletManager toiletManager;

    public bool isOpen = true;
    /// <summary>
    /// Set false when a click is accepted and set true again only by the tween's onComplete, so
    /// clicks during the 0.35 s rotation are dropped.
    /// </summary>
    private bool isInteractable = true;

    [SerializeField]
    private AudioSource openAS;

    [SerializeField]
    private AudioSource closeAS;
    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        if (isInteractable)
        {
            isInteractable = false;
            // Opening rotates to -90 on X and enables the toilet click collider. Closing returns
            // to zero rotation and disables that collider.
            if (!isOpen)
            {
                transform
                .DOLocalRotateQuaternion(Quaternion.Euler(-90, 0, 0), 0.35f)
                .SetEase(Ease.InOutSine)
                .onComplete = () => { InteractbleTrue(); };

                toiletManager.toiletClickSphereCollider.enabled = true;

                StartCoroutine(PlayOpenAS());

            }
            else
            {
                transform
                .DOLocalRotateQuaternion(Quaternion.Euler(0, 0, 0), 0.35f)
                .SetEase(Ease.InOutSine)
                .onComplete = () => { InteractbleTrue(); };
                toiletManager.toiletClickSphereCollider.enabled = false;
                StartCoroutine(PlayCloseAS());
            }
            // The state flips right after the tween starts, so isOpen shows the target state while
            // the lid is still moving.
            isOpen = !isOpen;
        }
    }

    private void InteractbleTrue()
    {
        isInteractable = true;
    }

    GameObject Iinteractable.gameObject => gameObject;

    /// <summary>
    /// Waits 0.2 s, then plays with a pitch between 0.95 and 1.05. PlayCloseAS does the same for
    /// the closing sound.
    /// </summary>
    public IEnumerator PlayOpenAS()
    {
        yield return new WaitForSeconds(0.2f);
        openAS.pitch = Random.Range(.95f, 1.05f);
        openAS.Play();
    }

    public IEnumerator PlayCloseAS()
    {
        yield return new WaitForSeconds(0.2f);
        closeAS.pitch = Random.Range(.95f, 1.05f);
        closeAS.Play();
    }
}
