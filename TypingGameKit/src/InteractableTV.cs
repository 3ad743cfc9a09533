/*
 * Runs a clickable TV in one of two modes chosen by type. A bedroom set plays one assigned video,
 * starts on in the cabin scene and toggles on click. A living-room set cycles clips from two
 * lists. Start begins a clip and then hides it behind a disabled renderer and muted audio, and
 * Update swaps clips as each one ends. Clicks turn the TV on, turn it off, or show a subtitle when
 * turning off isn't allowed, and these paths raise events for other code.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.Video;

public class InteractableTV : MonoBehaviour, Iinteractable
{
    public enum Type
    {
        Bedroom,
        LivingRoom
    }

    /// <summary>
    /// Set in the inspector. It decides which components are required and which branch every on,
    /// off and update path takes.
    /// </summary>
    [SerializeField] private Type type;

    [SerializeField] private Material tvOnMaterial;
    [SerializeField] private Material tvOffMaterial;

    [SerializeField] private MeshRenderer meshRenderer;

    [SerializeField] private VideoPlayer videoPlayer;

    /// <summary>
    /// Read by Clicked and TurnOnLightIfTVIsOn and written by every on and off path. Update never
    /// checks it.
    /// </summary>
    [SerializeField] private bool isTurnedOn;
    //variable turn off

    [SerializeField] private bool canBeTurnedOff;


    [SerializeField] private AudioSource tvAudioSource;
    [SerializeField] private AudioSource tvPlaying;
    [SerializeField] private AudioSource tvNoisesAS;

    [SerializeField] private AudioClip tvTurnOnSFX;
    [SerializeField] private AudioClip tvTurnOffSFX;

    [SerializeField] private GameObject tvLight;

    [SerializeField] private GameObject videoMesh;


    [Header("Living room")]
    [FormerlySerializedAs("tvClips")]
    [SerializeField]
    private List<VideoClip> nonEatingSequenceVideos;

    [FormerlySerializedAs("eatingClips")]
    [SerializeField]
    private List<VideoClip> eatingSequenceVideos;

    /// <summary>
    /// Indexes whichever list played last, and the switch methods compare against it to avoid a
    /// repeat, even when the list changes.
    /// </summary>
    [SerializeField] private int currentVideoIndex;
    /// <summary>
    /// Cached list sizes, filled only in Start for the living room. PlayVideo and the switch
    /// methods use these instead of the live lists.
    /// </summary>
    private int nonEatingSequenceVideosCount;
    private int eatingSequenceVideosCount;
    /// <summary>
    /// Seconds since the current clip began. Each Play method resets it, and Update compares it
    /// with currentVideolength.
    /// </summary>
    private float videoTimer;
    private float currentVideolength;
    private bool isInEatingSequence;
    /// <summary>
    /// The eating path reads this to cut over at once. PlayVideo sets it and PlayEatingVideo clears
    /// it.
    /// </summary>
    public bool isPlayingNonEatingSequenceVideo = true;

    public event Action OnLivingRoomTVTurnedOn;
    public event Action OnTVTurnedOff;

    GameObject Iinteractable.gameObject => base.gameObject;

    private void Start()
    {
        HandleNullChecks();
        StartPlayingDefaultVideosOnTV();
    }

    /// <summary>
    /// Only logs. A bedroom set needs videoMesh, videoPlayer, tvLight and tvPlaying, and a
    /// living-room set needs videoMesh, videoPlayer and tvAudioSource.
    /// </summary>
    private void HandleNullChecks()
    {
        switch (type)
        {
            case Type.Bedroom:
                if (!(gameObject.activeInHierarchy
                      && videoMesh != null
                      && videoPlayer != null
                      && tvLight != null
                      && tvPlaying != null))
                {
                    Debug.Log("!BedRoom TV Related Components are null, You need to assign stuff in inspector");
                }

                break;
            case Type.LivingRoom:
                if (gameObject.activeInHierarchy)
                {
                    if (videoMesh == null || videoPlayer == null || tvAudioSource == null)
                    {
                        Debug.Log("!LivingRoom TV Related Components are null, You need to assign stuff in inspector");
                    }
                }

                break;
        }
    }

    private void StartPlayingDefaultVideosOnTV()
    {
        if (type == Type.Bedroom)
        {
            // In any other scene a bedroom set starts off.
            if (SceneManager.GetActiveScene().name == "CabinScene")
            {
                TurnOn(false);
            }
        }
        else if (type == Type.LivingRoom)
        {
            // The counts must be cached before PlayVideo, whose index check reads them. The
            // TurnOff after it leaves the clip running but hidden and muted.
            nonEatingSequenceVideosCount = nonEatingSequenceVideos.Count;
            eatingSequenceVideosCount = eatingSequenceVideos.Count;
            PlayVideo(currentVideoIndex);
            TurnOff(false);
        }
    }

    /// <summary>
    /// An off TV turns on. An on TV turns off only when allowed, and otherwise shows a five-second
    /// subtitle picked by whether the eating sequence is set.
    /// </summary>
    void Iinteractable.Clicked(Action removedFromHand = null)
    {
        if (!isTurnedOn)
        {
            TurnOnTVBasedOnType();
        }
        else
        {
            if (canBeTurnedOff)
            {
                TurnOffTVBasedOnType();
            }
            else
            {
                if (isInEatingSequence)
                {
                    SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "ShowWasOn"), 5);
                }
                else
                {
                    SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "MikeTV"), 5);
                }
            }
        }
    }

    /// <summary>
    /// This method already plays the off sound and raises OnTVTurnedOff, so the living-room branch
    /// calls TurnOff(false) to avoid a second sound.
    /// </summary>
    private void TurnOffTVBasedOnType()
    {
        isTurnedOn = false;
        meshRenderer.material = tvOffMaterial;
        tvNoisesAS.PlayOneShot(tvTurnOffSFX);
        OnTVTurnedOff?.Invoke();

        switch (type)
        {
            case Type.Bedroom:
                StopPlayingCurrentVideo();
                break;
            case Type.LivingRoom:
                TurnOff(false);
                break;
        }
    }

    private void TurnOnTVBasedOnType()
    {
        isTurnedOn = true;
        meshRenderer.material = tvOnMaterial;
        tvNoisesAS.PlayOneShot(tvTurnOnSFX);
        switch (type)
        {
            case Type.Bedroom:
                //First Video Has Been Randomly Selected At the Start
                StartPlayingCurrentVideo();
                break;
            case Type.LivingRoom:
                // Passes false for the same reason: the on sound has already played above.
                TurnOn(false);
                break;
        }
    }

    /// <summary>
    /// videoPlayer, tvPlaying and videoMesh are used without null checks, so a bedroom set must
    /// have them assigned.
    /// </summary>
    private void StopPlayingCurrentVideo()
    {
        videoPlayer.Stop();
        if (tvLight != null)
        {
            tvLight.SetActive(false);
        }

        tvPlaying.Stop();
        videoMesh.SetActive(false);
    }

    /// <summary>
    /// Each part is checked, so a living-room set without tvPlaying or tvLight still starts.
    /// </summary>
    private void StartPlayingCurrentVideo()
    {
        if (videoMesh != null)
        {
            videoMesh.SetActive(true);
        }

        if (videoPlayer != null)
        {
            videoPlayer.Play();
        }

        if (tvLight != null)
        {
            tvLight.SetActive(true);
        }

        if (tvPlaying != null)
        {
            tvPlaying.Play();
        }
    }

    private void Update()
    {
        // Runs only for the living room and ignores isTurnedOn, so clips keep cycling while the
        // set is off. If canBeTurnedOff is false and there is no eating sequence, the timer stops.
        if (type == Type.LivingRoom)
        {
            if (canBeTurnedOff)
            {
                TrySwitchingToRandomNonEatingSequenceVideo();
            }
            else if (isInEatingSequence)
            {
                TrySwitchingToEatingSequenceVideosAfterCurrentlyPlayingVideoEnds();
            }
        }
    }

    private void TrySwitchingToEatingSequenceVideosAfterCurrentlyPlayingVideoEnds()
    {
        //Collects videoTimer to play next video in eating sequence
        videoTimer += Time.deltaTime;
        // Example: a 12.5 s clip at 60 fps switches on the 750th frame.
        if (videoTimer >= currentVideolength)
        {
            SwitchToRandomEatingVideo();
        }

        //if currently playing TV is non eating seq then we switch to eating seq immediately
        //even if current playing non eating video is not finished.
        //use case: When host is found by mike and fixing sink dialogue plays videoTimer >= currentVideolength
        //is never called because it does not finish. Hence we check if currently playing video 
        //is non eating seq then we switch to eating seq
        if (isPlayingNonEatingSequenceVideo)
        {
            Debug.Log("currentClipTv == true");
            SwitchToRandomEatingVideo();
        }
    }

    private void TrySwitchingToRandomNonEatingSequenceVideo()
    {
        videoTimer += Time.deltaTime;
        if (videoTimer >= currentVideolength)
        {
            SwitchToRandomVideo();
        }
    }

    public void SwitchToRandomVideo()
    {
        int previousIndex = currentVideoIndex;
        // A repeat steps to the next index; PlayVideo maps count back to 0.
        currentVideoIndex = UnityEngine.Random.Range(0, nonEatingSequenceVideosCount);
        // With 4 clips and previous 2, a draw of 2 becomes 3. A draw of 3 after 3 becomes 4, which
        // this test keeps and PlayVideo maps to 0. With a single clip, 0 becomes 1 and maps back
        // to 0, so that clip replays.
        if (previousIndex == currentVideoIndex)
        {
            currentVideoIndex++;
            if (currentVideoIndex > nonEatingSequenceVideosCount)
            {
                currentVideoIndex = 0;
            }
        }

        PlayVideo(currentVideoIndex);
    }

    public void SwitchToRandomEatingVideo()
    {
        Debug.Log("SwitchToRandomEatingVideo");
        int previousIndex = currentVideoIndex;
        // Uses the same repeat rule against the eating list. previousIndex may come from the
        // non-eating list, so a match there also forces a step.
        currentVideoIndex = UnityEngine.Random.Range(0, eatingSequenceVideosCount);
        if (previousIndex == currentVideoIndex)
        {
            currentVideoIndex++;
            if (currentVideoIndex > eatingSequenceVideosCount)
            {
                currentVideoIndex = 0;
            }
        }

        PlayEatingVideo(currentVideoIndex);
    }

    /// <summary>
    /// Can only switch the light on, and tvLight isn't null-checked here.
    /// </summary>
    public void TurnOnLightIfTVIsOn()
    {
        if (isTurnedOn)
        {
            tvLight.SetActive(true);
        }
    }

    /// <summary>
    /// true lets clicks turn the set off and makes the living room cycle non-eating clips. false
    /// with isEatingSeq true cycles eating clips and picks the ShowWasOn subtitle.
    /// </summary>
    public void SetCanBeTurnedOff(bool value, bool isEatingSeq = true)
    {
        canBeTurnedOff = value;
        this.isInEatingSequence = isEatingSeq;
    }

    /// <summary>
    /// <param name = "playSFX" > Whether to Play SFX</param> is only used in hide and seek.
    /// this is because we know i can also just do set tv this and then set sfx 1 time for all exceptions, 
    /// but for HIDE and SEEk's first initial click for this we played weird sfx that i could not understand,
    ///so i used this playSFX param from the other coder, this whole changing every HIDE and SEEK is fucking absurd.
    /// </summary>
    /// <param name="playSFX"></param>
    public void TurnOn(bool playSFX = true)
    {
        Debug.Log("Turning On TV " + type.ToString());
        isTurnedOn = true;
        //change material
        meshRenderer.material = tvOnMaterial;

        if (playSFX)
        {
            tvNoisesAS.PlayOneShot(tvTurnOnSFX);
        }

        switch (type)
        {
            case Type.Bedroom:
                StartPlayingCurrentVideo();
                break;
            case Type.LivingRoom:
                // The living room also re-enables the renderer and unmutes tvAudioSource, which
                // TurnOff disabled, then raises OnLivingRoomTVTurnedOn.
                isTurnedOn = true;
                meshRenderer.enabled = true;
                tvAudioSource.mute = false;
                OnLivingRoomTVTurnedOn?.Invoke();
                Debug.Log("TV turn on Invoked from TV in " + type.ToString());
                StartPlayingCurrentVideo();
                break;
        }
    }

    public void TurnOff(bool playSound = true)
    {
        Debug.Log("turn off tv");
        isTurnedOn = false;

        if (playSound)
        {
            Debug.Log("playing turn off sound");
            tvNoisesAS.PlayOneShot(tvTurnOffSFX);
        }

        meshRenderer.material = tvOffMaterial;
        OnTVTurnedOff?.Invoke();

        switch (type)
        {
            case Type.Bedroom:
                StopPlayingCurrentVideo();
                break;
            case Type.LivingRoom:
                // The VideoPlayer isn't stopped for the living room. Hiding the renderer and
                // muting the audio is what turns it off, so playback keeps going.
                isTurnedOn = false;
                meshRenderer.enabled = false;
                tvAudioSource.mute = true;
                OnTVTurnedOff?.Invoke();
                if (tvLight != null)
                {
                    tvLight.SetActive(false);
                }

                break;
        }
    }

    public void PlayVideo(int index)
    {
        // Any index outside 1 to count-1 falls back to 0. With 3 clips, 3 and -1 become 0, while 1
        // and 2 pass through.
        if (index >= nonEatingSequenceVideosCount || index <= 0)
        {
            index = 0;
        }

        // Stores the clip length for Update's timer, which restarts at 0 here.
        currentVideolength = (float)nonEatingSequenceVideos[index].length;
        currentVideoIndex = index;
        videoTimer = 0;

        //change material
        meshRenderer.material = tvOnMaterial;
        if (videoPlayer != null)
        {
            videoPlayer.clip = nonEatingSequenceVideos[index];
            videoPlayer.Play();
        }

        if (tvLight != null)
        {
            tvLight.SetActive(true);
        }

        isPlayingNonEatingSequenceVideo = true;
    }

    public void PlayEatingVideo(int index)
    {
        // Same fallback against the eating count. Clearing the flag below stops the eating path's
        // immediate cut-over from firing again.
        if (index >= eatingSequenceVideosCount || index <= 0)
        {
            index = 0;
        }

        currentVideolength = (float)eatingSequenceVideos[index].length;
        currentVideoIndex = index;
        videoTimer = 0;

        //change material
        meshRenderer.material = tvOnMaterial;
        if (videoPlayer != null)
        {
            videoPlayer.clip = eatingSequenceVideos[index];
            videoPlayer.Play();
        }

        if (tvLight != null)
        {
            tvLight.SetActive(true);
        }

        isPlayingNonEatingSequenceVideo = false;
    }
}
