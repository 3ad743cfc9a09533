/*
 * Gives the rest of the game one place to drive the main audio mixer, by setting its ambience,
 * game and footsteps parameters either at once through SetFloat or gradually through a
 * FadeMixerGroup coroutine. The mixer is loaded from Resources the first time the class is used,
 * and every method shares that one reference.
 */
using UnityEngine;
using UnityEngine.Audio;
public static class AudioMixerManager
{
    /// <summary>
    /// Runs once, before the first use of the class. If no mixer asset exists at that Resources
    /// path, the load returns null and every later call fails on it.
    /// </summary>
    static AudioMixerManager()
    {
        if (mainMixer == null)
        {
            mainMixer = Resources.Load<AudioMixer>("AudioMixer/Main");
        }
    }
    private static AudioMixer mainMixer;

    /// <summary>
    /// Preset ambience levels that drop step by step the deeper the player goes.
    /// FadeAmbienceToPlayer only ever chooses between outside and inside, so the deep-inside level
    /// is reached only through PlayerDeepInside.
    /// </summary>
    const float outsideAmbience = 0f;
    const float insideAmbience = -10f;
    const float deepInsideAmbience = -18f;

    private const string ambienceParam = "AmbienceVolume";
    private const string gameParam = "GameVolume";
    private const string footstepsParam = "FootstepsVolume";

    public static void PlayerOutside()
    {
        mainMixer.SetFloat(ambienceParam, outsideAmbience);
    }

    public static void PlayerInside()
    {
        mainMixer.SetFloat(ambienceParam, insideAmbience);
    }

    public static void PlayerDeepInside()
    {
        mainMixer.SetFloat(ambienceParam, deepInsideAmbience);
    }
    
    public static void SetGameVolume(float value)
    {
        mainMixer.SetFloat(gameParam, value);
    }

    public static void SetAmbience(float value)
    {
        mainMixer.SetFloat(ambienceParam, value);
    }

    public static void SetFootstepsVolume(float value)
    {
        mainMixer.SetFloat(footstepsParam, value);
    }
    
    public static void FadeAmbienceToPlayer(bool outside,float duration, MonoBehaviour routineClass)
    {
        float targetValue = outside ? outsideAmbience : insideAmbience;
		
        // The fade runs as a coroutine on the MonoBehaviour passed in, so it stops if that
        // component's object is disabled or destroyed before the fade ends.
        routineClass.StartCoroutine(FadeMixerGroup.StartFade(mainMixer, ambienceParam , duration, targetValue));
    }


    public static void FadeAmbienceToCustom(float targetValue,float duration, MonoBehaviour routineClass)
    {
        routineClass.StartCoroutine(FadeMixerGroup.StartFade(mainMixer, ambienceParam, duration, targetValue));
    }

    public static void FadeGameSoundToCustom(float targetValue, float duration, MonoBehaviour routineClass)
    {
        routineClass.StartCoroutine(FadeMixerGroup.StartFade(mainMixer, gameParam, duration, targetValue));
    }
 
    

}
