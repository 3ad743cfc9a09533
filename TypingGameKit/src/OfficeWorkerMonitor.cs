/*
 * Plays a list of video clips in order on a screen and wraps to the first clip after the last.
 * Awake hooks the player's end-of-clip event and clears the screen material. Each OnEnable and
 * each clip end then plays the next clip and applies the on material.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class OfficeWorkerMonitor : MonoBehaviour
{
    [SerializeField]
    private List<VideoClip> videoClips;
    [SerializeField]
    private VideoPlayer videoPlayer;

    [SerializeField]
    private MeshRenderer meshRenderer;
    [SerializeField]
    private Material tvOnMaterial;


    /// <summary>
    /// Not reset on disable, so re-enabling resumes at the clip after the last one played.
    /// </summary>
    private int currentClipIndex = 0;

    private void Awake()
    {
        if (videoPlayer != null)
        {
            videoPlayer.loopPointReached += OnVideoEnd;
            videoPlayer.playOnAwake = false;
        }

        meshRenderer.material = null;
    }

    private void OnEnable()
    {
        PlayNextClip();
    }

    private void OnVideoEnd(VideoPlayer vp)
    {
        PlayNextClip();
    }

    private void PlayNextClip()
    {
        if (videoClips.Count == 0)
        {
            return;
        }

        // Wraps before playing. With 3 clips, after index 2 plays the counter is 3, so the next
        // call resets it to 0.
        if (currentClipIndex >= videoClips.Count)
        {
            currentClipIndex = 0; // Loop back through all videos
        }

        videoPlayer.clip = videoClips[currentClipIndex];
        videoPlayer.Play();
        meshRenderer.material = tvOnMaterial;
        currentClipIndex++;
    }
}
