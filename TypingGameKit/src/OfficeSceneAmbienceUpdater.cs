/*
 * Forwards ambience changes to the static AudioMixerManager, passing this component along to the
 * fade methods, so scene events can call them directly. On scene start it applies the configured
 * start level. When global testing is on and the checklist is set to start near the restroom, it
 * replaces that level with -15. Computer fades go to onComputerAmbience and back again to the
 * start level.
 */
using UnityEngine;
public class OfficeSceneAmbienceUpdater : MonoBehaviour
{
    [SerializeField] private float officeSceneStartAmbience;
    public void SetPlayerOutside() => AudioMixerManager.PlayerOutside();
    public void SetPlayerInside() => AudioMixerManager.PlayerInside();
    public void SetPlayerDeepInside() => AudioMixerManager.PlayerDeepInside();
    
    public void FadeAmbienceToPlayer(bool outside, float duration) => AudioMixerManager.FadeAmbienceToPlayer(outside, duration, this);
    public void FadeAmbienceToCustom(float targetValue, float duration) => AudioMixerManager.FadeAmbienceToCustom(targetValue, duration, this);
    public void FadeGameSoundToCustom(float targetValue, float duration) => AudioMixerManager.FadeGameSoundToCustom(targetValue, duration, this);

    public void OnOfficeSceneStart()
    {
        AudioMixerManager.SetAmbience(officeSceneStartAmbience);
        if (!ChecklistAccess.IsGlobalTestingEnabled())
            return;

        var checklist = OfficeLayoutChecklist.GetInstance();
        // The null-conditional makes a missing checklist compare unequal, so the start level
        // stays.
        if (checklist?.testingMode == OfficeLayoutChecklist.TestingMode.StartNearTheRestroom)
            AudioMixerManager.SetAmbience(-15f);
    }
    
    [SerializeField] private float onComputerAmbience = -80f;

    public void FadeAmbienceToComputer(float duration)
    {
        AudioMixerManager.FadeAmbienceToCustom( onComputerAmbience, duration, this);
    }
    
    public void FadeAmbienceToExitComputer(float duration)
    {
        AudioMixerManager.FadeAmbienceToCustom( officeSceneStartAmbience, duration, this);
    }
}
