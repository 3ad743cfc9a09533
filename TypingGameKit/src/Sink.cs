/*
 * Plays the dish-washing scene. StartWashing starts the sound and both particle systems.
 * HoverPlates, which callers run as a coroutine, bobs the plates with DOTween for eight 2-second
 * cycles, then hides them, stops the particles and shows the washed plates with a put-down sound.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Sink : MonoBehaviour
{
    public Transform cameraMovePoint;
    public SinkClickable sinkClickable;
    public AudioSource washingDishes;
    public ParticleSystem washingPS1;
    public ParticleSystem washingPS2;
    public GameObject washingPlates;
    public GameObject washedPlates;
    public AudioSource putdownPlateAS;

    public void StartWashing()
    {
        washingDishes.Play();
        washingPS1.Play();
        washingPS2.Play();
    }

    public IEnumerator HoverPlates()
    {
        washingPlates.SetActive(true);
        for(int i = 0; i < 8; i++)
        {
            // Each cycle tweens 0.05 down over 1 second and then back up, so the 8 cycles take 16
            // seconds.
            washingPlates.transform.DOMoveY(washingPlates.transform.position.y - 0.05f, 1f);
            yield return new WaitForSeconds(1f);
            washingPlates.transform.DOMoveY(washingPlates.transform.position.y + 0.05f, 1f);
            yield return new WaitForSeconds(1f);
        }
        washingPlates.SetActive(false);
        StopWashing();
        PutDownPlates();
    }

    public void StopWashing()
    {
        washingPS1.Stop();
        washingPS2.Stop();
    }

    public void PutDownPlates()
    {
        washedPlates.SetActive(true);
        putdownPlateAS.Play();
    }
}
