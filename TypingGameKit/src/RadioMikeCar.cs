/*
 * Radio in Mike's car: a click plays a click sound and passes to MikeInCar.RadioClicked, which
 * starts or stops the music here.
 */
using System;
using UnityEngine;
using PixelCrushers.DialogueSystem;

public class RadioMikeCar : MonoBehaviour, Iinteractable
{
    [SerializeField] MikeInCar mikeInCar;

    [SerializeField] AudioSource audioSource;

    [SerializeField] AudioSource radioClickSound;
    private void Awake()
    {
        // Replaces the serialized source with this object's own AudioSource and loops it, so music
        // plays until StopRadio.
        audioSource = GetComponent<AudioSource>();
        audioSource.loop = true;
    }

    public void Clicked(Action removedFromHand = null)
    {
        radioClickSound.Play();
        mikeInCar.RadioClicked();
    }

    public void PlayRadio()
    {
        audioSource.Play();
    }

    public void StopRadio()
    {
        audioSource.Stop();
    }

    GameObject Iinteractable.gameObject => gameObject;
}
