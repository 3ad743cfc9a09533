/*
 * Runs a TV that plays advert clips in a loop, can show a news clip, and turns its screen, sound
 * and light on or off. Update counts time against the current clip's length and moves to the next
 * advert when that time runs out, so news is also followed by an advert. Adverts narrow the audio
 * source's max distance gradually and news widens it at once, both through one tracked coroutine.
 * Turning the TV off mutes it and hides the screen but leaves the timer running, so adverts keep
 * advancing while it is off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class PizzeriaTV : MonoBehaviour
{
    [SerializeField] private VideoClip newsClip;
    [SerializeField] private List<VideoClip> advertClips;

    /// <summary>
    /// Serialized so the first advert can be chosen; Awake plays it.
    /// </summary>
    [SerializeField] private int currentAdvertIndex = 0;
    private float videoTimer;
    private float currentVideolength;
    private int advertsCount;

    [SerializeField] private Material tvOnMaterial;
    [SerializeField] private Material tvOffMaterial;
    [SerializeField] private MeshRenderer meshRenderer;

    [SerializeField] private VideoPlayer videoPlayer;
    [SerializeField] private AudioSource tvAudioSource;
    [SerializeField] private AudioSource tvNoisesAS;
    [SerializeField] private AudioClip tvTurnOnSFX;
    [SerializeField] private AudioClip tvTurnOffSFX;
    
    [SerializeField] private float delayBeforeToggle = 0.2f;
    [SerializeField] private float newBroadCastMaxRange = 15.5f;
    [SerializeField] private float commericalsMaxRange = 11.5f;
    [SerializeField] private float rangeFadeSeconds = 3.0f;

    [SerializeField] private GameObject tvLight;

    public bool isTurnedOn = true;

    private Coroutine rangeLerpCoroutine;

    public event Action OnTVTurnedOn;
    public event Action OnTVTurnedOff;

    private void Awake()
    {
        // Counted once, so clips added to the list later are not included in the loop.
        advertsCount = advertClips.Count;
        PlayAdvert(currentAdvertIndex);
        if (isTurnedOn)
        { TurnOn(); }
    }

    private void Update()
    {
        videoTimer += Time.deltaTime;

        if (videoTimer >= currentVideolength) { SwitchToNextAdvert(); }
    }
    
    public void SwitchToNextAdvert()
    {
        currentAdvertIndex++;
        // Wraps past the last advert: with three clips, index 2 becomes 3 and then 0.
        if (currentAdvertIndex >= advertsCount) { currentAdvertIndex = 0; }
        
        PlayAdvert(currentAdvertIndex);
        
    }

    public void PlayAdvert(int index)
    {
        // Any index outside 1 to count minus 1 becomes 0, which keeps the list access below in
        // range.
        if (index >= advertsCount || index <= 0) { index = 0;}
        // Fades from the current distance to the advert range over rangeFadeSeconds, replacing any
        // fade still running.
        LerpMaxRange(tvAudioSource.maxDistance, commericalsMaxRange, rangeFadeSeconds);
        currentVideolength = (float)advertClips[index].length;
        currentAdvertIndex = index;
        
        videoTimer = 0;

        meshRenderer.material = tvOnMaterial;

        // Raised on every advert change while on, not just at power-on, so listeners hear it once
        // per clip.
        if (isTurnedOn) { OnTVTurnedOn?.Invoke(); }
        
        if (videoPlayer != null)
        {
            videoPlayer.clip = advertClips[index];
            videoPlayer.Play();
        }
        
        if (tvLight != null && isTurnedOn) { tvLight.SetActive(true); }
    }
    
    public void PlayNewsClip()
    {
        // News sets the wider range at once, stopping an advert's fade still running.
        if (rangeLerpCoroutine != null)
        {
            StopCoroutine(rangeLerpCoroutine);
        }
        tvAudioSource.maxDistance = newBroadCastMaxRange;
        // The news length drives the timer, so when news ends Update plays the advert after
        // currentAdvertIndex.
        currentVideolength = (float)newsClip.length;
        videoTimer = 0;

        meshRenderer.material = tvOnMaterial;

        if (isTurnedOn) { OnTVTurnedOn?.Invoke(); }
        
        if (videoPlayer != null)
        {
            videoPlayer.clip = newsClip;
            videoPlayer.Play();
        }
        if (tvLight != null && isTurnedOn) { tvLight.SetActive(true); }
    }

    /// <summary>
    /// Chooses the action from isTurnedOn at call time, so two calls within delayBeforeToggle both
    /// schedule the same action.
    /// </summary>
    public void ToggleTV()
    {

        if (isTurnedOn) { Invoke(nameof(TurnOff), delayBeforeToggle); }

        else { Invoke(nameof(TurnOn), delayBeforeToggle); }
    }

    /// <summary>
    /// Resumes the video and restores the on material.
    /// </summary>
    public void TurnOn()
    {
        isTurnedOn = true;
        meshRenderer.material = tvOnMaterial;
        meshRenderer.enabled = true;
        tvAudioSource.mute = false;
        tvNoisesAS.PlayOneShot(tvTurnOnSFX);
        OnTVTurnedOn?.Invoke();
        
        if (videoPlayer != null) { videoPlayer.Play(); }

        if (tvLight != null) { tvLight.SetActive(true); }
    }


    /// <summary>
    /// Hides the renderer and mutes the sound without pausing the video player.
    /// </summary>
    public void TurnOff()
    {
        isTurnedOn = false;
        meshRenderer.enabled = false;
        tvAudioSource.mute = true;
        tvNoisesAS.PlayOneShot(tvTurnOffSFX);
        OnTVTurnedOff?.Invoke();

        if (tvLight != null) { tvLight.SetActive(false); }
    }

    public void LerpMaxRange(float from, float to, float duration)
    {
        if (rangeLerpCoroutine != null)
        {
            StopCoroutine(rangeLerpCoroutine);
        }
        rangeLerpCoroutine = StartCoroutine(LerpAudioRange(from, to, duration));
    }

    /// <summary>
    /// Steps the max distance once per frame: from 15.5 to 11.5 over 3 seconds, it is 13.5 at 1.5
    /// seconds. Mathf.Lerp clamps t, and a zero duration skips the loop and sets the target at
    /// once.
    /// </summary>
    private IEnumerator LerpAudioRange(float from, float to, float duration)
    {
        float elapsedTime = 0f;
        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / duration;
            float currentMaxDistance = Mathf.Lerp(from, to, t);
            tvAudioSource.maxDistance = currentMaxDistance;
            yield return null;
        }
        // Ensure exact values after lerp
        tvAudioSource.maxDistance = to;
    }
}
