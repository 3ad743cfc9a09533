/*
 * Plays a random bounce clip whenever a collision is hard enough.
 */
using UnityEngine;
using UnityEngine.Events;

public class BasketBall : MonoBehaviour
{
    public AudioSource bounceSoundAS;
    public AudioClip[] bounceSounds;

    private void OnCollisionEnter(Collision collision) {
        // Only impacts faster than one unit per second are heard, so gentle rolling and resting
        // contacts stay silent.
        if (collision.relativeVelocity.magnitude > 1) {
            bounceSoundAS.PlayOneShot(bounceSounds[UnityEngine.Random.Range(0, bounceSounds.Length)]);
        }
    }
}
