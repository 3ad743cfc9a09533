/*
 * Drives the cabin scene's on-screen flow: opening sequences that mute the game, play white or
 * yellow intro texts, fade in and then enable the phone, plus UI handles for fishing bait,
 * hide-and-seek and the end game. Each intro entry point picks its path from global-testing
 * checklist flags or, outside testing, from the inspector flags disableIntro and
 * disableHikerIntro. Intro paths chain coroutines with fixed waits and end in StartGameUI, which
 * grants phone access. Conversation events from the cabin NPC controllers switch the dialogue
 * camera, and a one-time opening subtitle is gated on PlayerPrefs.
 */
using DG.Tweening;
using System.Collections;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CabinUIManager : UIManager
{
    [Header("OtherStuff")]
    [SerializeField] protected GameObject whiteIntroCanvas;
    [SerializeField] private WhiteIntroManager whiteIntroManager;
    [SerializeField] public GameObject dialogueCamera;
    [SerializeField] public GameObject crossHairCanvas;
    public StoolPickUpSlider stoolPickUpSlider;
    public StoolPutDownSlider stoolPutDownSlider;
    /// <summary>
    /// Read only outside global testing; in testing mode the checklist's DisableIntro decides
    /// instead.
    /// </summary>
    public bool disableIntro = false;
    /// <summary>
    /// Read in game mode by StartCabinSceneDarkUI and ShowHikerSequenceMonologueAfterTime; testing
    /// mode uses the checklist's DisableHikerIntro instead.
    /// </summary>
    public bool disableHikerIntro = false;
    [Header("Hiker Sequence Specific")]
    [SerializeField] private TMP_Text whiteIntroText;
    /// <summary>
    /// Text components whose "Today" label ChangePhoneTextsFromTodayToYesterday rewrites to
    /// "Yesterday".
    /// </summary>
    [SerializeField] private TMP_Text[] todayTexts;

    [Header("PeeingSlider")]
    [SerializeField] public GameObject peeingParent;
    [SerializeField] public Image greenBar;

    [Header("Fishing")]
    [SerializeField] public GameObject fishingInfoBoardParent;
    [SerializeField] public GameObject fishingBaitCanvas;
    [SerializeField] public GameObject fishingBaitCamera;
    [SerializeField] public Image baitImage;
    [SerializeField] public Sprite cheeseSprite;
    [SerializeField] public Sprite cornSprite;
    [SerializeField] public Sprite prawnSprite;
    [SerializeField] public Sprite maggotSprite;
    [SerializeField] public GameObject baitObject;
    [SerializeField] public GameObject lureObject;
    /// <summary>
    /// Jittered by Shake and put back at its starting local position afterwards.
    /// </summary>
    [SerializeField] public RectTransform baitBox;

    [Header("Mike Related")]
    [SerializeField] private MikeCabinCookController mikeCabinCookController;
    [SerializeField] private MikeRizzlerController mikeRizzlerController;

    [Header("PostEating")]
    public DishWashingSlider dishWashingSlider;
    [Header("HideAndSeek")]
    public GameObject micUI;
    public DotRotate dotRotate;
    public EyesClosingUI eyesUI;

    [Header("Rizz Sequence")]
    [SerializeField]
    private YellowIntroManager yellowIntroManager;

    [Header("Hiker Sequence")]
    [SerializeField]
    private YellowIntroManager yellowIntroManager2;
    [SerializeField] private HikerCabinController hikerCabinController;

    [Header("End Game")]
    [SerializeField]
    internal Image fadeBlackImage2;
    [SerializeField]
    internal GameObject fadeCanvas2;
    public EpilogueUIManager epilogueUIManager;

    private void Awake()
    {
        // The phone UI's parent is switched on at load; whether the phone can be opened is
        // governed separately by phoneUI.allowPhone.
        phoneUI.transform.parent.gameObject.SetActive(true);

        // All three NPC controllers share the same two handlers, so each conversation start turns
        // the dialogue camera on and each end turns it off, whichever controller raised it;
        // unassigned controllers are skipped.
        if (mikeRizzlerController != null)
        {
            mikeRizzlerController.OnStartConvo += OnNPCStartConvo;
            mikeRizzlerController.OnEndConvo += OnNPCEndConvo;
        }
        if (mikeCabinCookController != null)
        {
            mikeCabinCookController.OnStartConvo += OnNPCStartConvo;
            mikeCabinCookController.OnEndConvo += OnNPCEndConvo;
        }
        if (hikerCabinController != null)
        {
            hikerCabinController.OnStartConvo += OnNPCStartConvo;
            hikerCabinController.OnEndConvo += OnNPCEndConvo;
        }
    }

    void OnNPCStartConvo()
    {
        dialogueCamera.SetActive(true);
    }
    void OnNPCEndConvo()
    {
        dialogueCamera.SetActive(false);
    }

    public IEnumerator StartCabinSceneUI()
    {
        // The fade canvas is shown and the mix muted before any branch, so every path starts from
        // a covered, silent screen; each branch then ramps the volume back to 0 over 1.5 s.
        fadeCanvas.SetActive(true);
        ClearControlsText();
        AudioMixerManager.SetGameVolume(-80f); // Set game volume to -80 instantly
        if (ChecklistAccess.IsGlobalTestingEnabled()) //GT Mode
        {
            // The full intro plays only when testing starts at the scene start with the intro
            // enabled; any other testing mode, or a disabled intro, goes straight to gameplay.
            if (!CabinSceneChecklist.GetInstance().DisableIntro && CabinSceneChecklist.GetInstance().testingMode == CabinSceneChecklist.TestingMode.StartAtStart) //Game Mode
            {
                whiteIntroCanvas.SetActive(true);
                // The whole white intro is awaited, but FadeInBlackScreen is started without
                // yielding, so StartGameUI runs in the same frame the fade begins.
                yield return StartCoroutine(whiteIntroManager.ShowIntroTexts());
                fadeCanvas.SetActive(true);
                StartCoroutine(FadeInBlackScreen(1.5f));
                StartGameUI();
                AudioMixerManager.FadeGameSoundToCustom(0.0f, 1.5f, this); //Fade to 0 in 1.5 seconds (max value)
                SubAtStart();
            }
            else //Cabin Specific Mode
            {
                StartGameUI();
                fadeCanvas.SetActive(true);
                StartCoroutine(FadeInBlackScreen(1.5f));
                AudioMixerManager.FadeGameSoundToCustom(0.0f, 1.5f, this); //Fade to 0 in 1.5 seconds (max value)
                SubAtStart();
            }
        }
        else //Intended casual Play
        {
            if (!disableIntro)
            {
                fadeCanvas.SetActive(true);
                whiteIntroCanvas.SetActive(true);
                yield return StartCoroutine(whiteIntroManager.ShowIntroTexts());
                StartCoroutine(FadeInBlackScreen(1.5f));
                StartGameUI();
                AudioMixerManager.FadeGameSoundToCustom(0.0f, 1.5f, this); //Fade to 0 in 1.5 seconds (max value)
            }
            else
            {
                fadeCanvas.SetActive(true);
                StartCoroutine(FadeInBlackScreen(1.5f));
                StartGameUI();
                AudioMixerManager.FadeGameSoundToCustom(0.0f, 1.5f, this); //Fade to 0 in 1.5 seconds (max value)
                SubAtStart();
            }
        }
    }

    /// <summary>
    /// Dark-cabin entry: the yellow texts come after a 3 s hold, and their completion callback
    /// launches a follow-up coroutine instead of this one carrying on.
    /// </summary>
    public IEnumerator StartCabinSceneDarkUI()
    {
        ClearControlsText();
        AudioMixerManager.SetGameVolume(-80f); // Set game volume to -80 instantly
        if (ChecklistAccess.IsGlobalTestingEnabled())
        {
            if (!CabinSceneDarkChecklist.GetInstance().DisableIntro)
            {
                CursorModeUtility.ShowCursor();
                fadeCanvas.SetActive(true);
                yield return new WaitForSeconds(3f);
                yellowIntroManager.gameObject.SetActive(true);
                // Yielding the nested enumerator runs the yellow texts inside this coroutine; the
                // callback then hides the yellow intro and starts the white-intro follow-up.
                yield return yellowIntroManager.StartDisplayingYellowTexts(() =>
                {
                    yellowIntroManager.gameObject.SetActive(false);
                    StartCoroutine(StartAfterYellowTextFinished());
                });
            }
            else
            {
                StartCoroutine(FadeInBlackScreen(1.5f));
                AudioMixerManager.FadeGameSoundToCustom(0.0f, 1.5f, this);
                yellowIntroManager.gameObject.SetActive(false);
                whiteIntroCanvas.SetActive(false);
                StartGameUI();
            }
        }
        else
        {
            if (!disableIntro)
            {
                CursorModeUtility.ShowCursor();
                fadeCanvas.SetActive(true);
                yield return new WaitForSeconds(3f);
                yellowIntroManager.gameObject.SetActive(true);
                yield return yellowIntroManager.StartDisplayingYellowTexts(() =>
                {
                    // In casual play the mix ramps up over 9 s from the moment the yellow texts
                    // finish, so sound rises during the following white intro and fade-in.
                    AudioMixerManager.FadeGameSoundToCustom(0.0f, 9f, this);
                    yellowIntroManager.gameObject.SetActive(false);
                    StartCoroutine(StartAfterHikerMonologue());
                });
            }
            else
            {
                if (disableHikerIntro)
                {
                    fadeCanvas.SetActive(true);
                    StartCoroutine(FadeInBlackScreen(1.5f));
                    AudioMixerManager.FadeGameSoundToCustom(0.0f, 1.5f, this);
                    yellowIntroManager.gameObject.SetActive(false);
                    whiteIntroCanvas.SetActive(false);
                    StartGameUI();
                }
            }
        }
    }

    public void SetCrossHairCanvasActive(bool value)
    {
        crossHairCanvas.gameObject.SetActive(value);
    }

    /// <summary>
    /// Timeline after the callback: 2 s of black, then the white intro starts without being
    /// awaited, the fade-in starts 5 s later, and StartGameUI enables the phone 1.5 s after that,
    /// about 8.5 s in all.
    /// </summary>
    IEnumerator StartAfterYellowTextFinished()
    {
        fadeCanvas.SetActive(true);
        yield return new WaitForSeconds(2f);
        whiteIntroCanvas.SetActive(true);
        CursorModeUtility.HideCursor();
        StartCoroutine(whiteIntroManager.ShowIntroTexts());
        yield return new WaitForSeconds(5f);
        StartCoroutine(FadeInBlackScreen(1.5f));
        yield return new WaitForSeconds(1.5f);
        StartGameUI();
    }

    /// <summary>
    /// Same timing as StartAfterYellowTextFinished; used by the casual dark-cabin path, whose sound
    /// ramp was already started in the callback.
    /// </summary>
    IEnumerator StartAfterHikerMonologue()
    {
        fadeCanvas.SetActive(true);
        yield return new WaitForSeconds(2f);
        whiteIntroCanvas.SetActive(true);
        CursorModeUtility.HideCursor();
        StartCoroutine(whiteIntroManager.ShowIntroTexts());
        yield return new WaitForSeconds(5f);
        StartCoroutine(FadeInBlackScreen(1.5f));
        yield return new WaitForSeconds(1.5f);
        StartGameUI();
    }

    /// <summary>
    /// Last step of the intro paths: grants phone access and hides the white intro canvas.
    /// </summary>
    private void StartGameUI()
    {
        phoneUI.allowPhone = true;
        whiteIntroCanvas.SetActive(false);
    }

    /// <summary>
    /// Closes and locks the phone; it cannot be reopened until StartGameUI sets allowPhone again.
    /// </summary>
    public void ForceClosePhone()
    {
        phoneUI.ClosePhone();
        phoneUI.allowPhone = false;
        phoneUI.isPaused = false;
    }

    /// <summary>
    /// onComplete fires once on every path: at once when the hiker intro is skipped, or at the end
    /// of AfterMonologue otherwise. Testing mode reads the checklist's DisableHikerIntro, game mode
    /// reads disableHikerIntro.
    /// </summary>
    public void ShowHikerSequenceMonologueAfterTime(System.Action onComplete = null)
    {
        if (ChecklistAccess.IsGlobalTestingEnabled()) //GT Mode
        {
            if (!CabinSceneDarkChecklist.GetInstance().DisableHikerIntro)
            {
                Debug.Log("Starting Hiker Intro");
                CursorModeUtility.ShowCursor();
                fadeCanvas.SetActive(true);
                StartCoroutine(WaitAndMonologue());
            }
            else
            {
                yellowIntroManager2.gameObject.SetActive(false);
                fadeCanvas.SetActive(true);
                CursorModeUtility.HideCursor();
                ChangePhoneTextsFromTodayToYesterday();
                StartCoroutine(FadeInBlackScreen(1.5f));
                AudioMixerManager.FadeGameSoundToCustom(0.0f, 1.5f, this);
                StartGameUI();
                // Call onComplete even if intro was skipped
                onComplete?.Invoke();
            }
        }
        else //Game Mode
        {
            if (!disableHikerIntro)
            {
                Debug.Log("Starting Hiker Intro");
                CursorModeUtility.ShowCursor();
                fadeCanvas.SetActive(true);
                StartCoroutine(WaitAndMonologue());
            }
            else
            {
                // The game-mode skip path mutes first, so the 1.5 s ramp below starts from
                // silence.
                AudioMixerManager.SetGameVolume(-80f); // Set game volume to -80 instantly
                yellowIntroManager2.gameObject.SetActive(false);
                fadeCanvas.SetActive(true);
                CursorModeUtility.HideCursor();
                ChangePhoneTextsFromTodayToYesterday();
                StartCoroutine(FadeInBlackScreen(1.5f));
                AudioMixerManager.FadeGameSoundToCustom(0.0f, 1.5f, this);
                StartGameUI();
                onComplete?.Invoke();
            }
        }

        // The local coroutines capture onComplete, and StartCoroutine runs them on this component.
        IEnumerator WaitAndMonologue()
        {
            yield return new WaitForSeconds(3f);
            yellowIntroManager2.gameObject.SetActive(true);
            // Started, not yielded: WaitAndMonologue ends here and the completion callback carries
            // the sequence on.
            StartCoroutine(
                yellowIntroManager2.StartDisplayingYellowTexts(() =>
                {
                    yellowIntroManager2.gameObject.SetActive(false);
                    StartCoroutine(AfterMonologue());
                })
            );
        }

        // After the monologue: 2 s of black, the white intro with the clock text set and phone
        // dates switched, 5 s, the fade-in with sound brought up over 0.5 s, then 3 s before the
        // phone is enabled and onComplete runs.
        IEnumerator AfterMonologue()
        {
            fadeCanvas.SetActive(true);
            yield return new WaitForSeconds(2f);
            whiteIntroCanvas.SetActive(true);
            CursorModeUtility.HideCursor();
            whiteIntroText.text = "12:39 AM";
            ChangePhoneTextsFromTodayToYesterday();
            StartCoroutine(whiteIntroManager.ShowIntroTexts());
            yield return new WaitForSeconds(5f);
            StartCoroutine(FadeInBlackScreen(1.5f));
            AudioMixerManager.FadeGameSoundToCustom(0.0f, 0.5f, this);
            yield return new WaitForSeconds(3f);
            StartGameUI();
            onComplete?.Invoke();
        }
    }

    void ChangePhoneTextsFromTodayToYesterday()
    {
        // Regex to match both styles
        string pattern = @"(<font[^>]*>)?Today(\s*</font>)?";

        foreach (TMP_Text textComp in todayTexts)
        {
            if (textComp != null)
            {
                string originalText = textComp.text;
                // Replace using regex
                string newText = Regex.Replace(originalText, pattern, match =>
                {
                    // If there's an opening font tag, keep it, otherwise use default.
                    string openingTag = match.Groups[1].Value;
                    string closingTag = match.Groups[2].Value;
                    if (string.IsNullOrEmpty(openingTag))
                    {
                        openingTag = "<font=\"Inter-Medium SDF\">";
                    }
                    if (string.IsNullOrEmpty(closingTag))
                    {
                        closingTag = "</font>";
                    }
                    return openingTag + "Yesterday" + closingTag;
                });
                // If no match was found (neither tag style), append default tag before the text.
                if (newText == originalText)
                {
                    string defaultOpen = "<font=\"Inter-Medium SDF\">";
                    string defaultClose = "</font>";
                    newText = defaultOpen + "Yesterday" + defaultClose + " " + originalText;
                }
                textComp.text = newText;
            }
        }
    }

    public void OpenFishingInfoBoard()
    {
        fishingInfoBoardParent.SetActive(true);
    }

    public void CloseFishingInfoBoard()
    {
        fishingInfoBoardParent.SetActive(false);
    }

    /// <summary>
    /// Opening and closing both reset the display to Empty, so each visit starts with no bait or
    /// lure shown.
    /// </summary>
    public void ShowBaitUI()
    {
        fishingBaitCamera.SetActive(true);
        fishingBaitCanvas.SetActive(true);
        SetBait(FishingRod.OnRod.Empty);
    }

    public void HideBaitUI()
    {
        fishingBaitCamera.SetActive(false);
        fishingBaitCanvas.SetActive(false);
        SetBait(FishingRod.OnRod.Empty);
    }

    /// <summary>
    /// Each bait shows the bait object with its own sprite, the lure shows only the lure object,
    /// and Empty hides both, so the two objects are never shown together. A value with no case
    /// leaves both as they were.
    /// </summary>
    public void SetBait(FishingRod.OnRod onrod)
    {
        switch (onrod)
        {
            case FishingRod.OnRod.Empty:
                baitObject.SetActive(false);
                lureObject.SetActive(false);
                break;
            case FishingRod.OnRod.Maggots:
                baitObject.SetActive(true);
                lureObject.SetActive(false);
                baitImage.sprite = maggotSprite;
                break;
            case FishingRod.OnRod.SweetCorn:
                baitObject.SetActive(true);
                lureObject.SetActive(false);
                baitImage.sprite = cornSprite;
                break;
            case FishingRod.OnRod.Cheese:
                baitObject.SetActive(true);
                lureObject.SetActive(false);
                baitImage.sprite = cheeseSprite;
                break;
            case FishingRod.OnRod.Prawn:
                baitObject.SetActive(true);
                lureObject.SetActive(false);
                baitImage.sprite = prawnSprite;
                break;
            case FishingRod.OnRod.Lure:
                baitObject.SetActive(false);
                lureObject.SetActive(true);
                break;
        }
    }

    public void ShakeBaitBox()
    {
        // 0.1 s of jitter, up to 2 units on each axis.
        StartCoroutine(Shake(0.1f, 2f));
    }

    /// <summary>
    /// Each frame offsets x and y by a random value in [-magnitude, magnitude] and keeps z; at 60
    /// fps, 0.1 s gives about 6 frames of jitter before the box snaps back.
    /// </summary>
    IEnumerator Shake(float duration, float magnitude)
    {
        Vector3 orignalPosition = baitBox.localPosition;
        float elapsed = 0.0f;

        while (elapsed < duration)
        {
            float x = Random.Range(-1f, 1f) * magnitude;
            float y = Random.Range(-1f, 1f) * magnitude;

            baitBox.localPosition = new Vector3(orignalPosition.x + x, orignalPosition.y + y, orignalPosition.z);
            elapsed += Time.deltaTime;
            // Yielding 0 waits one frame, as null would.
            yield return 0;
        }
        baitBox.localPosition = orignalPosition;
    }

    /// <summary>
    /// Schedules the opening subtitle. In testing it runs only when the checklist exists and starts
    /// at the scene start. In game mode it runs only when FROM_MENU is 1 and START_SEQ is 0, and
    /// FROM_MENU is cleared first so later scene starts don't show it again.
    /// </summary>
    private void SubAtStart()
    {
        if (ChecklistAccess.IsGlobalTestingEnabled()) //GT Mode
        {
            Debug.Log("Globale Testing is enabled");
            if (CabinSceneChecklist.GetInstance() != null && CabinSceneChecklist.GetInstance().testingMode == CabinSceneChecklist.TestingMode.StartAtStart)
            {
                Debug.Log("Showing sub After Delay");
                SubAtStartDelay();
            }
        }
        else //Game Mode
        {
            if (PlayerPrefs.GetInt(PlayerPrefKeys.FROM_MENU, 0) == 1)
            {
                // Check if START_SEQ has progressed beyond initial state
                // If START_SEQ > 0, we're resuming mid-sequence, not coming from main menu
                if (PlayerPrefs.GetInt(PlayerPrefKeys.START_SEQ, 0) == 0)
                {
                    // Genuinely coming from main menu, starting fresh
                    PlayerPrefs.SetInt(PlayerPrefKeys.FROM_MENU, 0);
                    Debug.Log("Global Testing is not enabled");
                    SubAtStartDelay();
                }
            }
        }
    }

    /// <summary>
    /// The call below resolves to the nested iterator of the same name, not to this method, so it
    /// starts a coroutine that waits 10 s and shows the localized subtitle for 5 s rather than
    /// recursing.
    /// </summary>
    public void SubAtStartDelay()
    {
        Debug.Log("Showing sub After Delay");
        StartCoroutine(SubAtStartDelay());
        IEnumerator SubAtStartDelay()
        {
            yield return new WaitForSeconds(10);
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "DriveUneventful"), 5f);
        }
    }

    public IEnumerator FadeOutBlackScreen2(float duration)
    {
        fadeCanvas2.SetActive(true);
        // Alpha is reset to 0 first so the tween always covers the full transparent-to-black range
        // over duration, keeping the image's RGB.
        fadeBlackImage2.color = new Color(fadeBlackImage2.color.r, fadeBlackImage2.color.g, fadeBlackImage2.color.b, 0f); //Transparent now
        fadeBlackImage2.DOColor(new Color(fadeBlackImage2.color.r, fadeBlackImage2.color.g, fadeBlackImage2.color.b, 1f), duration); //Fade to 1 over the given duration
        // Polls each frame until the DOTween tween reaches alpha 1, so a caller that yields on
        // this coroutine resumes one frame after the screen is fully covered.
        while (fadeBlackImage2.color.a < 1.0f)
        {
            yield return null;
        }
        yield return null;
    }
}
