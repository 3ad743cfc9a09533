/*
 * A simpler TV that toggles on click. Turning it on sets the on material, plays the on sound,
 * raises OnTVTurnedOn and starts the video. Turning it off mirrors this, but only after
 * SetCanBeTurnedOff has allowed it.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class InteractableTVBedroom : MonoBehaviour, Iinteractable
{
    [SerializeField] private Material tvOnMaterial;
    [SerializeField] private Material tvOffMaterial;

    [SerializeField] private MeshRenderer meshRenderer;
    /// <summary>
    /// Starts from the inspector value, so a TV marked on there begins in the on branch without
    /// having played.
    /// </summary>
    [SerializeField] private bool isTurnedOn;

    [SerializeField] private VideoPlayer videoPlayer;
    [SerializeField] private AudioSource tvNoisesAS;

    [SerializeField] private AudioClip tvTurnOnSFX;
    [SerializeField] private AudioClip tvTurnOffSFX;

    //variable turn off
    [SerializeField] private bool canBeTurnedOff;

    public event Action OnTVTurnedOn;
    public event Action OnTVTurnedOff;

    void Iinteractable.Clicked(Action removedFromHand = null)
    {
        if (!isTurnedOn)
        {
            isTurnedOn = true;
            meshRenderer.material = tvOnMaterial;
            tvNoisesAS.PlayOneShot(tvTurnOnSFX);
            OnTVTurnedOn?.Invoke();
            videoPlayer.Play();
        }
        else
        {
            if (canBeTurnedOff)
            {
                isTurnedOn = false;
                meshRenderer.material = tvOffMaterial;
                tvNoisesAS.PlayOneShot(tvTurnOffSFX);
                OnTVTurnedOff?.Invoke();
                videoPlayer.Stop();
            }
            else
            {
                // When turning off isn't allowed, a five-second subtitle is shown and the TV stays
                // on.
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "ShowWasOn"), 5);
            }
        }
    }

    public void SetCanBeTurnedOff(bool value)
    {
        canBeTurnedOff = value;
    }

    GameObject Iinteractable.gameObject => base.gameObject;
}
