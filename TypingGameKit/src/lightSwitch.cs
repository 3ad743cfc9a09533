/*
 * Toggles a set of light objects on a click through Iinteractable. It rotates the switch and swaps
 * emission between the bulb and light-box materials, which glow in opposite states. TurnOn and
 * TurnOff return early when already in the requested state, so their events fire only on a real
 * change.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class LightSwitch : MonoBehaviour, Iinteractable
{
    [SerializeField] public bool isOn;
    [SerializeField] private GameObject[] lightGameobjects;
    [SerializeField] private Transform switchTransform;
    [SerializeField] private AudioSource switchAS;
    [SerializeField] private Material bulbMaterial;
    [SerializeField] private Material lightBoxMaterial;

    /// <summary>
    /// Switch angles around local y; yRotOn keeps its default of 0.
    /// </summary>
    private float yRotOff = -51.4f;
    private float yRotOn;

    public event Action OnLightTurnedOn;
    public event Action OnLightTurnedOff;

    /// <summary>
    /// Starts with the bulb dark and the light box glowing; a keyword set on a Material asset
    /// affects every renderer using it.
    /// </summary>
    private void Start()
    {
        bulbMaterial.DisableKeyword("_EMISSION");
        if (lightBoxMaterial != null)
        {
            lightBoxMaterial.EnableKeyword("_EMISSION");
        }
    }
    void Iinteractable.Clicked(Action removedFromHand)
    {
        if (!isOn)
        {
            TurnOn();
        }
        else
        {
            TurnOff();
        }
    }

    /// <summary>
    /// Passing false for playSound turns the light on silently; TurnOff always plays the switch
    /// sound.
    /// </summary>
    public void TurnOn(bool playSound = true)
    {
        if (isOn) return;
        foreach (GameObject obj in lightGameobjects)
        {
            obj.SetActive(true);
        }
        switchTransform.DOLocalRotate(new Vector3(0, yRotOn, 0), 0.25f);
        bulbMaterial.EnableKeyword("_EMISSION");
        isOn = true;

        if (playSound)
        {
            switchAS.Play();
        }
        OnLightTurnedOn?.Invoke();
        if (lightBoxMaterial != null)
        {
            lightBoxMaterial.DisableKeyword("_EMISSION");
        }
    }

    public void TurnOff()
    {
        if (!isOn) return;
        foreach (GameObject obj in lightGameobjects)
        {
            obj.SetActive(false);
        }
        switchTransform.DOLocalRotate(new Vector3(0, yRotOff, 0), 0.25f);
        bulbMaterial.DisableKeyword("_EMISSION");
        isOn = false;
        switchAS.Play();
        OnLightTurnedOff?.Invoke();
        if (lightBoxMaterial != null)
        {
            lightBoxMaterial.EnableKeyword("_EMISSION");
        }
    }

    GameObject Iinteractable.gameObject => gameObject;

}
