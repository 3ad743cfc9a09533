using UnityEngine;

/// <summary>
/// The scene's one-shot sounds and music, reached through the static instance, and the ambience
/// level changes that go with them (through the mixer's ambience parameter).
/// </summary>
public class GenericAudioReferences : MonoBehaviour
{
    public static GenericAudioReferences instance;

    [Header("Cabin day")]
    public AudioSource reachedCabin, gasp, jumpscare1, nonFatalHeartbeat, scaryViolin, mikeBedroomJumpscare;
    public AudioSource fishingMusic, jengaMusic, ouijaAmbientPiano, lowAndDeep;
    public AudioSource hideAndSeek, hideAndSeek2, knockKnock, mikeFoundSyd, mikeAwkward;

    [Header("Cabin night")]
    public AudioSource rizzAmbience, riserTension, preMenacingSFX, menacingSFX, fkinKiddinMeSFX;
    public AudioSource chase, chase2, davidBreathing, heartBeatDavidBasement, hostEndConvoScary, rickText3Recieved;
    public AudioSource fallingTable, fallingTable2, movingSofa, frightenedBreath, outOfBreath, truckPullUp, mikeCall, mikeMuffled;

    [Header("Death")]
    public AudioSource glitchBeforeQuit, hauntingClose, hauntingFar, horrorHeartBeat, sydneyScream, sydneyScreamLoud;

    [Header("Ambience")]
    [SerializeField] float ambienceReductionUnderMusic = 10f;
    [SerializeField] float ambienceFadeDuration = 2f;

    void Awake()
    {
        instance = this;
    }

    public void PlayHideAudio()
    {
        hideAndSeek2.Stop();
        hideAndSeek.Play();
    }

    // The fishing and Jenga music fade in over 20 and 10 seconds, and out over 20 and 10; the
    // ambience moves over the same time.
    public void ReduceCabinAmbienceWhilePlayingFishingMusic()
    {
        AudioMixerManager.FadeAmbienceToCustom(NormalAmbience() - ambienceReductionUnderMusic, 20f, this);
    }

    public void ReduceCabinAmbienceWhilePlayingJengaMusic()
    {
        AudioMixerManager.FadeAmbienceToCustom(NormalAmbience() - ambienceReductionUnderMusic, 10f, this);
    }

    public void IncreaseCabinAmbienceToNormal()
    {
        AudioMixerManager.FadeAmbienceToCustom(NormalAmbience(), 10f, this);
    }

    public void IncreaseCabinAmbienceToNormalAfter20Seconds()
    {
        AudioMixerManager.FadeAmbienceToCustom(NormalAmbience(), 20f, this);
    }

    /// <summary>
    /// The handle breaks: the ambience drops out at once.
    /// </summary>
    public void BreakHandleStopAS()
    {
        AudioMixerManager.SetAmbience(-80f);
    }

    /// <summary>
    /// The bedroom door is broken: the ambience sinks under the search.
    /// </summary>
    public void BreakDoorDecreaseAS()
    {
        AudioMixerManager.FadeAmbienceToCustom(NormalAmbience() - ambienceReductionUnderMusic, ambienceFadeDuration, this);
    }

    public void BringBackAS()
    {
        AudioMixerManager.FadeAmbienceToCustom(NormalAmbience(), ambienceFadeDuration, this);
    }

    /// <summary>
    /// AudioMixerManager's ambience levels (0, -10, -18 dB) for where the player is.
    /// </summary>
    float NormalAmbience()
    {
        switch (CabinPlayerController.playerLocation)
        {
            case CabinPlayerController.PlayerLocation.PlayerOutside: return 0f;
            case CabinPlayerController.PlayerLocation.PlayerInside: return -10f;
            default: return -18f;
        }
    }
}
