/*
 * Plays one clip, picked at random from splashClips, once at start through audioSource.
 */
using UnityEngine;

public class SplashSfx : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip[] splashClips;
    void Start()
    {
        audioSource.clip = splashClips[Random.Range(0, splashClips.Length)];
        audioSource.Play();
    }
}
