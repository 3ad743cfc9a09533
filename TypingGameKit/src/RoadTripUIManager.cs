/*
 * Runs the road trip's opening UI as a coroutine. It closes two chat windows and opens the group
 * one. Then it either plays the white intro texts with game volume lowered and fades sound and
 * screen back in, or skips the intro when the checklist disables it. Both branches enable the
 * phone, hide the white intro canvas and start transitionalMusic.
 */
using System.Collections;
using UnityEngine;

public class RoadTripUIManager : UIManager
{
    [SerializeField] private WhiteIntroManager showIntroTexts;
    [SerializeField] protected GameObject whiteIntroCanvas;
    [SerializeField] private Phone phoneUI;
    public AudioSource transitionalMusic;
    
    private void Awake() {
        phoneUI.transform.parent.gameObject.SetActive(true);
    }

    public IEnumerator StartTheGameUI() {
        dockManager.CloseChatWindow(ChatWindowType.Mike);
        dockManager.CloseChatWindow(ChatWindowType.Nora);
        dockManager.OpenChatWindow(ChatWindowType.Group);
        
        if (!RoadTripChecklist.GetInstance().DisableIntro()) {
            AudioMixerManager.SetGameVolume(-80);
        
            fadeCanvas.SetActive(true);
            whiteIntroCanvas.SetActive(true);
            // Waits for the whole intro text sequence before sound is restored.
            yield return StartCoroutine(showIntroTexts.ShowIntroTexts());
        
            AudioMixerManager.FadeGameSoundToCustom(0, 2, this);

            yield return new WaitForSeconds(2f);
            StartGameUI();
            StartCoroutine(FadeInBlackScreen(1.5f));
            transitionalMusic.Play();
        } else {
            StartGameUI();
            AudioMixerManager.SetGameVolume(0);
            transitionalMusic.Play();
        }
        
        yield return null;
    }
    
    private void StartGameUI() {
        phoneUI.allowPhone = true;
        whiteIntroCanvas.SetActive(false);
    }
}
