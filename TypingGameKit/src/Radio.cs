/*
 * Plays a fixed opening clip on start. Then, while switched on, it picks a random clip from
 * radioClips whenever the current one ends, never the same one twice in a row. Clicks in the
 * Normal player state toggle it, and stopping only mutes the source and halts the advance to the
 * next clip.
 */
using UnityEngine;

public class Radio : MonoBehaviour, Iinteractable
{
    public CabinGameManager cabinGameManager;

    public AudioClip[] radioClips;

    public AudioClip beSincereRadioClip;

    public AudioSource audioSource;

    public int currentClip;

    private float currentClipLength;

    /// <summary>
    /// Seconds since the current clip began; Update advances only once this reaches
    /// currentClipLength and the source has stopped playing.
    /// </summary>
    private float cliptimer = 0;

    [HideInInspector] public bool isStopped = true;

    private int maxClips;

    private float volumeAtStart;

    public AudioSource buttonSoundAS;


    void Start()
    {
        maxClips = radioClips.Length;
        Debug.Log(radioClips.Length);
        currentClip = 0;
        audioSource.clip = beSincereRadioClip;
        currentClipLength = audioSource.clip.length;
        volumeAtStart = audioSource.volume;
        isStopped = true;
        audioSource.Play();
        PlayWithoutButton();
        cliptimer = 0;
    }

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        if (cabinGameManager.currentPlayerState == CabinGameManager.PlayerState.Normal)
        {
            if (isStopped)
            {
                Play();
            }
            else
            {
                Stop();
            }
        }
    }

    void Update()
    {
        if (!audioSource.isPlaying && !isStopped && cliptimer >= currentClipLength)
        {
            int oldClip = currentClip;
            // Random.Range with ints excludes the top, giving 0 to maxClips-1. A repeat is shifted
            // down one and wraps from 0 to the last clip: with 4 clips, old 2 and a roll of 2
            // gives 1, and old 0 and a roll of 0 gives 3.
            currentClip = Random.Range(0, maxClips);
            if (currentClip == oldClip)
            {
                if (oldClip == 0)
                {
                    currentClip = maxClips - 1;
                }
                else
                {
                    currentClip = currentClip - 1;
                }
            }

            audioSource.clip = radioClips[currentClip];
            audioSource.Play();
            cliptimer = 0;

            currentClipLength = audioSource.clip.length;
        }

        cliptimer += Time.deltaTime;
    }

    /// <summary>
    /// Mutes instead of stopping playback, so the clip keeps running silently while isStopped
    /// blocks the next pick in Update.
    /// </summary>
    public void Stop(bool playSFX = true)
    {
        audioSource.volume = 0;
        isStopped = true;
        if (playSFX) buttonSoundAS.Play();
    }

    public void Play()
    {
        audioSource.volume = volumeAtStart;
        isStopped = false;
        buttonSoundAS.Play();
    }

    public void PlayWithoutButton()
    {
        audioSource.volume = volumeAtStart;
        isStopped = false;
    }

    GameObject Iinteractable.gameObject => gameObject;
}
